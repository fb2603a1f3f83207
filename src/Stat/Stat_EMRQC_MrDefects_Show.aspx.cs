/*
 * Renders the grouped statistics table returned by Stat_EmrQC.Get_EmrDefectsInfo. On the first
 * request Page_Load reads the filter and grouping values from either a posted form or the query
 * string, copies them into text boxes and hidden fields, and then calls BindData. BindData draws
 * the condition summary table, queries and binds sgv1, and stores the table both in session state
 * and as XML in hid_ResultXml. It then merges repeated first-column cells with GroupRows and
 * writes subtotal and total labels. The hidden group and item fields keep their values across
 * postbacks so that lb_Chart_Click can forward them to the chart page, and sgv1_RowCreated can
 * rebuild the header into two rows.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using HisControl;
using BLL.Stat;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;

namespace Stat
{
    public partial class Stat_EMRQC_MrDefects_Show : System.Web.UI.Page
    {

        public string DispalyType = "";

        /// <summary>
        /// When this holds a comma, sgv1_RowCreated replaces the grid header with a two-row grouped
        /// header; while it is empty the generated header is kept.
        /// </summary>
        public string strDateColumn = "";

        /// <summary>
        /// Passed to the query in BindData; Page_Load overwrites this default with the posted
        /// h_MrType value or the MrType query value before binding.
        /// </summary>
        public string strMrType = "All";

        private DataSet ds;

        /// <summary>
        /// Set by BindData to the latest query result, which is also saved to session and
        /// serialised to XML.
        /// </summary>
        private DataTable dt;

        /// <summary>
        /// Filled from strDateColumn in sgv1_RowCreated and used to size the rebuilt header.
        /// </summary>
        private string[] arr;

        protected void Page_Load(object sender, EventArgs e)
        {
            // The session check runs before any request values are read or any data is bound.
            HisLogin.ChkSession("");
            //控制文本为一行显示
            sgv1.Attributes.Add("style", "white-space:wrap;word-break:keep-all;word-wrap:normal");
            // Inputs are read and the grid is bound only on the first request; postbacks such as
            // the chart button rely on the controls' view state instead.
            if (!IsPostBack)
            {
                String txt_Title = "";
                // A posted Txt_Form_SItem field selects the form path; otherwise every value is
                // read from the query string under shorter keys, for example groupName instead of
                // h_groupName.
                if (Request.Form["Txt_Form_SItem"] != null)
                {
                    h_groupName.Value = Request.Form["h_groupName"].ToString();
                    h_ItemName.Value = Request.Form["h_itemName"].ToString();
                    h_ItemValue.Value = Request.Form["Txt_Form_SItem"].ToString();
                    h_groupVlaue.Value = Request.Form["Txt_Form_Group"].ToString();
                    txt_Title = Request.Form["Txt_Form_Stitle"].ToString().Trim();


                    // On both paths the hospital ID comes from the session rather than from the
                    // request.
                    Txt_Form_HospitalID.Text = Web.HisControl.HisLogin.SessionHospitalID();
                    Txt_Form_Con.Text = Request.Form["Txt_Form_Con"].ToString();
                    Txt_Form_SItem.Text = Request.Form["Txt_Form_SItem"].ToString();
                    Txt_Form_Group.Text = Request.Form["Txt_Form_Group"].ToString();
                    Txt_Form_TxtCon.Text = Request.Form["Txt_Form_TxtCon"].ToString();
                    strMrType = Request.Form["h_MrType"].ToString();
                }
                else
                {
                    h_groupName.Value = Request.QueryString["groupName"].ToString();
                    h_ItemName.Value = Request.QueryString["itemName"].ToString();
                    h_ItemValue.Value = Request.QueryString["SItem"].ToString();
                    h_groupVlaue.Value = Request.QueryString["Group"].ToString();
                    txt_Title = Request.QueryString["Stitle"].ToString();

                    Txt_Form_HospitalID.Text = Web.HisControl.HisLogin.SessionHospitalID();
                    Txt_Form_Con.Text = Request.QueryString["Con"].ToString();
                    Txt_Form_SItem.Text = Request.QueryString["SItem"].ToString();
                    Txt_Form_Group.Text = Request.QueryString["Group"].ToString();
                    Txt_Form_TxtCon.Text = Request.QueryString["TxtCon"].ToString();
                    strMrType = Request.QueryString["MrType"].ToString();
                }

                // The title is HTML-encoded for display, and lb_Chart_Click decodes it again when
                // it builds the chart URL; an empty title falls back to the fixed default.
                if (txt_Title != "")
                {
                    Lb_Title.Text = HttpUtility.HtmlEncode(txt_Title);
                }
                else
                {
                    Lb_Title.Text = "病历缺陷统计";
                }
                BindData();
            }
        }

        public void BindData()
        {
            // Reads the filter values back from the text boxes filled by Page_Load, so it must run
            // after them.
            string txt_HospitalID = Web.HisControl.HisLogin.SessionHospitalID();
            string txt_Con = Txt_Form_Con.Text;
            string txt_SItem = Txt_Form_SItem.Text;
            string txt_Group = Txt_Form_Group.Text;
            // Draws the condition summary table before the grid is bound.
            InitTxtCon(Txt_Form_TxtCon.Text);

            dt = Stat_EmrQC.Get_EmrDefectsInfo(txt_HospitalID, txt_Con, txt_SItem, txt_Group, strMrType);

            // The same table instance is kept in session state under the key dt.
            Session["dt"] = dt;
            sgv1.DataSource = dt;
            sgv1.DataBind();

            // The XML is built from the DataTable, so the merging and label changes made to the
            // grid below do not reach it.
            hid_ResultXml.Value = GetXmlByDt(dt);

            // Merging must run before the labels below are written, because it compares the
            // untouched first-column text; a total label written into the last row first would
            // stop that row from joining its group.
            GroupRows(sgv1, 0);

            if (sgv1.Rows.Count > 0)
            {
                // The last row is skipped here because it is labelled as the grand total below.
                for (int i = 0; i < sgv1.Rows.Count - 1; i++)
                {
                    // GridView renders an empty or null value as &nbsp;, so a blank second column
                    // marks a summary row, which is a subtotal only when the next row starts a
                    // different first-column group; for example, rows (X, a), (X, blank), (Y, b)
                    // put the subtotal label on the middle row.
                    if (sgv1.Rows[i].Cells[1].Text.Trim() == "&nbsp;")
                    {
                        if (sgv1.Rows[i].Cells[0].Text != sgv1.Rows[i + 1].Cells[0].Text)
                        {
                            sgv1.Rows[i].Cells[1].Text = "<font style='font-weight:bold'>小计</font>";
                        }
                    }
                }
                //调整合计标示
                if (sgv1.Rows[sgv1.Rows.Count - 1].Cells[1].Text.Trim() == "&nbsp;")
                {
                    sgv1.Rows[sgv1.Rows.Count - 1].Cells[1].Text = "<font style='font-weight:bold'>合计</font>";
                }
                else
                {
                    // When the last row's second column is not blank, the total label replaces its
                    // first-column text instead.
                    sgv1.Rows[sgv1.Rows.Count - 1].Cells[0].Text = "<font style='font-weight:bold'>合计</font>";
                }
            }
        }

        /// <summary>
        /// 将DataTable格式的数据转为XML格式供ASP.UI使用
        /// </summary>
        /// <param name="dt">每份病历的各源异常项目数</param>
        /// <returns>转换后的XML数据</returns>
        private string GetXmlByDt(DataTable dt)
        {
            StringBuilder xml = new StringBuilder();
            xml.Append("<?xml version=\"1.0\" encoding=\"UTF-8\" ?><root>");
            xml.Append("<results>");
            DataRow dr = null;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                dr = dt.Rows[i];//以行进行xml节点分组

                xml.Append("<result>");
                for (int k = 0; k < dt.Columns.Count; k++)
                {
                    // Column 0 becomes a doctorname element, and every other column becomes an s
                    // element numbered by its index with the column name as an attribute; for
                    // example, columns (Name, A, B) and row (X, 3, 1) give a doctorname of X, then
                    // s1 named A holding 3 and s2 named B holding 1.
                    if (k == 0)
                    {
                        // The last row's first value is replaced by the total label, which matches
                        // the grid's grand-total row.
                        xml.Append("<doctorname>" + (i == dt.Rows.Count - 1? "合计" : dr[k].ToString()) + "</doctorname>");
                    }
                    else
                    {
                        xml.Append("<s" + k + " name=\"" + dt.Columns[k].ColumnName.ToString() + "\">" + dr[k].ToString() + "</s" + k + ">");
                    }
                }

             
                xml.Append("</result>");
            }

            xml.Append("</results>");
            xml.Append("</root>");
            
            return xml.ToString();
        }

        //***************************************************
        //生成动态条件
        //***************************************************
        public void InitTxtCon(string txt_Con)
        {
            TableRow tblRow_i = null;
            TableCell tblCalendar_cell_i = null;
            // The input alternates label and value, separated by commas; without a comma nothing
            // is drawn, so an empty or single-item string leaves Table_TxtCon empty.
            if (txt_Con.Contains(","))
            {
                string[] Buffer_Con = txt_Con.Split(',');
                for (int i = 0; i < Buffer_Con.Length; i++)
                {
                    // Every six items, meaning three label and value pairs, start a new table row.
                    if (i % 6 == 0)
                    {
                        tblRow_i = new TableRow();
                    }
                    // The last item is always drawn as a left-aligned value cell, even when its
                    // index is even and it would otherwise be a label.
                    if (i == Buffer_Con.Length - 1)
                    {
                        tblCalendar_cell_i = new TableCell();
                        tblCalendar_cell_i.Width = Unit.Percentage(20);
                        tblCalendar_cell_i.Text = HttpUtility.HtmlEncode(Buffer_Con[i]);
                        tblCalendar_cell_i.HorizontalAlign = HorizontalAlign.Left;
                        tblRow_i.Cells.Add(tblCalendar_cell_i);
                        // A short last row gets a spacer cell only when the list is longer than
                        // six items; eight items leave two cells in the second row, so the spacer
                        // spans 6 - 8 % 6 = 4 columns, while four items get no spacer.
                        if ((Buffer_Con.Length % 6) != 0 && Buffer_Con.Length > 6)
                        {
                            tblCalendar_cell_i = new TableCell();
                            tblCalendar_cell_i.ColumnSpan = 6 - (Buffer_Con.Length % 6);
                            tblRow_i.Cells.Add(tblCalendar_cell_i);
                            Table_TxtCon.Rows.Add(tblRow_i);
                        }
                        else
                        {
                            Table_TxtCon.Rows.Add(tblRow_i);
                        }
                    }
                    else
                    {
                        // Even indexes are labels, drawn bold, right-aligned, 13% wide and
                        // followed by a full-width colon; odd indexes are values 20% wide.
                        if (i % 2 == 0)
                        {
                            tblCalendar_cell_i = new TableCell();
                            tblCalendar_cell_i.Width = Unit.Percentage(13);

                            tblCalendar_cell_i.Text = HttpUtility.HtmlEncode(Buffer_Con[i]) + "：";
                            tblCalendar_cell_i.HorizontalAlign = HorizontalAlign.Right;
                            tblCalendar_cell_i.Font.Bold = true;
                            tblRow_i.Cells.Add(tblCalendar_cell_i);
                            Table_TxtCon.Rows.Add(tblRow_i);
                        }
                        else
                        {
                            tblCalendar_cell_i = new TableCell();
                            tblCalendar_cell_i.Width = Unit.Percentage(20);
                            tblCalendar_cell_i.Text = HttpUtility.HtmlEncode(Buffer_Con[i]);
                            tblCalendar_cell_i.HorizontalAlign = HorizontalAlign.Left;
                            tblRow_i.Cells.Add(tblCalendar_cell_i);
                            Table_TxtCon.Rows.Add(tblRow_i);
                        }
                    }
                }
            }
        }

        private void BindGroup()
        {
            string HospitalID = Request.Form["h_itemName"].ToString();
            string con = Request.Form["h_groupName"].ToString();
            h_groupName.Value = con;
            h_ItemName.Value = HospitalID;
            string h_Con = Request.Form["Txt_Form_SItem"].ToString();
            string h_HospitalID = Request.Form["Txt_Form_Group"].ToString();
            h_ItemValue.Value = h_Con;
            h_groupVlaue.Value = h_HospitalID;
        }

        /// <summary>
        /// 合并单元格
        /// </summary>
        /// <param name="GridView1">GirdView控件的ID</param>
        /// <param name="cellNum">需要合并的单元格的列索引</param>
        public static void GroupRows(GridView GridView1, int cellNum)
        {
            int recordNum = 0;    //要比较的行索引
            int intSpan = 1;      //需要合并的行数
            // Walks runs of equal text in column cellNum, gives the first cell of each run a
            // RowSpan equal to the run length and hides the rest; texts X, X, Y give row 0 a
            // RowSpan of 2, hide row 1's cell and leave row 2 unchanged.
            while (recordNum < GridView1.Rows.Count - 1)
            {
                GridViewRow gvr = GridView1.Rows[recordNum];
                recordNum = recordNum + 1;
                while (recordNum < GridView1.Rows.Count)
                {
                    GridViewRow gvrNext = GridView1.Rows[recordNum];
                    // The comparison uses the rendered cell text, so this only works after
                    // DataBind.
                    if (gvr.Cells[cellNum].Text == gvrNext.Cells[cellNum].Text)
                    {
                        gvrNext.Cells[cellNum].Visible = false;
                        intSpan = intSpan + 1;
                    }
                    else
                    {
                        // The inner loop stops at the first differing row, and that row then
                        // starts the next run in the outer loop.
                        gvr.Cells[cellNum].RowSpan = intSpan;
                        intSpan = 1;
                        break;
                    }
                    // A run that reaches the last row never takes the else branch, so its span is
                    // set here.
                    if (recordNum == GridView1.Rows.Count - 1)
                    {
                        gvr.Cells[cellNum].RowSpan = intSpan;
                    }
                    recordNum = recordNum + 1;
                }
            }
        }

        protected void lb_Chart_Click(object sender, EventArgs e)
        {
            // Sent to the chart page as DataName, along with the decoded title and the group and
            // item values held in hidden fields since Page_Load; Server.Transfer hands the request
            // over on the server, so the browser address does not change.
            string strDati = "费用";

            //生成图表
            Server.Transfer("./chart_getchartImage.aspx?titleName=" + HttpUtility.HtmlDecode(Lb_Title.Text) + "&DataName=" + strDati + "&groupName=" + h_groupName.Value.ToString() + "&groupValue=" + h_groupVlaue.Value.ToString() + "&itemName=" + h_ItemName.Value.ToString() + "&itemValue=" + h_ItemValue.Value.ToString());
        }


        protected void sgv1_RowCreated(object sender, GridViewRowEventArgs e)
        {
            string firstRow = "";   //首行显示的单元格
            // The header is rebuilt only when strDateColumn contains a comma, and the last element
            // after splitting gets no column group, so A,B, yields groups A and B.
            if (strDateColumn.Contains(","))
            {
                arr = strDateColumn.Split(',');
                switch (e.Row.RowType)
                {
                    case DataControlRowType.Header:

                        TableCellCollection tcHeader = e.Row.Cells;
                        firstRow = e.Row.Cells[0].Text;//先取出Index为0的列的值 
                        tcHeader.Clear();//需要把原来Index=0的列给清除下。不然会比下面的多出一列单元格。

                        tcHeader.Add(new TableHeaderCell());
                        tcHeader[0].Text = firstRow;
                        //首行单元格保持一行显示
                        tcHeader[0].Attributes.Add("nowrap", "nowrap");
                        //横跨两行
                        tcHeader[0].Attributes.Add("rowspan", "2");
                        // Cells 1 to arr.Length - 1 each span four columns, one cell per group.
                        for (int i = 0; i < arr.Length - 1; i++)
                        {
                            tcHeader.Add(new TableHeaderCell());
                            tcHeader[i + 1].Attributes.Add("nowrap", "nowrap");
                            tcHeader[i + 1].Attributes.Add("colspan", "4");
                            tcHeader[i + 1].Text = arr[i];
                        }
                        tcHeader.Add(new TableHeaderCell());
                        // The total cell at index arr.Length spans both header rows, and its text
                        // closes the first header row so that the cells added after it render as a
                        // second row.
                        tcHeader[arr.Length].Text = "合计</th></tr><tr>";
                        tcHeader[arr.Length].Attributes.Add("nowrap", "nowrap");
                        tcHeader[arr.Length].Attributes.Add("rowspan", "2");
                        // The second row holds four sub-headers per group, in the order subtotal,
                        // 甲, 乙, 丙; two groups give eight cells starting at index arr.Length + 1.
                        for (int i = 0; i < 4 * (arr.Length - 1); i++)
                        {
                            tcHeader.Add(new TableHeaderCell());
                            tcHeader[i + arr.Length + 1].Attributes.Add("nowrap", "nowrap");
                            if (i % 4 == 0)
                            {
                                tcHeader[i + arr.Length + 1].Text = "小计";
                            }
                            else if (i % 4 == 1)
                            {
                                tcHeader[i + arr.Length + 1].Text = "甲";
                            }
                            else if (i % 4 == 2)
                            {
                                tcHeader[i + arr.Length + 1].Text = "乙";
                            }
                            else if (i % 4 == 3)
                            {
                                // The last sub-header closes the second header row with the same
                                // injected markup.
                                if (i == 4 * (arr.Length - 1) - 1)
                                {
                                    tcHeader[i + arr.Length + 1].Text = "丙</th></tr><tr>";
                                }
                                else
                                {
                                    tcHeader[i + arr.Length + 1].Text = "丙";
                                }
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
