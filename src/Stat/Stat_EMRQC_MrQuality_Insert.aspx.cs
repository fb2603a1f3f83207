/*
 * Shows an electronic medical record quality statistics grid for the session's hospital, taking
 * its filter values either from a cross-page form post or from the query string on first load.
 * BindData fetches the table through BLL.Stat.Stat_EmrQC, which also returns the list of
 * column-group headings in strDateColumn. The grid then binds, and during binding sgv1_RowCreated
 * uses those headings to build a two-level header. Afterwards the first column's repeated values
 * are merged and subtotal and total labels are written in. The same table is also turned into
 * chart XML in a hidden field, and lb_Chart_Click hands the title, group and item values to a
 * chart page.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Data.SqlClient ;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using YYControls;
using BLL.Stat;
using log4net;
namespace Stat
{
    public class Stat_EMRQC_MrQuality_Show : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected TextBox Txt_Form_HospitalID;
        protected TextBox Txt_Form_Con;
        protected TextBox Txt_Form_SItem;
        protected TextBox Txt_Form_Group;
        protected TextBox Txt_Form_Method;
        protected TextBox Txt_Form_TxtCon;
        protected HiddenField h_groupName;
        protected HiddenField h_ItemName;
        protected HiddenField h_groupVlaue;
        protected HiddenField h_ItemValue;
        protected HiddenField hid_Sql;
        /// <summary>
        /// Holds the XML built by GetXmlByDt on every BindData call.
        /// </summary>
        protected HiddenField hid_ResultXml;
        protected LinkButton lb_Chart;
        protected Label Lb_Title;
        protected Button btn_Chart;
        protected Table Table_TxtCon;
        protected YYControls.SmartGridView sgv1;
        protected Web.UserCtrl.TitleTool TitleTool1;

        public string DispalyType = "";
        /// <summary>
        /// Filled by Get_EmrQCInfo through its ref parameter and read by sgv1_RowCreated, so it
        /// must be set before sgv1.DataBind runs.
        /// </summary>
        public string strDateColumn = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            HisControl.HisLogin.ChkSession("");
            sgv1.Attributes.Add("style", "white-space:wrap;word-break:keep-all;word-wrap:normal");
            if (!this.IsPostBack)
            {
                string Stitle = "";
                // The presence of Txt_Form_SItem in the posted form selects the form branch,
                // otherwise the query string is used; in either branch every key read must be
                // present, because calling ToString on a missing value throws.
                if (Request.Form["Txt_Form_SItem"] != null)
                {
                    h_groupName.Value = Request.Form["h_groupName"].ToString();
                    h_ItemName.Value = Request.Form["h_itemName"].ToString();
                    h_ItemValue.Value = Request.Form["Txt_Form_SItem"].ToString();
                    h_groupVlaue.Value = Request.Form["Txt_Form_Group"].ToString();
                    Stitle = Request.Form["Txt_Form_Stitle"].ToString().Trim();
                    // The hospital ID always comes from the session, never from the request, in
                    // both branches.
                    Txt_Form_HospitalID.Text = Web.HisControl.HisLogin.SessionHospitalID();
                    Txt_Form_Con.Text = Request.Form["Txt_Form_Con"].ToString();
                    Txt_Form_SItem.Text = Request.Form["Txt_Form_SItem"].ToString();
                    Txt_Form_Group.Text = Request.Form["Txt_Form_Group"].ToString();
                    Txt_Form_TxtCon.Text = Request.Form["Txt_Form_TxtCon"].ToString();
                }
                else
                {
                    h_groupName.Value = Request.QueryString["groupName"].ToString();
                    h_ItemName.Value = Request.QueryString["itemName"].ToString();
                    h_ItemValue.Value = Request.QueryString["SItem"].ToString();
                    h_groupVlaue.Value = Request.QueryString["Group"].ToString();
                    Stitle = Request.QueryString["Stitle"].ToString();
                    Txt_Form_HospitalID.Text = Web.HisControl.HisLogin.SessionHospitalID();
                    Txt_Form_Con.Text = Request.QueryString["Con"].ToString();
                    Txt_Form_SItem.Text = Request.QueryString["SItem"].ToString();
                    Txt_Form_Group.Text = Request.QueryString["Group"].ToString();
                    Txt_Form_TxtCon.Text = Request.QueryString["TxtCon"].ToString();
                }
                if (Stitle != "")
                {
                    // The title is HTML-encoded for display; lb_Chart_Click decodes it again
                    // before passing it on.
                    Lb_Title.Text = HttpUtility.HtmlEncode(Stitle);
                }
                else
                {
                    Lb_Title.Text = "病历质量统计";
                }
                // Runs only on the first request; postbacks do not rebind the grid here.
                BindData();
            }

        }
        /// <summary>
        /// The query inputs come from the text boxes that Page_Load filled, so calling this before
        /// Page_Load has populated them queries with empty conditions.
        /// </summary>
        public void BindData()
        {
            string strHospitalID = Web.HisControl.HisLogin.SessionHospitalID();
            string Con = Txt_Form_Con.Text;
            string SItem = Txt_Form_SItem.Text;
            string Group = Txt_Form_Group.Text;
            // Builds the condition summary table before the data call; the table is independent of
            // the query result.
            this.InitTxtCon(Txt_Form_TxtCon.Text);
            // Must run before DataBind, because sgv1_RowCreated fires during binding and reads
            // strDateColumn.
            dt = BLL.Stat.Stat_EmrQC.Get_EmrQCInfo(strHospitalID, Con,SItem, Group,ref strDateColumn);
            // Replaces any table previously stored in the session under the key "dt".
            Session["dt"] = dt;
            sgv1.DataSource = dt;
            sgv1.DataBind();

            hid_ResultXml.Value= GetXmlByDt(dt);

            // Runs before the subtotal pass; the merge only hides cells, so their Text is still
            // there to compare below.
            GroupRows(sgv1, 0);
            if (sgv1.Rows.Count > 0)
            {
                // Stops one row short of the end because each row is compared with the next one;
                // the last row is handled separately as the grand total.
                for (int i = 0; i < sgv1.Rows.Count - 1; i++)
                {
                    // GridView renders an empty cell as "&nbsp;", so this finds rows with a blank
                    // second column that end a run of equal first-column values and marks them as
                    // subtotals.
                    if (this.sgv1.Rows[i].Cells[1].Text.Trim() == "&nbsp;" && this.sgv1.Rows[i].Cells[0].Text != this.sgv1.Rows[i + 1].Cells[0].Text)
                    {
                        this.sgv1.Rows[i].Cells[1].Text = "<font style='font-weight:bold'>小计</font>";
                    }
                }
                // When the last row has a blank second column, the total label goes there;
                // otherwise it overwrites the first column.
                if (this.sgv1.Rows[sgv1.Rows.Count - 1].Cells[1].Text.Trim() == "&nbsp;")
                {
                    this.sgv1.Rows[sgv1.Rows.Count - 1].Cells[1].Text = "<font style='font-weight:bold'>合计</font>";
                }
                else
                {
                    this.sgv1.Rows[sgv1.Rows.Count - 1].Cells[0].Text = "<font style='font-weight:bold'>合计</font>";
                }
            }
        }
        /// <summary>
        /// 根据要作图的数据表,组装出 作图要求的XML文本串
        /// </summary>
        private string GetXmlByDt(DataTable dt)
        {
            StringBuilder strXml = new StringBuilder();
            strXml.Append("<?xml version=\"1.0\" encoding=\"UTF-8\" ?><root>");
            strXml.Append("<results>");
            DataRow dr = null;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                dr = dt.Rows[i];
                int s0 = 0;
                int s1 = 0;
                int s2 = 0;
                int s3 = 0;
                // Skips the first column (the name) and the last column (the row total). The
                // remaining columns come in groups of four in the order subtotal, 甲, 乙, 丙, which
                // map to s3, s0, s1 and s2. For example, for the values 10,6,3,1,5,2,2,1 the
                // results are s3=15, s0=8, s1=5 and s2=2. Any value that is not an integer makes
                // int.Parse throw.
                for (int j = 1; j < dt.Columns.Count - 1; j++)
                {
                    if ((j % 4) == 1)
                    {
                        s3 += int.Parse(dr[j].ToString());
                    }
                    if ((j % 4) == 2)
                    {
                        s0 += int.Parse(dr[j].ToString());
                    }
                    if ((j % 4) == 3)
                    {
                        s1 += int.Parse(dr[j].ToString());
                    }
                    if ((j % 4) == 0)
                    {
                        s2 += int.Parse(dr[j].ToString());
                    }
                }
                // The last row's name is replaced by the total label; an empty table yields an
                // empty results element.
                strXml.Append("<result><doctorname>" + ((i == dt.Rows.Count - 1) ? "合计" : dr[0].ToString()) + "</doctorname><s0>" + s0 + "</s0><s1>" + s1 + "</s1><s2>" + s2 + "</s2><s3>" + s3 + "</s3></result>");
            }
            strXml.Append("</results>");
            strXml.Append("</root>");


            return strXml.ToString();
        }
        /// <summary>
        /// Lays out a comma-separated list as alternating label and value cells, six cells (three
        /// pairs) per table row. Input without a comma renders nothing.
        /// </summary>
        public void InitTxtCon(string txt_Con)
        {
            TableRow tr = null;
            TableCell tc = null;

            string[] LblConArr;

            if (txt_Con.Contains(","))
            {
                LblConArr = txt_Con.Split(',');

                for (int i = 0; i < LblConArr.Length; i++)
                {
                    // Starts a new row at every sixth element; for example, 8 elements give one
                    // full row and a second row holding elements 6 and 7.
                    if (i % 6 == 0)
                    {
                        tr = new TableRow();
                    }
                    // The last element is always styled as a value cell, whatever its position in
                    // the list.
                    if (i!=LblConArr.Length-1)
                    {
                        if (i % 2 == 0)
                        {
                            tc = new TableCell();
                            tc.Width = Unit.Percentage(13);
                            // Label cells get a full-width colon appended and are bold and
                            // right-aligned at 13% width; value cells are left-aligned at 20%.
                            tc.Text = HttpUtility.HtmlEncode(LblConArr[i]) + "：";
                            tc.HorizontalAlign = HorizontalAlign.Right;
                            tc.Font.Bold = true;
                            tr.Cells.Add(tc);
                            Table_TxtCon.Rows.Add(tr);
                        }
                        else
                        {
                            tc = new TableCell();
                            tc.Width = Unit.Percentage(20);
                            tc.Text = HttpUtility.HtmlEncode(LblConArr[i]);
                            tc.HorizontalAlign = HorizontalAlign.Left;
                            tr.Cells.Add(tc);
                            Table_TxtCon.Rows.Add(tr);
                        }
                    }
                    else
                    {
                        tc = new TableCell();
                        tc.Width = Unit.Percentage(20);
                        tc.Text = HttpUtility.HtmlEncode(LblConArr[i]);
                        tc.HorizontalAlign = HorizontalAlign.Left;
                        tr.Cells.Add(tc);
                        // Pads a short final row with one cell spanning the missing columns, but
                        // only when there is more than one row; for 8 elements the span is 6 - 8 %
                        // 6 = 4.
                        if (LblConArr.Length % 6 != 0 && LblConArr.Length > 6)
                        {
                            tc = new TableCell();
                            tc.ColumnSpan = 6 - LblConArr.Length % 6;
                            tr.Cells.Add(tc);
                            Table_TxtCon.Rows.Add(tr);
                        }
                        else
                        {
                            Table_TxtCon.Rows.Add(tr);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Copies the posted item and group names and values into the four hidden fields, as the
        /// form branch of Page_Load does; every one of these form keys must be present.
        /// </summary>
        private void BindGroup()
        {
            string SItemName = Request.Form["h_itemName"].ToString();
            string SGroupName = Request.Form["h_groupName"].ToString();
            h_groupName.Value = SGroupName;
            h_ItemName.Value = SItemName;
            string SItemValue = Request.Form["Txt_Form_SItem"].ToString();
            string SGroupValue = Request.Form["Txt_Form_Group"].ToString();
            h_ItemValue.Value = SItemValue;
            h_groupVlaue.Value = SGroupValue;
        }
        /// <summary>
        /// Merges runs of equal text in column cellNum: the first row of each run gets a RowSpan
        /// equal to the run length, and the later rows in the run have that cell hidden. For
        /// example, the values A, A, B give row 0 a RowSpan of 2, hide the cell in row 1, and leave
        /// row 2 alone.
        /// </summary>
        public static void GroupRows(GridView GridView1, int cellNum)
        {
            int i = 0;
            int RowSpanNum = 1;
            while (i < GridView1.Rows.Count - 1)
            {
                GridViewRow gvr = GridView1.Rows[i];
                i++;
                for (; i < GridView1.Rows.Count; i++)
                {
                    GridViewRow gvrNext = GridView1.Rows[i];
                    // Only consecutive rows are merged; the same value appearing again later
                    // starts a new run.
                    if (gvr.Cells[cellNum].Text == gvrNext.Cells[cellNum].Text)
                    {
                        gvrNext.Cells[cellNum].Visible = false;
                        RowSpanNum++;
                    }
                    else
                    {
                        // After the break, i points at the differing row, which becomes the head
                        // of the next run in the outer loop.
                        gvr.Cells[cellNum].RowSpan = RowSpanNum;
                        RowSpanNum = 1;
                        break;
                    }
                    // A run that reaches the end of the table never hits the else branch, so its
                    // RowSpan is set here.
                    if (i == GridView1.Rows.Count - 1)
                    {
                        gvr.Cells[cellNum].RowSpan = RowSpanNum;
                    }
                }
            }
        }



        protected void lb_Chart_Click(object sender, EventArgs e)
        {
            string DataName = "费用";
            // Passes a fixed data name together with the current title, group and item names and
            // values to the chart page in the query string.
            Server.Transfer("./chart_getchartImage.aspx?titleName=" + HttpUtility.HtmlDecode(Lb_Title.Text) + "&DataName=" + DataName + "&groupName=" + h_groupName.Value.ToString() + "&groupValue=" + h_groupVlaue.Value.ToString() + "&itemName=" + h_ItemName.Value.ToString() + "&itemValue=" + h_ItemValue.Value.ToString());
        }

        string[] arr;
        DataSet ds;
        DataTable dt;

        protected void sgv1_RowCreated(object sender, GridViewRowEventArgs e)
        {
            string headerText = "";
            // The header is rebuilt only when the heading list contains a comma; otherwise the
            // grid keeps its default header.
            if (strDateColumn.Contains(","))
            {
                arr = strDateColumn.Split(',');
                switch (e.Row.RowType)
                {
                    case DataControlRowType.Header:
                        TableCellCollection tcl = e.Row.Cells;
                        headerText = e.Row.Cells[0].Text;
                        // All generated header cells are removed and rebuilt, keeping only the
                        // first cell's text, which spans both header rows.
                        tcl.Clear();

                        tcl.Add(new TableHeaderCell());
                        tcl[0].Text = headerText;
                        tcl[0].Attributes.Add("nowrap", "nowrap");
                        tcl[0].Attributes.Add("rowspan", "2");


                        // Adds one cell spanning four columns for each split piece except the
                        // last; for "A,B," arr has 3 pieces, so two group cells are added.
                        for (int i = 0; i < arr.Length - 1; i++)
                        {
                            tcl.Add(new TableHeaderCell());
                            tcl[i + 1].Attributes.Add("nowrap", "nowrap");
                            tcl[i + 1].Attributes.Add("colspan", "4");
                            tcl[i + 1].Text = arr[i];
                        }
                        tcl.Add(new TableHeaderCell());
                        // The total cell's text closes the first header row and opens a second
                        // one, so the cells added after it render on the lower header line.
                        tcl[arr.Length].Text = "合计</th></tr><tr>";
                        tcl[arr.Length].Attributes.Add("nowrap", "nowrap");
                        tcl[arr.Length].Attributes.Add("rowspan", "2");


                        // Adds four sub-headings under each group; for two groups, eight cells
                        // occupy indexes arr.Length+1 to arr.Length+8.
                        for (int i = 0; i < (arr.Length - 1) * 4; i++)
                        {
                            tcl.Add(new TableHeaderCell());
                            tcl[i + arr.Length+1].Attributes.Add("nowrap", "nowrap");
                            if (i % 4 == 0)
                            {
                                tcl[i + arr.Length + 1].Text = "小计";
                            }
                            else if (i % 4 == 1)
                            {
                                tcl[i + arr.Length + 1].Text = "甲";
                            }
                            else if (i % 4 == 2)
                            {
                                tcl[i + arr.Length + 1].Text = "乙";
                            }
                            else if (i % 4 == 3)
                            {
                                // The final 丙 cell also carries markup that closes the second
                                // header row.
                                if (i == (arr.Length - 1) * 4 - 1)
                                {
                                    tcl[i + arr.Length + 1].Text = "丙</th></tr><tr>";
                                }
                                else 
                                {
                                    tcl[i + arr.Length + 1].Text = "丙";
                                }
                            }

                            
                        }
                        break;
                    case DataControlRowType.DataRow:
                        break;
                    default:
                        break;
                }
                
            }

        }
    }
}
