/*
 * Shows the results of an outpatient billing statistics query as a grid, and can also print them
 * through a local RDLC report or send them on to a chart page. On the first request the posted
 * filter fields are copied into server-side text boxes and hidden fields, and BindData then runs
 * the query through BLL.Stat.Stat_OBill.Get_OBillInfo. Later postbacks, such as changing the
 * measure, printing or charting, read those controls back instead of the original form post, so
 * they must be filled before BindData is called. The last result table is kept in Session["dt"],
 * and the print handler reuses it.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using YYControls;
using Microsoft.Reporting.WebForms;

namespace Web.Stat
{
    public partial class Stat_Regist_Fee_Show : System.Web.UI.Page
    {
        private DataSet ds;
        /// <summary>
        /// Holds the table from the most recent query; BindData and LbtnPrint_Click both assign it.
        /// </summary>
        private DataTable dt;

        protected void Page_Load(object sender, EventArgs e)
        {
            // The session check runs before any control is touched or any query is made.
            HisControl.HisLogin.ChkSession("");
           
        
            TitleTool1.Add("门诊挂号收费统计结果", "");
            sgv1.Attributes.Add("style", "white-space:wrap;word-break:keep-all;word-wrap:normal");
            if (!IsPostBack)
            {
                // Runs on every first load, even when the filter fields below are missing, so the
                // chart handler always finds its hidden fields set, if only to empty strings.
                BindGroup();
                // All six fields must be posted; if any is absent nothing is bound and the grid
                // stays empty.
                if (Request.Form["Txt_Form_Stitle"] != null && Request.Form["Txt_Form_HospitalID"] != null && Request.Form["Txt_Form_Con"] != null && Request.Form["Txt_Form_SItem"] != null && Request.Form["Txt_Form_Group"] != null && Request.Form["Txt_Form_TxtCon"] != null)
                {
                    string Txt_Form_Stitle = Request.Form["Txt_Form_Stitle"].ToString().Trim();
                    if (Txt_Form_Stitle != "")
                    {
                        // Encoded because the label renders its text as HTML; lb_Chart_Click
                        // decodes it again before passing it on.
                        Lb_Title.Text = HttpUtility.HtmlEncode(Txt_Form_Stitle);
                    }
                    else
                    {
                        Lb_Title.Text = "门诊挂号收费统计";
                    }
                    // The hospital ID comes from the session, not from the posted
                    // Txt_Form_HospitalID field.
                    string Txt_Form_HospitalID = HisControl.HisLogin.SessionHospitalID();
                    string Txt_Form_Con = Request.Form["Txt_Form_Con"].ToString();
                    string Txt_Form_SItem = Request.Form["Txt_Form_SItem"].ToString();
                    string Txt_Form_Group = Request.Form["Txt_Form_Group"].ToString();
                    // The layout is fixed to "row" here, so BindData takes the row-merging path
                    // unless the grouping is RECKONCLASS.
                    string Txt_Form_Method = "row";
                    // Storing the filters in server controls lets later postbacks rebuild the same
                    // query without the original form post.
                    this.Txt_Form_HospitalID.Text = Txt_Form_HospitalID;
                    this.Txt_Form_Con.Text = Txt_Form_Con;
                    this.Txt_Form_SItem.Text = Txt_Form_SItem;
                    this.Txt_Form_Group.Text = Txt_Form_Group;
                    this.Txt_Form_Method.Text = Txt_Form_Method;
                    this.Txt_Form_TxtCon.Text = Request.Form["Txt_Form_TxtCon"].ToString();
                    BindData();
                }
            }
         

        }
        public void BindData()
        {
            string Txt_Form_HospitalID = HisControl.HisLogin.SessionHospitalID();
            string Txt_Form_Con = this.Txt_Form_Con.Text;
            string Txt_Form_Method = this.Txt_Form_Method.Text;
            string Txt_Form_SItem = this.Txt_Form_SItem.Text;
            string Txt_Form_Group = this.Txt_Form_Group.Text;

            // Draws the comma-separated condition text as a label/value table above the grid.
            InitTxtCon(this.Txt_Form_TxtCon.Text);
            string dataField = getdataField();
            // With no grouping, the measure selector is hidden, and the chart handler then falls
            // back to its default data name.
            if (Txt_Form_Group.ToLower() == "no")
            {
                ck_Data.Visible = false;
            }
            string strFrom = "";
            // dataField is a SQL expression chosen from ck_Data; strFrom is filled through ref and
            // kept in hid_Sql.
            dt = BLL.Stat.Stat_OBill.Get_OBillInfo(Txt_Form_HospitalID, Txt_Form_Con, Txt_Form_SItem, Txt_Form_Group, Txt_Form_Method, 2, dataField, ref strFrom);
            hid_Sql.Value = strFrom;
            // Removing the entry first means the session always holds the latest table, including
            // the measure just chosen, so printing matches what is shown.
            Session.Remove("dt");
            if (Session["dt"] == null)
            {
                Session["dt"] = dt;
            }
            sgv1.DataSource = dt;
            sgv1.DataBind();
            // Merging and subtotal labelling apply only to the row layout with a grouping other
            // than RECKONCLASS.
            if (Txt_Form_Method != "col" && Txt_Form_Group.ToUpper() != "RECKONCLASS")
            {
                GroupRows(sgv1, 0);
                if (sgv1.Rows.Count > 0)
                {
                    // Stops one row short because each row is compared with the next. A row whose
                    // second cell is blank and whose first cell differs from the next row's ends a
                    // group and is labelled as a subtotal. For example, with rows (A,x),
                    // (A,blank), (B,y), the second row gets the label. Hidden merged cells still
                    // keep their text, so the comparison still works.
                    for (int i = 0; i < sgv1.Rows.Count - 1; i++)
                    {
                        if (sgv1.Rows[i].Cells[1].Text.Trim() == "&nbsp;" && sgv1.Rows[i].Cells[0].Text != sgv1.Rows[i + 1].Cells[0].Text)
                        {
                            sgv1.Rows[i].Cells[1].Text = "<font style='font-weight:bold'>小计</font>";
                        }
                    }
                    // The last row is the grand total; the label goes in the second cell when that
                    // cell is blank, otherwise in the first.
                    if (sgv1.Rows[sgv1.Rows.Count - 1].Cells[1].Text.Trim() == "&nbsp;")
                    {
                        sgv1.Rows[sgv1.Rows.Count - 1].Cells[1].Text = "<font style='font-weight:bold'>合计</font>";
                    }
                    else
                    {
                        sgv1.Rows[sgv1.Rows.Count - 1].Cells[0].Text = "<font style='font-weight:bold'>合计</font>";
                    }
                }
            }
            
        }


        /// <summary>
        /// Copies the posted item and group names and values into hidden fields so that
        /// lb_Chart_Click can pass them on; missing fields become empty strings.
        /// </summary>
        private void BindGroup()
        {
            string h_ItemName = Request.Form["h_itemName"] ?? "";
            string h_groupName = Request.Form["h_groupName"] ?? "";
            this.h_groupName.Value = h_groupName;
            this.h_ItemName.Value = h_ItemName;

            string Txt_Form_SItem = Request.Form["Txt_Form_SItem"] ?? "";
            string Txt_Form_Group = Request.Form["Txt_Form_Group"] ?? "";
            h_ItemValue.Value = Txt_Form_SItem;
            h_groupVlaue.Value = Txt_Form_Group;
        }

        /// <summary>
        /// Maps the selected measure to a SQL column expression; an empty or unknown selection
        /// falls back to the Fee column. "checkfee" yields the fee only when CheckoutDate is
        /// non-empty and NULL otherwise, and "uncheckfee" does the reverse.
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
            else if(ck_Data.SelectedValue.ToLower() == "amount")
            {
                dataField = " obill_recipe_detail.amount ";
            }
            return dataField;
        }


        /// <summary>
        /// Reads txt_Con as alternating label and value items and lays them out six cells, or three
        /// pairs, to a row. Input without a comma adds nothing.
        /// </summary>
        public void InitTxtCon(string txt_Con)
        {
            TableRow tr = null;
            TableCell tc = null;
            if (txt_Con.Contains(','))
            {
                string[] myStr = txt_Con.Split(',');
                for (int i = 0; i <= myStr.Length - 1; i++)
                {
                    // Every sixth item starts a new table row.
                    if (i % 6 == 0)
                    {
                        tr = new TableRow();
                    }
                    if (i != myStr.Length - 1)
                    {
                        // Even positions are labels: bold, right-aligned, 13% wide, with a
                        // full-width colon appended.
                        if (i % 2 == 0)
                        {
                            tc = new TableCell();
                            tc.Width = Unit.Percentage(13);
                            tc.Text = HttpUtility.HtmlEncode(myStr[i]) + "：";
                            tc.HorizontalAlign = HorizontalAlign.Right;
                            tc.Font.Bold = true;
                            tr.Cells.Add(tc);
                            Table_TxtCon.Rows.Add(tr);
                        }
                        else

                        {
                            tc = new TableCell();
                            tc.Width = Unit.Percentage(20);
                            tc.Text = HttpUtility.HtmlEncode(myStr[i]);
                            tc.HorizontalAlign = HorizontalAlign.Left;
                            tr.Cells.Add(tc);
                            Table_TxtCon.Rows.Add(tr);
                        }

                    }
                    else
                    {
                        // The final item is always treated as a value cell, whatever its position.
                        tc = new TableCell();
                        tc.Width = Unit.Percentage(20);
                        tc.Text = HttpUtility.HtmlEncode(myStr[i]);
                        tc.HorizontalAlign = HorizontalAlign.Left;
                        tr.Cells.Add(tc);
                        // Pads a short last row with one empty spanning cell, but only when there
                        // is more than one row. For example, 8 items leave 2 cells in the second
                        // row, so the padding spans 6 - 8 % 6 = 4 columns. With 4 items there is a
                        // single row and no padding.
                        if ((myStr.Length) % 6 != 0 && myStr.Length > 6)
                        {
                            tc = new TableCell();
                            tc.ColumnSpan = (6 - (myStr.Length) % 6);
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
        /// Merges runs of equal text in column cellNum: later cells in a run are hidden and the
        /// first cell's RowSpan is set to the run length. For values A, A, B, row 0 gets RowSpan 2,
        /// row 1's cell is hidden, and the outer loop ends with i at 2, leaving the single B
        /// unchanged.
        /// </summary>
        public static void GroupRows(GridView GridView1, int cellNum)
        {
            int i = 0;
            int rowSpanSize = 1;
            // 遍历数据表格每行     
            while (i < GridView1.Rows.Count - 1)
            {    // 取得相邻两行的某一相同单元格进行比较     
                GridViewRow gvr1 = GridView1.Rows[i];
                // 指向下一行
                i++;
                // 遍历其它数据行     
                for (; i < GridView1.Rows.Count; i++)
                {
                    // 父节点比较       
                    GridViewRow gvr2 = GridView1.Rows[i];
                    // 分组单元格内容相同       
                    if (gvr1.Cells[cellNum].Text == gvr2.Cells[cellNum].Text)
                    {
                        // 合并到父节点         
                        gvr2.Cells[cellNum].Visible = false;
                        // Counts the rows that have joined the current run.
                        rowSpanSize++;
                    }
                    else
                    {
                        // 修改主单元格跨行数   
                        gvr1.Cells[cellNum].RowSpan = rowSpanSize;
                        // The inner loop breaks with i on the first row of the next run, so the
                        // outer loop picks that row up as the new first cell.
                        rowSpanSize = 1;
                        break;
                    }
                    // 若分组单元格内容相同并且已到最后一行：     
                    if (i == GridView1.Rows.Count - 1)
                    {
                        // A run that reaches the last row never hits the else branch, so its span
                        // is set here.
                        gvr1.Cells[cellNum].RowSpan = rowSpanSize;
                    }
                }
            }
        }

        /// <summary>
        /// Prints with the table cached by BindData, and always uses the column ("col") report
        /// template, whatever layout the grid used.
        /// </summary>
        protected void LbtnPrint_Click(object sender, EventArgs e)
        {
            ReportViewer1.LocalReport.DataSources.Clear();
            string Txt_Form_HospitalID = HisControl.HisLogin.SessionHospitalID();
            string Txt_Form_Con = this.Txt_Form_Con.Text;
            string Txt_Form_Method = this.Txt_Form_Method.Text;
            string Txt_Form_SItem = this.Txt_Form_SItem.Text;
            string Txt_Form_Group = this.Txt_Form_Group.Text; 
            string strFrom = "";
            if (Session["dt"] == null)
            {
                // Re-queries only when the session has no table, and then always uses the Fee
                // column, not the selected measure.
                Session["dt"] = BLL.Stat.Stat_OBill.Get_OBillInfo(Txt_Form_HospitalID, Txt_Form_Con, Txt_Form_SItem, Txt_Form_Group, Txt_Form_Method, 2,"obill_recipe_detail.Fee", ref strFrom);
            }
            hid_Sql.Value = strFrom;
            dt = (DataTable)Session["dt"];

            // Getrdlc returns "path|dataset name" or an empty string; the length check tells these
            // apart.
            string Rdlc = Getrdlc(Txt_Form_SItem, Txt_Form_Group, "col");
            if (Rdlc.Length > 1)
            {
                string[] rt = Rdlc.Split('|');
                if (rt.Length > 0)
                {
                    ReportViewer1.LocalReport.ReportPath = Server.MapPath(rt[0]);
                    if (dt.Rows.Count != 0)
                    {
                        // The dataset name after the pipe must match the dataset name defined
                        // inside the RDLC template.
                        ReportDataSource rds = new ReportDataSource(rt[1], dt);
                        ReportViewer1.LocalReport.DataSources.Clear();
                        ReportViewer1.LocalReport.DataSources.Add(rds);
                        ReportViewer1.LocalReport.Refresh();
                        ReportViewer1.Visible = true;
                    }
                    else
                    {
                        Response.Write("<script>alert('没有打印数据的信息！');</script>");
                    }
                    // The grid is hidden whenever a template was found, even if there was no data
                    // to print.
                    sgv1.Visible = false;
                }
            }
            else
            {
                Response.Write("<script>alert('没有打印数据模板！');</script>");
            }

        }
        /// <summary>
        /// Only RECKONCLASS grouping with ORDERDEPT, ORDERDOCTOR or PERFORMDEPT items has a
        /// template; every other combination returns an empty string. ListMethod chooses between
        /// the Row and Col template files, under the base path stored for the session's hospital.
        /// </summary>
        protected string Getrdlc(string sItem, string sGroup, string ListMethod)
        {
            string rdlc = "";
            string rdlcPath = BLL.Admin.Print_Model.get_ReportPath(Session["HospitalID"].ToString());
            if (ListMethod == "row")
            {
                if (sItem.ToUpper() == "ORDERDEPT" && sGroup.ToUpper() == "RECKONCLASS")
                {
                    rdlc = rdlcPath + "/Template_oBillDeptRow.rdlc|门诊开单科室_数据表";
                }
                if (sItem.ToUpper() == "ORDERDOCTOR" && sGroup.ToUpper() == "RECKONCLASS")
                {
                    rdlc = rdlcPath + "/Template_oBillDoctorRow.rdlc|门诊开单医生_数据表";
                }
                if (sItem.ToUpper() == "PERFORMDEPT" && sGroup.ToUpper() == "RECKONCLASS")
                {
                    rdlc = rdlcPath + "/Template_oBillDeptRow.rdlc|门诊执行科室_数据表";
                }
            }
            else
            {
                if (sItem.ToUpper() == "ORDERDEPT" && sGroup.ToUpper() == "RECKONCLASS")
                {
                    rdlc = rdlcPath + "/Template_oBillDeptCol.rdlc|门诊开单科室_数据表";
                }
                if (sItem.ToUpper() == "ORDERDOCTOR" && sGroup.ToUpper() == "RECKONCLASS")
                {
                    rdlc = rdlcPath + "/Template_oBillDoctorCol.rdlc|门诊开单医生_数据表";
                }
                if (sItem.ToUpper() == "PERFORMDEPT" && sGroup.ToUpper() == "RECKONCLASS")
                {
                    rdlc = rdlcPath + "/Template_oBillDeptCol.rdlc|门诊执行科室_数据表";
                }
            }
            return rdlc;
        }
        protected void lb_Chart_Click(object sender, EventArgs e)
        {
            string DataName = "费用";
            // The measure's display text is used only when the selector is visible; otherwise the
            // default name is kept.
            if (ck_Data.Visible)
            {
                DataName = ck_Data.SelectedItem.Text.ToString();
            }
            // Decodes the title that was HTML-encoded in Page_Load, then passes the title and the
            // chart parameters to the chart page on the query string.
            Server.Transfer("./chart_getchartImage.aspx?titleName=" + HttpUtility.HtmlDecode(Lb_Title.Text) + "&DataName=" + DataName + "&groupName=" + h_groupName.Value.ToString() + "&groupValue=" + h_groupVlaue.Value.ToString() + "&itemName=" + h_ItemName.Value.ToString() + "&itemValue=" + h_ItemValue.Value.ToString());
        }
        protected void ck_Data_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Rebinding re-runs the query with the newly selected measure and replaces the cached
            // session table.
            BindData();
        }
    }
 }
