/*
 * Renders a hospital-wide fee statistics report from filter values posted by a preceding query
 * form, showing it in a grid and optionally as a local RDLC report. On the first request Page_Load
 * copies the posted filters into server text boxes; BindData, the print handler and the ck_Data
 * change handler later read them back from there, so any postback can rebuild the same query.
 * BindData chooses an outpatient, inpatient or combined business-layer query depending on which
 * bill conditions are non-empty, and keeps the result in Session["dt"]. It then binds sgv1, merges
 * repeated first-column cells with GroupRows and labels subtotal and total rows. sgv1_RowCreated
 * replaces the header with a two-row layout when the combined query has returned labels in
 * strItem, and the print handler reuses the session table with a template chosen by Getrdlc.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;


namespace Web.Stat
{
    public partial class Stat_Fee_Show : System.Web.UI.Page
    {
        DataSet ds;
        /// <summary>
        /// Holds the table last taken from Session["dt"], for binding or printing.
        /// </summary>
        DataTable dt;
        /// <summary>
        /// Header label text that Get_Fee fills through its ref parameter during BindData.
        /// sgv1_RowCreated reads it while the grid binds. It starts empty on each request, so the
        /// custom header appears only when the combined query ran in that same request.
        /// </summary>
        private string strItem = "";
        private string sGroup = "";
        /// <summary>
        /// sgv1_RowCreated compares this with "col" and rebuilds the header only when it differs.
        /// The only value assigned to it in this class is "row".
        /// </summary>
        private string sListMethod = "row";

        protected void Page_Load(object sender, EventArgs e)
        {
            HisControl.HisLogin.ChkSession("");//判断当前SESSION是否失效
            this.TitleTool1.Add("全院费用统计", "");

            this.sgv1.Attributes.Add("style", "white-space:wrap;word-break:keep-all;word-wrap:normal");//自动换行
            // Filters are taken from the posted form only on the first request. On postbacks they
            // come back from the server text boxes filled below.
            if (!IsPostBack)
            {
                BindGroup();
                // All seven fields must be present for the report to load. If any is missing, the
                // page renders with an empty grid and only the hidden chart fields set by
                // BindGroup.
                if (Request.Form["Txt_Form_Stitle"] != null && Request.Form["Txt_Form_HospitalID"] != null && Request.Form["Txt_Form_IBillCon"] != null && Request.Form["Txt_Form_OBillCon"] != null && Request.Form["Txt_Form_SItem"] != null && Request.Form["Txt_Form_Group"] != null && Request.Form["Txt_Form_TxtCon"] != null)
                {
                    string sTitle = Request.Form["Txt_Form_Stitle"].ToString().Trim();
                    if (sTitle != "")
                    {
                        // The posted title is HTML-encoded for display. The chart and print code
                        // decode it again before using it as plain text.
                        this.Lb_Title.Text = HttpUtility.HtmlEncode(sTitle);
                    }
                    else
                    {
                        this.Lb_Title.Text = "全院费用统计报表";
                    }
                    // The hospital ID comes from the session, not from the posted
                    // Txt_Form_HospitalID field, which only has to be present.
                    string sHospitalID = HisControl.HisLogin.SessionHospitalID();
                    string sIBillCon = Request.Form["Txt_Form_IBillCon"].ToString();
                    string sOBillCon = Request.Form["Txt_Form_OBillCon"].ToString();
                    string sSItem = Request.Form["Txt_Form_SItem"].ToString();
                    string sDateType = Request.Form["Txt_Form_DateType"].ToString();
                    sGroup = Request.Form["Txt_Form_Group"].ToString();
                    sListMethod = "row";
                    // Storing the filters in server text boxes lets later postbacks (chart, print,
                    // ck_Data change) rebuild the same query without the original form post.
                    this.Txt_Form_HospitalID.Text = sHospitalID;
                    this.Txt_Form_ObillCon.Text = sOBillCon;
                    this.Txt_Form_IbillCon.Text = sIBillCon;
                    this.Txt_Form_SItem.Text = sSItem;
                    this.Txt_Form_Group.Text = sGroup;
                    this.Txt_Form_Method.Text = sListMethod;
                    this.Txt_Form_DateType.Text = sDateType;
                    this.Txt_Form_TxtCon.Text = Request.Form["Txt_Form_TxtCon"].ToString();
                    //显示标题条件等
                    BindData(); //绑定数据       
                 }
            }
        }
        public void BindData(){
            string sHospitalID = HisControl.HisLogin.SessionHospitalID();
            // These locals shadow the fields of the same names. sgv1_RowCreated still reads the
            // fields, not these values.
            string sListMethod = this.Txt_Form_Method.Text;
            string sSItem = this.Txt_Form_SItem.Text;
            string sGroup = this.Txt_Form_Group.Text;
            string sOBillCon = this.Txt_Form_ObillCon.Text;
            string sIBillCon = this.Txt_Form_IbillCon.Text;
            string sDateType = this.Txt_Form_DateType.Text;
            InitTxtCon(this.Txt_Form_TxtCon.Text); //显示统计条件
            string sdataField = "";
            // The amount selector is hidden when the group value is "no" in any letter case.
            // lb_Chart_Click checks this visibility to pick its data label.
            if (sGroup.ToLower() == "no")
            {
                ck_Data.Visible = false;
            }
            string sSql = "";
            // Dropping the cached table first makes the branch below run on every bind, so a new
            // ck_Data choice reaches the query. LbtnPrint_Click, in contrast, reuses whatever
            // table is still cached.
            Session.Remove("dt");
            if (Session["dt"] == null)
            {
                // When both bill conditions are set, a combined outpatient-plus-inpatient query
                // runs, and this is the only path that fills strItem for the custom header. With
                // one condition, the matching single-source query runs; with neither, nothing is
                // queried.
                if (sIBillCon.ToString() != "" && sOBillCon.ToString() != "")
                {
                    sdataField = getdataField("全院");
                    Session["dt"] = BLL.Stat.Stat_OBill.Get_Fee(sHospitalID, sOBillCon, sIBillCon, sSItem, sGroup, ref strItem, sListMethod, sDateType, ref sSql, sdataField);
                    // The generated SQL text comes back through the ref parameter and is kept in a
                    // hidden field.
                    this.hid_Sql.Value = sSql;
                }
                else if (sIBillCon.ToString() != "")
                {
                    sdataField = getdataField("住院");
                    Session["dt"] = BLL.Stat.Stat_OBill.Get_IBill_Fee(sHospitalID, sIBillCon, sSItem, sGroup, sListMethod, sDateType, ref sSql, sdataField);
                    this.hid_Sql.Value = sSql;
                }
                else if (sOBillCon.ToString() != "")
                {
                    sdataField = getdataField("门诊");
                    Session["dt"] = BLL.Stat.Stat_OBill.Get_OBill_Fee(sHospitalID, sOBillCon, sSItem, sGroup, sListMethod, sdataField, ref sSql);
                    this.hid_Sql.Value = sSql;
                }
            }
            dt = (DataTable)Session["dt"];
            this.sgv1.DataSource = dt;
            this.sgv1.DataBind();
            // Merging runs before the subtotal pass. Hidden cells keep their Text, so the
            // comparison of first-column text between neighbouring rows below still sees the real
            // group values.
            GroupRows(this.sgv1, 0);
            if (this.sgv1.Rows.Count > 0)
            {
                // Stops one row short of the end because each row is compared with the next, and
                // the last row gets the total label instead. A row is a group subtotal when its
                // second cell renders empty (&nbsp;) and the next row starts a different
                // first-column group. For example, with rows (A, x), (A, empty), (B, y), the
                // second row is labelled.
                for(int i = 0; i < this.sgv1.Rows.Count -1;i++)
                {
                    if (this.sgv1.Rows[i].Cells[1].Text.Trim() == "&nbsp;" && this.sgv1.Rows[i].Cells[0].Text != this.sgv1.Rows[i + 1].Cells[0].Text)
                    {
                        this.sgv1.Rows[i].Cells[1].Text = "<font style='font-weight:bold'>小计</font>";
                    }
                }
                // The last row is the grand total. Its label goes in the second cell when that
                // cell is empty, otherwise in the first cell.
                if (this.sgv1.Rows[this.sgv1.Rows.Count - 1].Cells[1].Text.Trim() == "&nbsp;")
                {
                    this.sgv1.Rows[this.sgv1.Rows.Count - 1].Cells[1].Text = "<font style='font-weight:bold'>合计</font>";
                }
                else
                {
                    this.sgv1.Rows[this.sgv1.Rows.Count - 1].Cells[0].Text = "<font style='font-weight:bold'>合计</font>";
                }
            }
        }
        private void BindGroup(){
            // Keeps the posted item and group names and values in hidden fields so lb_Chart_Click
            // can still pass them on after later postbacks. Missing form fields become empty
            // strings.
            string sitemName = Request.Form["h_itemName"] ?? "";
            string sgroupName = Request.Form["h_groupName"] ?? "";
            this.h_groupName.Value = sgroupName;
            this.h_ItemName.Value = sitemName;
            string sitemValue = Request.Form["Txt_Form_SItem"] ?? "";
            string sgroupValue = Request.Form["Txt_Form_Group"] ?? "";
            this.h_ItemValue.Value = sitemValue;
            this.h_groupVlaue.Value = sgroupValue;
        }
        protected void lb_Chart_Click(object sender, EventArgs e) {
       
            // Uses the fee label when the selector is hidden, otherwise the text of its selected
            // item.
            string sDateName = "费用";
            if (this.ck_Data.Visible==true)
            {
                sDateName = this.ck_Data.SelectedItem.Text.ToString();
            }
            // Hands the request to the chart page on the server, passing the decoded title, the
            // data label, and the group and item names and values as query-string parameters.
            // Execution does not come back to this handler.
            Server.Transfer("./chart_getchartImage.aspx?titleName=" + HttpUtility.HtmlDecode(this.Lb_Title.Text) + "&DataName=" + sDateName + "&groupName=" + this.h_groupName.Value.ToString()
            + "&groupValue=" + this.h_groupVlaue.Value.ToString() + "&itemName=" + this.h_ItemName.Value.ToString() + "&itemValue=" + this.h_ItemValue.Value.ToString());
       
        } 
        //分组
        public static void GroupRows(GridView GridView1, int cellNum)
        {
            // Walks runs of consecutive rows whose cellNum text equals the run's first row. It
            // hides that cell in the later rows and gives the first row's cell a RowSpan equal to
            // the run length. Trace: A,A,B gives row 0 a span of 2, hides row 1, and leaves row 2
            // its own cell; A,A,A gives row 0 a span of 3. With fewer than two rows the loop never
            // runs.
            int intMergeCells = 0;
            int iAmount = 1;
            while (intMergeCells < GridView1.Rows.Count - 1)
            {
                // gvr is the first row of the current run. intMergeCells then moves to the row
                // after it, and the inner loop scans forward from there.
                GridViewRow gvr = GridView1.Rows[intMergeCells];
                if (intMergeCells < GridView1.Rows.Count - 1)
                    intMergeCells += 1;

                for (; intMergeCells < GridView1.Rows.Count; intMergeCells++)
                {
                    GridViewRow nextrow = GridView1.Rows[intMergeCells];
                    if (gvr.Cells[cellNum].Text == nextrow.Cells[cellNum].Text)
                    {
                        nextrow.Cells[cellNum].Visible = false;
                        iAmount += 1;
                    }
                    else
                    {
                        // A differing row closes the run. The break leaves intMergeCells on that
                        // row, so the outer loop starts the next run there.
                        gvr.Cells[cellNum].RowSpan = iAmount;
                        iAmount = 1;
                        break;
                    }
                    // When the run reaches the final row, no differing row follows to close it, so
                    // the span is set here.
                    if (intMergeCells == GridView1.Rows.Count - 1)
                    {
                        gvr.Cells[cellNum].RowSpan = iAmount;
                    }
                }
            }
        }
        //显示统计条件
        public void InitTxtCon(String txt_Con)
        {
             // Lays out the comma-separated condition text as label/value pairs in Table_TxtCon,
             // three pairs (six cells) per table row. Text without a comma renders nothing.
             TableRow tableRow = null;
             TableCell tableCell = null;
             if (txt_Con.Contains(","))
             {
                 string[] arr = txt_Con.Split(',');
            
                 for (int i = 0; i < arr.Length; i++)
                 {
                     // Every sixth item starts a new table row: items 0–5 share the first row,
                     // 6–11 the second, and so on.
                     if(i%6==0)
                     {
                      tableRow = new TableRow();
                     }
                    if (i != arr.Length - 1)
                    {
                         // Even positions are labels (bold, right-aligned, 13% wide, with a
                         // full-width colon appended). Odd positions are values (left-aligned, 20%
                         // wide). Both are HTML-encoded.
                         if(i%2==0){
                         tableCell = new TableCell();
                          tableCell.Width = Unit.Percentage(13);
                         tableCell.Text = HttpUtility.HtmlEncode(arr[i]) + "：";
                         tableCell.HorizontalAlign = HorizontalAlign.Right;
                         tableCell.Font.Bold = true;
                         tableRow.Cells.Add(tableCell);
                         Table_TxtCon.Rows.Add(tableRow);

                         }
                         else
                         {
                             tableCell = new TableCell();
                              tableCell.Width = Unit.Percentage(20);
                             tableCell.Text = HttpUtility.HtmlEncode(arr[i]);
                            tableCell.HorizontalAlign = HorizontalAlign.Left;  
                             tableRow.Cells.Add(tableCell);
                             Table_TxtCon.Rows.Add(tableRow);
                         }
                   }
                    else
                    {
                       // The last item is always laid out as a value, whatever its position.
                       tableCell = new TableCell();
                        tableCell.Width = Unit.Percentage(20);
                        tableCell.Text = HttpUtility.HtmlEncode(arr[i]);
                       tableCell.HorizontalAlign = HorizontalAlign.Left;  
                        tableRow.Cells.Add(tableCell);
                       // Pads the final row with one empty cell spanning the missing columns, but
                       // only when there is more than one row. For 8 items, 8 % 6 = 2, so the
                       // filler spans 4 columns. With 6 or fewer items no filler is added.
                       if (arr.Length % 6 != 0 && arr.Length > 6)
                        {
                            tableCell = new TableCell();
                            tableCell.ColumnSpan = 6 - arr.Length % 6;
                            tableRow.Cells.Add(tableCell);
                            Table_TxtCon.Rows.Add(tableRow);
                        }
                        else
                        {
                            Table_TxtCon.Rows.Add(tableRow);
                        }
                     }
                 }
             }
        }
        protected void sgv1_RowCreated(object sender, GridViewRowEventArgs e)
        {
            // Only the header row is rewritten, and only while strItem holds labels from the
            // combined query; otherwise the grid keeps its generated header.
            if (this.sListMethod != "col")
            {
                if (this.strItem != "")
                {
                    TableCellCollection column;
                    switch (e.Row.RowType)
                    {
                        case DataControlRowType.Header:
                            column = e.Row.Cells;
                            // The generated header cells are discarded and rebuilt from scratch
                            // below.
                            column.Clear();

                            // Exactly two comma-separated labels give two leading label columns;
                            // any other text is shown whole as one label column. For example,
                            // "科室,医生" yields ten header cells, while "科室" yields nine.
                            if (this.strItem.Contains(",") && this.strItem.Split(',').Length == 2)
                            {
                                string[] arr = this.strItem.Split(',');
                                column.Add(new TableHeaderCell());
                                column[0].Attributes.Add("rowspan", "2");
                                column[0].Text = arr[0];
                                column[0].Attributes.Add("nowrap", "nowrap");
                                column.Add(new TableHeaderCell());
                                column[1].Attributes.Add("rowspan", "2");
                                column[1].Text = arr[1];
                                column[1].Attributes.Add("nowrap", "nowrap");
                                column.Add(new TableHeaderCell());
                                column[2].Attributes.Add("colspan", "3");
                                column[2].Attributes.Add("height", "24px");
                                column[2].Text = "费用";
                                column.Add(new TableHeaderCell());
                                column[3].Attributes.Add("colspan", "3");
                                column[3].Attributes.Add("height", "24px");
                                // This text closes the first header row and opens a second one.
                                // The following cells therefore render as a second row under the
                                // two colspan-3 groups, giving outpatient, inpatient and subtotal
                                // for each group. The label cells cover both rows through rowspan
                                // 2.
                                column[3].Text = "应收费用</th></tr><tr>";
                                column.Add(new TableHeaderCell());
                                column[4].Text = "门诊";
                                column[4].Attributes.Add("nowrap", "nowrap");
                                column.Add(new TableHeaderCell());
                                column[5].Text = "住院";
                                column[5].Attributes.Add("nowrap", "nowrap");
                                column.Add(new TableHeaderCell());
                                column[6].Text = "小计";
                                column[6].Attributes.Add("nowrap", "nowrap");
                                column.Add(new TableHeaderCell());
                                column[7].Text = "门诊";
                                column[7].Attributes.Add("nowrap", "nowrap");
                                column.Add(new TableHeaderCell());
                                column[8].Text = "住院";
                                column[8].Attributes.Add("nowrap", "nowrap");
                                column.Add(new TableHeaderCell());
                                column[9].Text = "小计";
                                column[9].Attributes.Add("nowrap", "nowrap");
                            }
                            else
                            {
                                column.Add(new TableHeaderCell());
                                column[0].Attributes.Add("rowspan", "2");
                                column[0].Text = this.strItem;
                                column[0].Attributes.Add("nowrap", "nowrap");

                                column.Add(new TableHeaderCell());
                                column[1].Attributes.Add("colspan", "3");
                                column[1].Attributes.Add("height", "24px");
                                column[1].Text = "费用";
                                column.Add(new TableHeaderCell());
                                column[2].Attributes.Add("colspan", "3");
                                column[2].Attributes.Add("height", "24px");
                                // Uses the same row-splitting text as the two-label layout, here
                                // with one label column spanning both rows.
                                column[2].Text = "应收费用</th></tr><tr>";
                                column.Add(new TableHeaderCell());
                                column[3].Text = "门诊";
                                column[3].Attributes.Add("nowrap", "nowrap");
                                column.Add(new TableHeaderCell());
                                column[4].Text = "住院";
                                column[4].Attributes.Add("nowrap", "nowrap");
                                column.Add(new TableHeaderCell());
                                column[5].Text = "小计";
                                column[5].Attributes.Add("nowrap", "nowrap");
                                column.Add(new TableHeaderCell());
                                column[6].Text = "门诊";
                                column[6].Attributes.Add("nowrap", "nowrap");
                                column.Add(new TableHeaderCell());
                                column[7].Text = "住院";
                                column[7].Attributes.Add("nowrap", "nowrap");
                                column.Add(new TableHeaderCell());
                                column[8].Text = "小计";
                                column[8].Attributes.Add("nowrap", "nowrap");
                            }
                            break;
                    }
                }
            }
        }
        protected void LbtnPrint_Click(object sender, EventArgs e)
        {
            // Two buttons share this handler, and the sender's ID decides which template variant
            // is used.
            LinkButton btn = (LinkButton)(sender);
            this.ReportViewer1.LocalReport.DataSources.Clear();//加载数据源
            string sHospitalID = HisControl.HisLogin.SessionHospitalID();
            string sOBillCon = this.Txt_Form_ObillCon.Text;
            string sIBillCon = this.Txt_Form_IbillCon.Text;
            string sListMethod = this.Txt_Form_Method.Text;
            string sSItem = this.Txt_Form_SItem.Text;
            string sGroup = this.Txt_Form_Group.Text;
            string sDateType = this.Txt_Form_DateType.Text;
            string sdataField = ""; string sSql = "";

            // Reuses the table left in the session by the last BindData. The query runs here only
            // if nothing is cached, following the same branch rules as BindData.
            if (Session["dt"] == null)
            {
                if (sIBillCon.ToString() != "" && sOBillCon.ToString() != "")
                {
                    sdataField = getdataField("全院");
                    Session["dt"] = BLL.Stat.Stat_OBill.Get_Fee(sHospitalID, sOBillCon, sIBillCon, sSItem, sGroup, ref strItem, sListMethod, sDateType, ref sSql, sdataField);
                    this.hid_Sql.Value = sSql;
                }
                else if (sIBillCon.ToString() != "")
                {
                    sdataField = getdataField("住院");
                    Session["dt"] = BLL.Stat.Stat_OBill.Get_IBill_Fee(sHospitalID, sIBillCon, sSItem, sGroup, sListMethod, sDateType, ref sSql, sdataField);
                    this.hid_Sql.Value = sSql;
                }
                else if (sOBillCon.ToString() != "")
                {
                    sdataField = getdataField("门诊");
                    Session["dt"] = BLL.Stat.Stat_OBill.Get_OBill_Fee(sHospitalID, sOBillCon, sSItem, sGroup, sListMethod, sdataField, ref sSql);
                    this.hid_Sql.Value = sSql;
                }            
            }
            dt = (DataTable)Session["dt"];       
            string ss = "";
            // The template is always looked up for the "col" list method. Any button other than
            // LbtnPrint adds the "_icon" suffix.
            if (btn.ID == "LbtnPrint")
            {
                ss = Getrdlc(sSItem, sGroup, "col", "");
            }
            else
            {
                ss = Getrdlc(sSItem, sGroup, "col", "_icon");
            }
            // Getrdlc returns an empty string when no template matches, which leads to the
            // no-template alert below. A match has the form "path|main dataset name|condition
            // dataset name".
            if (ss.Length > 1)
            {
                string[] s = ss.Split('|');
                if (s.Length > 0)
                {
                    //设置ASP.net页面上ReportViewer1控件上面的本地报表的真实路径
                    ReportViewer1.LocalReport.ReportPath = Server.MapPath(s[0]);

                    //判断报表数据源
                    if (dt.Rows.Count != 0)
                    {
                        // The main data source uses the table from the session, under the dataset
                        // name from the template string.
                        this.ReportViewer1.LocalReport.DataSources.Clear();//加载数据源               
                        Microsoft.Reporting.WebForms.ReportDataSource rds0 = new Microsoft.Reporting.WebForms.ReportDataSource(s[1], dt);
                        this.ReportViewer1.LocalReport.DataSources.Add(rds0);
                        if (s.Length > 1)
                        {

                            // Builds a one-row table of report header values: hospital and worker
                            // names from the session, the decoded title, and fields picked from
                            // the condition text.
                            DataTable dt1 = new DataTable();
                            dt1.TableName = "Con";
                            dt1.Columns.Add("医院");
                            dt1.Columns.Add("统计标题");
                            dt1.Columns.Add("统计时间");
                            dt1.Columns.Add("制表人");
                            dt1.Columns.Add("开单科室");
                            dt1.Columns.Add("开单医生");
                            dt1.Columns.Add("执行科室");
                            dt1.Columns.Add("收款员");
                            dt1.Columns.Add("费别");

                            DataRow dr = dt1.NewRow();
                            string txt_Con = this.Txt_Form_TxtCon.Text;
                            if (txt_Con.Contains(","))
                            {
                                string[] arr = txt_Con.Split(',');
                                // These values are filled only when the condition text contains a
                                // comma. Otherwise the row is added with its columns left unset.
                                dr["医院"] = Session["HospitalName"].ToString();
                                dr["统计标题"] = HttpUtility.HtmlDecode(this.Lb_Title.Text);
                                dr["统计时间"] = "";
                                dr["制表人"] = Session["WorkerName"].ToString();
                                dr["开单科室"] = "";
                                dr["开单医生"] = "";
                                dr["执行科室"] = "";
                                dr["收款员"] = "";
                                dr["费别"] = "";

                                // Labels sit at even positions, with their values at the next
                                // position. A label containing 日期 fills the statistics time; the
                                // other labels must match exactly after trimming. The last item is
                                // never read as a label, so i + 1 stays in range.
                                for (int i = 0; i < arr.Length; i++)
                                {
                                    if (i != arr.Length - 1)
                                    {
                                        if (i % 2 == 0)
                                        {
                                            if (arr[i].ToString().Trim().IndexOf("日期") >= 0)
                                            {
                                                dr["统计时间"] = arr[i + 1].ToString().Trim();
                                            }
                                            if (arr[i].ToString().Trim() == "开单科室")
                                            {
                                                dr["开单科室"] = arr[i + 1].ToString().Trim();
                                            }
                                            if (arr[i].ToString().Trim() == "开单医生")
                                            {
                                                dr["开单医生"] = arr[i + 1].ToString().Trim();
                                            }
                                            if (arr[i].ToString().Trim() == "执行科室")
                                            {
                                                dr["执行科室"] = arr[i + 1].ToString().Trim();
                                            }
                                            if (arr[i].ToString().Trim() == "收款员")
                                            {
                                                dr["收款员"] = arr[i + 1].ToString().Trim();
                                            }
                                            if (arr[i].ToString().Trim() == "费别")
                                            {
                                                dr["费别"] = arr[i + 1].ToString().Trim();
                                            }
                                        }
                                    }
                                }
                            }
                            dt1.Rows.Add(dr);

                            // The condition table is added under the third name from the template
                            // string.
                            Microsoft.Reporting.WebForms.ReportDataSource rds = new Microsoft.Reporting.WebForms.ReportDataSource(s[2], dt1);//统计条件
                            this.ReportViewer1.LocalReport.DataSources.Add(rds);
                        }
                        ReportViewer1.LocalReport.Refresh();
                        ReportViewer1.Visible = true;
                    }
                    else
                    {
                        Response.Write("<script>alert('没有打印数据的信息！');</script>");
                    }
                    // The grid is hidden whether or not there were rows to print.
                    this.sgv1.Visible = false;
                }                
            }
            else
            {
                Response.Write("<script>alert('没有打印模板！如需打印,可点击鼠标右键弹出菜单打印或全选复制到Excel进行打印！');</script>");
            }
        }
        protected string Getrdlc(string sItem, string sGroup,string ListMethod, string strIcon)
        {
            string Rdlc = "";
            // The template folder prefix is looked up for the hospital stored in the session.
            string strSql = BLL.Admin.Print_Model.get_ReportPath(Session["HospitalID"].ToString());
            // Only the RECKONCLASS group with ORDERDEPT, ORDERDOCTOR or PERFORMDEPT items has a
            // template, compared without regard to case; any other combination returns "". For
            // example, item "OrderDept", group "ReckonClass", list method "col" and icon "_icon"
            // give prefix + "/Template_oBillDeptCol_icon.rdlc|门诊开单科室_数据表|统计条件数据表".
            if (ListMethod == "row")
            {
                if (sItem.ToUpper() == "ORDERDEPT" && sGroup.ToUpper() == "RECKONCLASS")
                {
                    Rdlc = strSql + "/Template_oBillDeptRow" + strIcon + ".rdlc" + "|" + "门诊开单科室_数据表" + "|" + "统计条件数据表";
                }
                if (sItem.ToUpper() == "ORDERDOCTOR" && sGroup.ToUpper() == "RECKONCLASS")
                {
                    Rdlc = strSql + "/Template_oBillDoctorRow" + strIcon + ".rdlc" + "|" + "门诊开单医生_数据表" + "|" + "统计条件数据表";
                }
                if (sItem.ToUpper() == "PERFORMDEPT" && sGroup.ToUpper() == "RECKONCLASS")
                {
                    Rdlc = strSql + "/PerformDeptRow" + strIcon + ".rdlc" + "|" + "门诊执行科室_数据表" + "|" + "统计条件数据表";
                }
            }
            else
            {
                if (sItem.ToUpper() == "ORDERDEPT" && sGroup.ToUpper() == "RECKONCLASS")
                {
                    Rdlc = strSql + "/Template_oBillDeptCol" + strIcon + ".rdlc" + "|" + "门诊开单科室_数据表" + "|" + "统计条件数据表";
                }
                if (sItem.ToUpper() == "ORDERDOCTOR" && sGroup.ToUpper() == "RECKONCLASS")
                {
                    Rdlc = strSql + "/Template_oBillDoctorCol" + strIcon + ".rdlc" + "|" + "门诊开单医生_数据表" + "|" + "统计条件数据表";
                }
                if (sItem.ToUpper() == "PERFORMDEPT" && sGroup.ToUpper() == "RECKONCLASS")
                {
                    Rdlc = strSql + "/PerformDeptCol" + strIcon + ".rdlc" + "|" + "执行科室_数据表" + "|" + "统计条件数据表";
                }
            }
            return Rdlc;
        }
        private string getdataField(string Flag)
        {
            // Returns the SQL amount column for the query scope. Outpatient amounts come from
            // obill_recipe_detail. Inpatient amounts come from Pat_Cost_Detail when the date type
            // is BillDate, and from PatCost_Vs_SettleMaster otherwise. ck_Data's value, compared
            // without case, picks Cost or Fee.
            string dataField = "";

            if (Flag == "门诊")
            {
                // Fee is used when the selection is neither cost nor fee.
                dataField = " obill_recipe_detail.Fee ";
                if (this.ck_Data.SelectedValue.ToLower() == "cost")
                {
                    dataField = " obill_recipe_detail.Cost ";
                }
                else if (this.ck_Data.SelectedValue.ToLower() == "fee")
                {
                    dataField = " obill_recipe_detail.Fee ";
                }
            }
            if (Flag == "住院")
            {
                string strDateType = this.Txt_Form_DateType.Text;
                //记账时间 
                if (strDateType == "BillDate")
                {
                    dataField = " Pat_Cost_Detail.Fee ";
                    if (this.ck_Data.SelectedValue.ToLower() == "cost")
                    {
                        dataField = " Pat_Cost_Detail.Cost ";
                    }
                    else if (this.ck_Data.SelectedValue.ToLower() == "fee")
                    {
                        dataField = " Pat_Cost_Detail.Fee ";
                    }
                }
                else
                {
                    dataField = " PatCost_Vs_SettleMaster.Fee ";
                    //结算时间 
                    if (this.ck_Data.SelectedValue.ToLower() == "cost")
                    {
                        dataField = " PatCost_Vs_SettleMaster.Cost ";
                    }
                    else if (this.ck_Data.SelectedValue.ToLower() == "fee")
                    {
                        dataField = " PatCost_Vs_SettleMaster.Fee ";
                    }
                }  
            }
            if (Flag == "全院")
            {
                dataField = " obill_recipe_detail.Fee ";
                if (this.ck_Data.SelectedValue.ToLower() == "cost")
                {
                    dataField = " obill_recipe_detail.Cost ";
                }
                else if (this.ck_Data.SelectedValue.ToLower() == "fee")
                {
                    dataField = " obill_recipe_detail.Fee ";
                }
                // The combined scope returns two comma-separated columns, outpatient first, then
                // inpatient; the inpatient part is appended only for a cost or fee selection. For
                // example, cost with BillDate gives " obill_recipe_detail.Cost ,
                // Pat_Cost_Detail.Cost ".
                dataField = dataField + ",";

                string strDateType = this.Txt_Form_DateType.Text;
                //记账时间 
                if (strDateType == "BillDate")
                {
                    if (this.ck_Data.SelectedValue.ToLower() == "cost")
                    {
                        dataField = dataField + " Pat_Cost_Detail.Cost ";
                    }
                    else if (this.ck_Data.SelectedValue.ToLower() == "fee")
                    {
                        dataField = dataField + " Pat_Cost_Detail.Fee ";
                    }
                }
                else
                {                   
                    //结算时间 
                    if (this.ck_Data.SelectedValue.ToLower() == "cost")
                    {
                        dataField = dataField + " PatCost_Vs_SettleMaster.Cost ";
                    }
                    else if (this.ck_Data.SelectedValue.ToLower() == "fee")
                    {
                        dataField = dataField + " PatCost_Vs_SettleMaster.Fee ";
                    }
                }
            }
            return dataField;
        }
        protected void ck_Data_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Rebuilds the report from the stored filters so the grid reflects the newly chosen
            // amount column. BindData clears the session cache first, so the query reruns.
            BindData();
        }
    }
}
