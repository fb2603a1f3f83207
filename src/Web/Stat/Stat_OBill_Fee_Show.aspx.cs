/*
 * Shows the outpatient fee statistics result page and prints it as a local RDLC report. On the
 * first request Page_Load copies the posted criteria into hidden fields and server text boxes, so
 * that BindData, the print handler, the chart link and the measure selector ck_Data can reuse them
 * on postbacks. BindData fetches the result table, caches it in Session["dt"], binds and merges
 * the grid, aligns cells and labels subtotal and total rows. LbtnPrint_Click takes the cached
 * table, picks a template through Getrdlc and adds a one-row condition table built from the posted
 * condition text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using Microsoft.Reporting.WebForms;

namespace Web.Stat
{
    public partial class Stat_OBill_Fee_Show : System.Web.UI.Page
    {
        /// <summary>
        /// Holds the result table of the latest query for this request. Across postbacks the table
        /// is carried only through Session["dt"].
        /// </summary>
        DataTable dt;
        protected void Page_Load(object sender, EventArgs e)
        {
            // The title is added on every request, postbacks included.
            this.TitleTool1.Add("门诊收费统计结果", "");
            sgv1.Attributes.Add("style", "white-space:wrap;word-break:keep-all;word-wrap:normal");
            // Criteria are read only on the first request and only when the session holds a
            // hospital ID.
            if (!IsPostBack && Session["HospitalID"] != null)
            {
                this.BindGroup();
                // All six posted fields are required before binding. The posted hospital field is
                // only checked for presence, because the ID comes from the session.
                if (Request.Form["Txt_Form_Stitle"] != null && Request.Form["Txt_Form_HospitalID"] != null &&
                    Request.Form["Txt_Form_Con"] != null && Request.Form["Txt_Form_SItem"] != null && Request.Form["Txt_Form_Group"] != null && Request.Form["Txt_Form_TxtCon"] != null
                    )
                {
                    string tlName = Request.Form["Txt_Form_Stitle"].ToString().Trim();
                    if (tlName != "")
                    {
                        Lb_Title.Text = HttpUtility.HtmlEncode(tlName);
                    }
                    else
                    {
                        Lb_Title.Text = "门诊收费统计";
                    }
                    string HospitalID = HisControl.HisLogin.SessionHospitalID();
                    string str_StatType = Request.Form["Txt_Form_Con"].ToString();
                    string Str_Item = Request.Form["Txt_Form_SItem"].ToString();
                    string Str_Group = Request.Form["Txt_Form_Group"].ToString();
                    string ListMethod = "row";
                    // Storing the posted values in server text boxes lets later postbacks (print,
                    // measure change) read them from the controls instead of Request.Form.
                    // Txt_Form_Method is stored as "row", and only the print handler reads it.
                    this.Txt_Form_HospitalID.Text = HospitalID;
                    this.Txt_Form_Con.Text = str_StatType;
                    this.Txt_Form_SItem.Text = Str_Item;
                    this.Txt_Form_Group.Text = Str_Group;
                    this.Txt_Form_Method.Text = ListMethod;
                    Txt_Form_TxtCon.Text = Request.Form["Txt_Form_TxtCon"].ToString();
                    this.BindData();
                }

            }
        }

        public void BindData()
        {
            string HospitalID = HisControl.HisLogin.SessionHospitalID();
            string str_StatType = Txt_Form_Con.Text;
            string ListMethod = Txt_Form_Method.Text;
            string Str_Item = Txt_Form_SItem.Text;
            string Str_Group = Txt_Form_Group.Text;
            this.InitTxtCon(Txt_Form_TxtCon.Text);
            string dataField = this.getdataField();
            // With no grouping ("no", in any case) the measure selector is hidden, which also
            // makes the chart link fall back to the fee measure.
            if (Str_Group.ToLower() == "no")
            {
                this.ck_Data.Visible = false;
            }
            string strSQL = "";
            // The listing method read from Txt_Form_Method is replaced by "col", so the grid is
            // always queried with "col".
            ListMethod = "col";
            // Returns the table and fills strSQL by reference. dataField is the SQL expression
            // chosen by getdataField.
            dt = BLL.Stat.Stat_OBill.Get_OBillInfo(HospitalID, str_StatType, Str_Item, Str_Group, ListMethod, 1, dataField, ref strSQL);
            this.hid_Sql.Value = strSQL;
             
            // The cached table is replaced on every bind, so a later print uses the latest grid's
            // data, including after a measure change.
            Session.Remove("dt");
            if (Session["dt"] == null)
            {
                Session["dt"] = dt;
            }
            this.sgv1.DataSource = dt;
            this.sgv1.DataBind();
            // Merging compares the rendered Text in column 0. Hidden cells keep their Text, so the
            // subtotal test below still works.
            GroupRows(this.sgv1, 0);
            if (this.sgv1.Rows.Count > 0)
            {
                for (int i = 0; i < this.sgv1.Rows.Count; i++)
                {
                    // Only the first dt.Columns.Count cells of each row are visited, so each grid
                    // row needs at least that many cells. Text that parses as a number or a date
                    // is right-aligned; anything else, including the &nbsp; of an empty cell, is
                    // left-aligned.
                    for (int j = 0; j < dt.Columns.Count; j++)
                    {
                        double no;
                        if (double.TryParse(this.sgv1.Rows[i].Cells[j].Text, out no))
                        {
                            this.sgv1.Rows[i].Cells[j].HorizontalAlign = HorizontalAlign.Right;
                        }
                        else
                        {
                            DateTime time;
                            if (DateTime.TryParse(this.sgv1.Rows[i].Cells[j].Text, out time))
                            {
                                this.sgv1.Rows[i].Cells[j].HorizontalAlign = HorizontalAlign.Right;
                            }
                            else
                            {
                                this.sgv1.Rows[i].Cells[j].HorizontalAlign = HorizontalAlign.Left;
                            }
                        }
                    }
                    // A non-last row with an empty second cell and a first cell that differs from
                    // the next row's closes a group and is labelled 小计 (subtotal). The bracketed
                    // count is the table's row count minus one and is the same for every label: a
                    // table of 11 rows shows 小计(10).
                    if (((i < (this.sgv1.Rows.Count - 1)) && (this.sgv1.Rows[i].Cells[1].Text.Trim() == "&nbsp;")) && (this.sgv1.Rows[i].Cells[0].Text != this.sgv1.Rows[i + 1].Cells[0].Text))
                    {
                        this.sgv1.Rows[i].Cells[1].Text = "<font style='font-weight:bold'>小计(" + (dt.Rows.Count - 1).ToString() + ")</font>";
                        this.sgv1.Rows[i].Cells[1].HorizontalAlign = HorizontalAlign.Right;
                    }
                }
                // The last row gets the 合计 (total) label with the same count: in column 1 if that
                // cell is empty, else in column 0.
                if (this.sgv1.Rows[this.sgv1.Rows.Count - 1].Cells[1].Text.Trim() == "&nbsp;")
                {
                    this.sgv1.Rows[this.sgv1.Rows.Count - 1].Cells[1].Text = "<font style='font-weight:bold'>合计(" + (dt.Rows.Count - 1).ToString() + ")</font>";
                    this.sgv1.Rows[this.sgv1.Rows.Count - 1].Cells[1].HorizontalAlign = HorizontalAlign.Right;
                }
                else
                {
                    this.sgv1.Rows[this.sgv1.Rows.Count - 1].Cells[0].Text = "<font style='font-weight:bold'>合计(" + (dt.Rows.Count - 1).ToString() + ")</font>";
                    this.sgv1.Rows[this.sgv1.Rows.Count - 1].Cells[0].HorizontalAlign = HorizontalAlign.Right;
                }
            }
        }

        /// <summary>
        /// Lays out the comma-separated label,value,… condition text as rows of six cells. Even
        /// positions become bold, right-aligned labels at 13% with a full-width colon, odd
        /// positions become values at 20%, and the last item is always a value cell. Text without a
        /// comma adds nothing.
        /// </summary>
        public void InitTxtCon(string txt_Con)
        {
            TableRow Tr = null;
            TableCell Tc = null;
            if (txt_Con.Contains(','))
            {
                string[] Strary = txt_Con.Split(',');
                for (int i = 0; i < Strary.Length; i++)
                {
                    if (i % 6 == 0)
                    {
                        Tr = new TableRow();
                    }
                    if (i != (Strary.Length - 1))
                    {
                        if (i % 2 == 0)
                        {
                            Tc = new TableCell();
                            Tc.Width = Unit.Percentage(13);
                            Tc.Text = HttpUtility.HtmlEncode(Strary[i]) + "：";
                            Tc.HorizontalAlign = HorizontalAlign.Right;
                            Tc.Font.Bold = true;
                            Tr.Cells.Add(Tc);
                            this.Table_TxtCon.Rows.Add(Tr);
                        }
                        else
                        {
                            Tc = new TableCell();
                            Tc.Width = Unit.Percentage(20);
                            Tc.Text = HttpUtility.HtmlEncode(Strary[i]);
                            Tc.HorizontalAlign = HorizontalAlign.Left;
                            Tr.Cells.Add(Tc);
                            this.Table_TxtCon.Rows.Add(Tr);
                        }
                    }
                    else
                    {
                        Tc = new TableCell();
                        Tc.Width = Unit.Percentage(20);
                        Tc.Text = HttpUtility.HtmlEncode(Strary[i]);
                        Tc.HorizontalAlign = HorizontalAlign.Left;
                        Tr.Cells.Add(Tc);
                        // Padding is added only when the list spans more than one row. For 8 items
                        // the filler spans 6 - 8 % 6 = 4 columns, while 4 items end in a 4-cell
                        // row with no filler.
                        if ((Strary.Length % 6 != 0) && (Strary.Length > 6))
                        {
                            Tc = new TableCell();
                            Tc.ColumnSpan = 6 - (Strary.Length) % 6;
                            Tr.Cells.Add(Tc);
                            this.Table_TxtCon.Rows.Add(Tr);
                        }
                        else
                        {
                            this.Table_TxtCon.Rows.Add(Tr);
                        }
                    }
                }
            }

        }

        //对Gridview进行分组合并显示，可根据具体情况调用此方法
        public static void GroupRows(GridView GridView1, int cellNum)
        {
            // Merges runs of equal adjacent Text in column cellNum: the first cell of a run gets
            // RowSpan equal to the run length and the others are hidden. For A, A, B, row 0 spans
            // 2, row 1's cell is hidden and row 2 is untouched. Grids with fewer than two rows are
            // unchanged.
            int i = 0, rowSpanNum = 1;
            while (i < GridView1.Rows.Count - 1)
            {
                GridViewRow gvr = GridView1.Rows[i++];
                for (; i < GridView1.Rows.Count; i++)
                {
                    GridViewRow nextGvr = GridView1.Rows[i];
                    if (gvr.Cells[cellNum].Text == nextGvr.Cells[cellNum].Text)
                    {
                        nextGvr.Cells[cellNum].Visible = false;
                        rowSpanNum++;
                    }
                    else
                    {
                        gvr.Cells[cellNum].RowSpan = rowSpanNum;
                        rowSpanNum = 1;
                        break;
                    }

                    // A run that reaches the last row has no differing row to close it, so its
                    // span is set here.
                    if (i == GridView1.Rows.Count - 1)
                    {
                        gvr.Cells[cellNum].RowSpan = rowSpanNum;
                    }
                }
            }

        }

        /// <summary>
        /// 打印报表
        /// </summary>
        protected void LbtnPrint_Click(object sender, EventArgs e)
        {
            // The handler serves two buttons: the one with ID LbtnPrint uses the plain template,
            // and any other sender uses the "_icon" variant.
            LinkButton objname = (LinkButton)sender;

            ReportViewer1.LocalReport.DataSources.Clear();

            //添加数据源 
            string HospitalID = HisControl.HisLogin.SessionHospitalID();
            string str_StatType = Txt_Form_Con.Text;
            string ListMethod = Txt_Form_Method.Text;
            string Str_Item = Txt_Form_SItem.Text;
            string Str_Group = Txt_Form_Group.Text;
            string dataField = this.getdataField();
            
            string strSQL = "";
            // The table cached by BindData is reused. Only when the session lacks it is it fetched
            // again, with the stored listing method, and then cached. When the cache is used,
            // strSQL stays empty, so hid_Sql is cleared.
            if(Session["dt"]==null)
            {
                Session["dt"] = BLL.Stat.Stat_OBill.Get_OBillInfo(HospitalID, str_StatType, Str_Item, Str_Group, ListMethod, 1, dataField, ref strSQL);
            }
            this.hid_Sql.Value = strSQL;
            dt = (DataTable)Session["dt"];
            string rdlcStr = "";
            if (objname.ID == "LbtnPrint")
            {
                 rdlcStr = Getrdlc(Str_Item, Str_Group, "col", "");
            }
            else
            {
                 rdlcStr = Getrdlc(Str_Item, Str_Group, "col", "_icon");
            }
            // Getrdlc returns "" when no template matches, which leads to the no-template alert. A
            // match has the form path|data set name|condition data set name.
            if (rdlcStr.Length > 1)
            {
                string[] rdlcArray = rdlcStr.Split('|');
                if (rdlcArray.Length > 0)
                {
                    // Element 0 is a virtual path mapped to a server file, and element 1 names the
                    // report data set bound to dt.
                    ReportViewer1.LocalReport.ReportPath = Server.MapPath(rdlcArray[0]);

                    // An empty table shows an alert instead of a report. Once a template is found,
                    // the grid is hidden in both cases.
                    if (dt.Rows.Count != 0)
                    {
                        ReportViewer1.LocalReport.DataSources.Clear();
                        ReportDataSource rds1 = new ReportDataSource(rdlcArray[1], dt);
                        ReportViewer1.LocalReport.DataSources.Add(rds1);
                        if (rdlcArray.Length > 1)
                        {
                            // Builds a one-row table whose fixed columns the templates read:
                            // hospital, title, period, report maker, ordering department, ordering
                            // doctor, performing department, cashier and fee class.
                            DataTable Condt = new DataTable();
                            Condt.TableName = "Con";
                            Condt.Columns.Add("医院");
                            Condt.Columns.Add("统计标题");
                            Condt.Columns.Add("统计时间");
                            Condt.Columns.Add("制表人");
                            Condt.Columns.Add("开单科室");
                            Condt.Columns.Add("开单医生");
                            Condt.Columns.Add("执行科室");
                            Condt.Columns.Add("收款员");
                            Condt.Columns.Add("费别");
                            DataRow dr = Condt.NewRow();
                            string Str_Form_TxtCon = Txt_Form_TxtCon.Text;
                            // Without a comma in the condition text, the row is added with no
                            // values set.
                            if (Str_Form_TxtCon.Contains(','))
                            {
                                string[] Str_conArray = Str_Form_TxtCon.Split(',');

                                dr["医院"] = Session["HospitalName"].ToString();
                                // The title is decoded because the label holds HTML-encoded text.
                                dr["统计标题"] = HttpUtility.HtmlDecode(this.Lb_Title.Text);
                                dr["统计时间"] = "";
                                dr["制表人"] = Session["WorkerName"].ToString();
                                dr["开单科室"] = "";
                                dr["开单医生"] = "";
                                dr["执行科室"] = "";
                                dr["收款员"] = "";
                                dr["费别"] = "";
                                // Scans label positions (even, not last) and copies the following
                                // value into the matching column. Any label containing 日期 (date)
                                // fills the period, so with several date labels the last one wins.
                                // The other labels need an exact match after trimming.
                                for (int i = 0; i < Str_conArray.Length; i++)
                                {
                                    if (i != (Str_conArray.Length - 1))
                                    {
                                        if (i % 2 == 0)
                                        {
                                            if (Str_conArray[i].ToString().Trim().IndexOf("日期") >= 0)
                                            {
                                                dr["统计时间"] = Str_conArray[i + 1].ToString().Trim();
                                            }
                                            if (Str_conArray[i].ToString().Trim() == "开单科室")
                                            {
                                                dr["开单科室"] = Str_conArray[i + 1].ToString().Trim();
                                            }
                                            if (Str_conArray[i].ToString().Trim() == "开单医生")
                                            {
                                                dr["开单医生"] = Str_conArray[i + 1].ToString().Trim();
                                            }
                                            if (Str_conArray[i].ToString().Trim() == "执行科室")
                                            {
                                                dr["执行科室"] = Str_conArray[i + 1].ToString().Trim();
                                            }
                                            if (Str_conArray[i].ToString().Trim() == "收款员")
                                            {
                                                dr["收款员"] = Str_conArray[i + 1].ToString().Trim();
                                            }
                                            if (Str_conArray[i].ToString().Trim() == "费别")
                                            {
                                                dr["费别"] = Str_conArray[i + 1].ToString().Trim();
                                            }
                                        }
                                    }
                                }
                            }
                            Condt.Rows.Add(dr);

                            // Element 2 names the condition data set in the template.
                            ReportDataSource rds2 = new ReportDataSource(rdlcArray[2], Condt);
                            ReportViewer1.LocalReport.DataSources.Add(rds2);
                        }
                        ReportViewer1.LocalReport.Refresh();
                        this.ReportViewer1.Visible = true;
                    }
                    else
                    {
                        Response.Write("<script>alert('没有打印数据的信息！');</script>");
                    }
                    this.sgv1.Visible = false;
                }
            }
            else
            {
                Response.Write("<script>alert('没有打印模板！如需打印,可点击鼠标右键弹出菜单打印或全选复制到Excel进行打印！！');</script>");
            }



        }



        /// <summary>
        /// Builds "templatePath|dataSetName|conditionDataSetName" from the report folder of the
        /// session's hospital. Only item ORDERDEPT, ORDERDOCTOR or PERFORMDEPT with group
        /// RECKONCLASS (case-insensitive) match, and every other pair returns "". For example,
        /// orderDept, reckonClass, "col", "_icon" gives tempDir +
        /// "/Template_oBillDeptCol_icon.rdlc|门诊开单科室_数据表|统计条件数据表".
        /// </summary>
        protected string Getrdlc(string sItem, string sGroup, string ListMethod, string strIcon)
        {
            string rdlcValue = "";
            string tempDir = BLL.Admin.Print_Model.get_ReportPath(Session["HospitalID"].ToString());
            // The row and column branches differ only in the template file names and, for
            // PERFORMDEPT, in the data set name.
            if (ListMethod == "row")
            {
                if ((sItem.ToUpper() == "ORDERDEPT") && (sGroup.ToUpper() == "RECKONCLASS"))
                {
                    rdlcValue = tempDir + "/Template_oBillDeptRow" + strIcon + ".rdlc" + "|" + "门诊开单科室_数据表" + "|" + "统计条件数据表";

                }
                if ((sItem.ToUpper() == "ORDERDOCTOR") && (sGroup.ToUpper() == "RECKONCLASS"))
                {
                    rdlcValue = tempDir + "/Template_oBillDoctorRow" + strIcon + ".rdlc" + "|" + "门诊开单医生_数据表" + "|" + "统计条件数据表";
                }
                if ((sItem.ToUpper() == "PERFORMDEPT") && (sGroup.ToUpper() == "RECKONCLASS"))
                {

                    rdlcValue = tempDir + "/PerformDeptRow" + strIcon + ".rdlc" + "|" + "门诊执行科室_数据表" + "|" + "统计条件数据表";
                }
            }
            else
            {
                if ((sItem.ToUpper() == "ORDERDEPT") && (sGroup.ToUpper() == "RECKONCLASS"))
                {
                    rdlcValue = tempDir + "/Template_oBillDeptCol" + strIcon + ".rdlc" + "|" + "门诊开单科室_数据表" + "|" + "统计条件数据表";

                }
                if ((sItem.ToUpper() == "ORDERDOCTOR") && (sGroup.ToUpper() == "RECKONCLASS"))
                {
                    rdlcValue = tempDir + "/Template_oBillDoctorCol" + strIcon + ".rdlc" + "|" + "门诊开单医生_数据表" + "|" + "统计条件数据表";
                }
                if ((sItem.ToUpper() == "PERFORMDEPT") && (sGroup.ToUpper() == "RECKONCLASS"))
                {

                    rdlcValue = tempDir + "/PerformDeptCol" + strIcon + ".rdlc" + "|" + "执行科室_数据表" + "|" + "统计条件数据表";
                }
            }
            return rdlcValue;
        }

        /// <summary>
        /// Copies the posted item and group names and values into hidden fields, using "" when a
        /// field is absent, so the chart link can pass them on in later postbacks.
        /// </summary>
        private void BindGroup()
        {
            string strItem = Request.Form["h_itemName"] ?? "";
            string strGroup = Request.Form["h_groupName"] ?? "";
            h_groupName.Value = strGroup;
            h_ItemName.Value = strItem;
            string Str_Item = Request.Form["Txt_Form_SItem"] ?? "";
            string Str_Group = Request.Form["Txt_Form_Group"] ?? "";
            h_ItemValue.Value = Str_Item;
            h_groupVlaue.Value = Str_Group;
        }
        /// <summary>
        /// Sends the title, measure name and group and item names and values to the chart page in
        /// the query string. The measure name defaults to 费用 (fee) when the selector is hidden.
        /// </summary>
        protected void lb_Chart_Click(object sender, EventArgs e)
        {
            string str_data = "费用";
            if (this.ck_Data.Visible)
            {
                str_data = this.ck_Data.SelectedItem.Text.ToString();
            }
            // Server.Transfer runs the chart page within the same request, so the browser's
            // address stays on this page.
            this.Server.Transfer("./chart_getchartImage.aspx?titleName=" + HttpUtility.HtmlDecode(this.Lb_Title.Text) + "&DataName=" + str_data
                                        + "&groupName=" + this.h_groupName.Value.ToString() + "&groupValue=" + this.h_groupVlaue.Value.ToString()
                                        + "&itemName=" + this.h_ItemName.Value.ToString() + "&itemValue=" + this.h_ItemValue.Value.ToString()
                    );
        }

        /// <summary>
        /// Maps the selected measure (case-insensitive) to the SQL expression passed to
        /// Get_OBillInfo, falling back to Fee for unknown values. checkfee keeps the fee only where
        /// CheckoutDate is non-empty, uncheckfee only where it is null or empty, and other rows
        /// yield NULL.
        /// </summary>
        private string getdataField()
        {
            string dataField = " obill_recipe_detail.Fee ";
            if (ck_Data.SelectedValue.ToLower() == "cost")
            {
                dataField = " obill_recipe_detail.Cost ";
            }
            else if (ck_Data.SelectedValue.ToLower() == "fee")
            {
                dataField = " obill_recipe_detail.Fee ";
            }
            else if (ck_Data.SelectedValue.ToLower() == "checkfee")
            {
                dataField = " case when len(CheckoutDate)>0  then  obill_recipe_detail.fee  end ";
            }
            else if (ck_Data.SelectedValue.ToLower() == "uncheckfee")
            {
                dataField = " case when isnull(CheckoutDate,'')=''  then  obill_recipe_detail.fee  end";
            }
            else if (ck_Data.SelectedValue.ToLower() == "amount")
            {
                dataField = " obill_recipe_detail.amount ";
            }
            return dataField;
        }



        /// <summary>
        /// A measure change rebinds the grid and replaces the cached table using the new data
        /// field.
        /// </summary>
        protected void ck_Data_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.BindData();
        }
    }
}
