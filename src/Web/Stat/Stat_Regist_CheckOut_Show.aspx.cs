/*
 * Shows the outpatient registration checkout statistics from criteria posted by a preceding page.
 * On first load the posted values go into hidden fields and text boxes. BindData then builds a
 * criteria table, gets the result table and generated SQL from
 * Stat_OBill.Get_OBill_CheckOut_Master, binds sgv1, merges repeated first-column cells and labels
 * subtotal and total rows. Because the text boxes keep their values across postbacks, changing
 * ck_Data rebinds with another statistic column, and the chart button forwards the title and
 * hidden fields.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Linq;
using BLL.Stat;
using YYControls;

namespace Web.Stat
{
    public class Stat_Regist_CheckOut_Show : System.Web.UI.Page
    {
        protected HtmlHead Head1;
        protected UserControl UCProgress1;
        protected HtmlForm form1;
        protected TextBox tb_Form_HospitalID;
        protected TextBox tb_Form_Con;
        protected TextBox tb_Form_SItem;
        protected TextBox tb_Form_Group;
        protected TextBox tb_Form_StrCondition;
        /// <summary>
        /// Filled by BindGroup on first load and read back by lb_Chart_Click to build the chart
        /// request.
        /// </summary>
        protected HiddenField h_groupName;
        protected HiddenField h_ItemName;
        protected HiddenField h_groupVlaue;
        protected HiddenField h_ItemValue;
        protected HiddenField hid_Sql;
        protected RadioButtonList ck_Data;
        protected Label Lb_Title;
        protected Table Table_TxtCon;
        protected SmartGridView sgv1;
        protected Web.UserCtrl.TitleTool TitleTool1;

        /// <summary>
        /// The session check runs first on every request; the posted criteria are read only on the
        /// first, non-postback load.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            HisControl.HisLogin.ChkSession("");

            this.TitleTool1.Add("门诊挂号结账统计", "");
            this.sgv1.Attributes.Add("style", "white-space:wrap;word-break:keep-all;word-wrap:normal");
            if (!IsPostBack)
            {
                BindGroup();
                // If any of the six fields is missing, no query runs and the grid stays unbound.
                if (Request.Form["Txt_Form_Stitle"] != null && Request.Form["Txt_Form_HospitalID"] != null && Request.Form["Txt_Form_Con"] != null && Request.Form["Txt_Form_SItem"] != null && Request.Form["Txt_Form_Group"] != null && Request.Form["Txt_Form_TxtCon"] != null)
                {

                    string title = Request.Form["Txt_Form_Stitle"].ToString().Trim();//报表标题
                    if (title != "")
                    {

                        this.Lb_Title.Text = HttpUtility.HtmlEncode(title);
                    }
                    else
                    {
                        this.Lb_Title.Text = "门诊挂号结账统计";
                    }
                    // The hospital ID comes from the session; the posted Txt_Form_HospitalID only
                    // has to be present.
                    this.tb_Form_HospitalID.Text = HisControl.HisLogin.SessionHospitalID();
                    this.tb_Form_Con.Text = Request.Form["Txt_Form_Con"].ToString();
                    this.tb_Form_SItem.Text = Request.Form["Txt_Form_SItem"].ToString();
                    this.tb_Form_Group.Text = Request.Form["Txt_Form_Group"].ToString();
                    // Keeping the criteria in text boxes lets BindData run again on postbacks,
                    // when these posted fields are gone.
                    this.tb_Form_StrCondition.Text = Request.Form["Txt_Form_TxtCon"].ToString();                    
                    BindData();
                }

            }
        }

        /// <summary>
        /// Order matters: pick the statistic column, rebuild the criteria table, run the query,
        /// bind, merge column 0 with GroupRows, then relabel rows, which relies on the merge
        /// keeping cell Text.
        /// </summary>
        public void BindData()
        {            
                string hospitalID = HisControl.HisLogin.SessionHospitalID();
                string con = this.tb_Form_Con.Text;
                string sitem = this.tb_Form_SItem.Text;
                string group = this.tb_Form_Group.Text;
                string txt_Con = this.tb_Form_StrCondition.Text;
                string str_sitem = "";//单一查询类型

                if (group.ToLower() == "no")
                {
                    this.ck_Data.Visible = false;

                }
                string strSql = "";
                //获取统计字段
                str_sitem = getdataField();
                //初始化查询框
                InitTxtCon(txt_Con);
                string orientation = "row";
                
                DataTable dt_Stat = Stat_OBill.Get_OBill_CheckOut_Master(hospitalID, con, sitem, group, 2, str_sitem.ToString(), orientation, ref strSql);
                if (orientation != "col")
                {
                    this.ck_Data.Visible = false;
                }
                else
                {
                    this.ck_Data.Visible = true;
                }
                hid_Sql.Value = strSql;
                // Replaces any table kept in session under "dt" by an earlier bind.
                Session["dt"] = dt_Stat;
                sgv1.DataSource = dt_Stat;

                sgv1.DataBind();
                GroupRows(sgv1, 0);
                if (sgv1.Rows.Count > 0)
                {
                    for (int i = 0; i < sgv1.Rows.Count-1;i++ )
                    {
                        // GridView renders an empty cell as "&nbsp;". A row with an empty second
                        // column whose column-0 value differs from the next row ends a group and
                        // becomes a subtotal: for A, A, A, B with row 3 blank in column 1, row 3
                        // gets 小计. Cells hidden by GroupRows keep their Text, so this comparison
                        // still works.
                        if (sgv1.Rows[i].Cells[1].Text.Trim() == "&nbsp;" && sgv1.Rows[i].Cells[0].Text != sgv1.Rows[i + 1].Cells[0].Text)
                        {
                            sgv1.Rows[i].Cells[1].Text = "<font style='font-weight:bold'>小计</font>";
                        }
                    }
                    // The last row is the grand total; its label replaces column 0 when column 1
                    // is not empty.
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

        /// <summary>
        /// Lays the comma-separated criteria out as label and value cells, six cells (three pairs)
        /// per table row, each HTML-encoded. Input without a comma builds nothing.
        /// </summary>
        public void InitTxtCon(string txt_Con)
        {
            //初始化输入框
            TableRow tr = null;
            TableCell td = null;
            if (txt_Con.Contains(','))
            {
                string[] strs = txt_Con.Split(',');
                for (int i = 0; i < strs.Length; i++)
                {
                    if (i % 6 == 0)
                        tr = new TableRow();
                    if (i != strs.Length - 1)
                    {
                        // Even positions are bold right-aligned labels with a full-width colon,
                        // odd ones are values; the last element always gets value styling,
                        // whatever its position.
                        if (i % 2 == 0)
                        {
                            td = new TableCell();
                            td.Width = Unit.Percentage(13);
                            td.Text = HttpUtility.HtmlEncode(strs[i]) + "：";
                            td.HorizontalAlign = HorizontalAlign.Right;
                            td.Font.Bold = true;
                            tr.Cells.Add(td);
                            Table_TxtCon.Rows.Add(tr);
                        }
                        else
                        {
                            td = new TableCell();
                            td.Width = Unit.Percentage(20);
                            td.Text = HttpUtility.HtmlEncode(strs[i]);
                            td.HorizontalAlign = HorizontalAlign.Left;
                            tr.Cells.Add(td);
                            Table_TxtCon.Rows.Add(tr);
                        }
                    }
                    else
                    {
                        td = new TableCell();
                        td.Width = Unit.Percentage(20);
                        td.Text = HttpUtility.HtmlEncode(strs[i]);
                        td.HorizontalAlign = HorizontalAlign.Left;
                        tr.Cells.Add(td);
                        // Filler is added only when there is more than one row and the last is
                        // short: for 8 elements, 8 % 6 = 2, so a cell spanning 6 - 2 = 4 columns;
                        // 4 elements get none.
                        if (strs.Length % 6 != 0 && strs.Length>6)
                        {
                            td = new TableCell();
                            td.ColumnSpan = 6 - strs.Length % 6;
                            tr.Cells.Add(td);
                            Table_TxtCon.Rows.Add(tr);
                        }
                        else
                            Table_TxtCon.Rows.Add(tr);
                    }
                }
            }
        }

        //分组
        public static void GroupRows(GridView GridView1, int cellNum)
        {
            // Merges runs of equal Text in column cellNum: the run's first cell r gets RowSpan j,
            // the run length, and later cells are hidden. Trace for A, A, B: row 1 equals row 0,
            // is hidden and j = 2; row 2 differs, so row 0 gets RowSpan 2, j resets to 1 and
            // scanning resumes at row 2.
            int i = 0;
            int j = 1;
            while (i < GridView1.Rows.Count - 1)
            {
                var r = GridView1.Rows[i];
                i++;
                for (; i < GridView1.Rows.Count; i++)
                {
                    var r2 = GridView1.Rows[i];
                    if (r.Cells[cellNum].Text == r2.Cells[cellNum].Text)
                    {
                        r2.Cells[cellNum].Visible = false;
                        j++;
                    }
                    else
                    {
                        r.Cells[cellNum].RowSpan = j;
                        j = 1;
                        break;
                    }
                    // A run ending on the last row never reaches the else branch, so its span is
                    // set here.
                    if (i == GridView1.Rows.Count - 1)
                    {
                        r.Cells[cellNum].RowSpan = j;
                    }
                }
            }
        }

        /// <summary>
        /// 查询字段
        /// </summary>
        /// <returns></returns>
        private string getdataField()
        {
            // Maps the ck_Data value, compared case-insensitively, to the SQL column expression
            // passed to the query; no match or no selection gives " Fee ".
            string field = "";
            field =" Fee ";
            if (this.ck_Data.SelectedValue.ToLower() == "count")
            {
                field=" 1 ";
            }
            else if (this.ck_Data.SelectedValue.ToLower() == "invoicenum")
            {
                field ="InvoiceNum";
            }
            else if (this.ck_Data.SelectedValue.ToLower() == "refundnum")
            {
                field=" RefundNum ";
            }
            else if (this.ck_Data.SelectedValue.ToLower() == "refundfee")
            {
                field=" RefundFee ";
            }
            else if (this.ck_Data.SelectedValue.ToLower() == "noinvoicenum")
            {
                field=" NoInvoiceNum ";
            }
            else if (this.ck_Data.SelectedValue.ToLower() == "noinvoicecost")
            {
                field=" NoInvoiceCost ";
            }
            else if (this.ck_Data.SelectedValue.ToLower() == "noinvoicefee")
            {
                field=" NoInvoiceFee ";
            }
            else if (this.ck_Data.SelectedValue.ToLower() == "cost")
            {
                field=" obill_checkout_payment.Cost ";
            }
            else if (this.ck_Data.SelectedValue.ToLower() == "fee")
            {
                field=" obill_checkout_payment.Fee ";
            }
            else if (this.ck_Data.SelectedValue.ToLower() == "prninvoicenum")
            {
                // SQL Server isnull makes missing printed-invoice values count as 0.
                field = " isnull(PrnInvoiceNum,0) ";
            }
            else if (this.ck_Data.SelectedValue.ToLower() == "prninvoicefee")
            {
                field =" isnull(PrnInvoiceFee,0) ";
            }
            return field;
        }

        /// <summary>
        /// Absent fields become empty strings; the hidden fields carry these values across
        /// postbacks to lb_Chart_Click.
        /// </summary>
        private void BindGroup()
        {
            string x_Name = Request.Form["h_itemName"] ?? "";
            string y_Name = Request.Form["h_groupName"] ?? "";
            this.h_groupName.Value = y_Name;
            this.h_ItemName.Value = x_Name;
            string x_Value = Request.Form["Txt_Form_SItem"] ?? "";
            string y_Value = Request.Form["Txt_Form_Group"] ?? "";
            this.h_ItemValue.Value = x_Value;
            this.h_groupVlaue.Value = y_Value;
        }

        /// <summary>
        /// 生成图表功能
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void lb_Chart_Click(object sender, EventArgs e)
        {
            // The data name is the selected statistic's text only while ck_Data is visible. The
            // title is HTML-decoded to undo the encoding from Page_Load before it goes into the
            // query string for chart_getchartImage.aspx.
            string dataName = "门诊结帐";
            if (ck_Data.Visible == true)
            {
                dataName = this.ck_Data.SelectedItem.Text.ToString();
            }
            //生成图表
            Server.Transfer("./chart_getchartImage.aspx?titleName=" + HttpUtility.HtmlDecode(this.Lb_Title.Text) + "&DataName=" + dataName + "&groupName=" + this.h_groupName.Value.ToString() + "&groupValue=" + this.h_groupVlaue.Value.ToString() + "&itemName=" + h_ItemName.Value.ToString() + "&itemValue=" + this.h_ItemValue.Value.ToString() + "");
        }
        /// <summary>
        /// Rebinds with the new statistic column, using the criteria kept in the text boxes.
        /// </summary>
        protected void ck_Data_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.BindData();
        }
    }
}
