/*
 * Shows an outpatient billing checkout report built from criteria posted to it. On the first
 * request BindGroup copies the posted item and group names and values into hidden fields. If all
 * six expected form fields are present, the title and criteria are stored in text boxes and
 * BindData runs. BindData reads those text boxes, gets the table from the business layer, stores
 * it in the session, binds the grid, merges repeated first-column cells and labels subtotal and
 * total rows, while InitTxtCon draws the condition summary. Changing the data selection runs
 * BindData again, and the chart button forwards the hidden values to a chart page.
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
using BLL.Stat;
using YYControls;

namespace Web.Stat
{
    public partial class Stat_OBill_CheckOut_Show : System.Web.UI.Page
    {
        #region 页面加载
        protected void Page_Load(object sender, EventArgs e)
        {
            HisControl.HisLogin.ChkSession("");

            //问题：页面表格td自动换行
            TitleTool1.Add("门诊收费结账统计", "");
            sgv1.Attributes.Add("style", "white-space:wrap;word-break:keep-all;word-wrap:normal");
            if (!IsPostBack)
            {
            
                BindGroup();
                // All six fields must be posted. If any one is missing, BindData is not called and
                // no report data is shown.
                if (Request.Form["Txt_Form_Stitle"] != null && Request.Form["Txt_Form_HospitalID"] != null && Request.Form["Txt_Form_Con"] != null
                && Request.Form["Txt_Form_SItem"] != null && Request.Form["Txt_Form_Group"] != null && Request.Form["Txt_Form_TxtCon"] != null)
                {
                    string tilte = Request.Form["Txt_Form_Stitle"].ToString().Trim();
                    if (tilte != "")
                    {
                        // The posted title is HTML-encoded for display; lb_Chart_Click decodes it
                        // again when it builds the chart page address.
                        Lb_Title.Text = HttpUtility.HtmlEncode(tilte);
                    }
                    else
                    {
                        Lb_Title.Text = "门诊收费结账统计";
                    }
                    tb_Form_HospitalID.Text = HisControl.HisLogin.SessionHospitalID();
                    // The criteria are kept in text boxes because BindData reads them from there.
                    // Their values come back with each postback, so ck_Data_SelectedIndexChanged
                    // can rebind with the same criteria.
                    tb_Form_Con.Text = Request.Form["Txt_Form_Con"].ToString();
                    tb_Form_SItem.Text = Request.Form["Txt_Form_SItem"].ToString();
                    tb_Form_Group.Text = Request.Form["Txt_Form_Group"].ToString();
                    tb_Form_StrCondition.Text = Request.Form["Txt_Form_TxtCon"].ToString();
                    BindData();
                }
            }
        }

        public void BindData()
        {
            string hospitalID = HisControl.HisLogin.SessionHospitalID();
            string con = tb_Form_Con.Text;
            string sItem = tb_Form_SItem.Text;
            string sGroup = tb_Form_Group.Text;
            string strCondition = tb_Form_StrCondition.Text;
            string dataField = "";

            if (sGroup.ToLower() == "no")
            {
                ck_Data.Visible = false;
            }
            string sql = "";
            // The measured field follows ck_Data's current selection; getdataField holds the
            // mapping.
            dataField = getdataField();

            InitTxtCon(strCondition);
            // reportType is fixed to "row" and is passed by value, so the branch below always
            // hides ck_Data, whatever the earlier "no" check set.
            string reportType = "row";
            // sql is passed by ref so the business layer can return the query text it built, which
            // is then kept in hid_Sql.
            DataTable dt = BLL.Stat.Stat_OBill.Get_OBill_CheckOut_Master(hospitalID, con, sItem, sGroup, 1, dataField, reportType, ref sql);
            if (reportType != "col")
            {
                ck_Data.Visible = false;
            }
            else
            {
                ck_Data.Visible = true;
            }
            hid_Sql.Value = sql;

            // The table is stored in the session under "dt" and replaces any table stored there
            // before.
            Session["dt"] = dt;

            this.sgv1.DataSource = dt;
            this.sgv1.DataBind();
            // GroupRows only hides the merged cells and leaves their text in place, so the
            // subtotal check below still sees every row's first-column value.
            GroupRows(sgv1, 0);
            if (sgv1.Rows.Count > 0)
            {
                // The subtotal and total labelling follows the same rule as the workload report: a
                // row with an empty second cell that ends a run of equal first cells becomes a
                // subtotal, and the last row becomes the total.
                for (int i = 0; i < sgv1.Rows.Count - 1; i++)
                {
                    if (sgv1.Rows[i].Cells[1].Text.Trim() == "&nbsp;" && sgv1.Rows[i].Cells[0].Text != sgv1.Rows[i + 1].Cells[0].Text)
                    {
                        sgv1.Rows[i].Cells[1].Text = "<font style='font-weight:bold'>小计</font>";
                    }
                }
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
        /// Splits the comma-separated condition text into alternating label and value cells, six
        /// cells per row. For "a,b,c,d,e,f,g,h", indexes 0 to 5 fill the first row, with a, c and e
        /// as bold right-aligned labels followed by a colon. The second row gets label g and value
        /// h, and because 8 % 6 = 2 and 8 &gt; 6, an empty cell spanning 4 columns pads that row to
        /// six. Text without a comma adds no rows.
        /// </summary>
        public void InitTxtCon(string txt_Con)
        {
            TableRow tr = null;
            TableCell td = null;
            if (txt_Con.Contains(','))
            {

                string[] strContent = txt_Con.Split(',');
                for (int i = 0; i < strContent.Length; i++)
                {
                    if (i % 6 == 0)
                    {
                        tr = new TableRow();
                    }

                    // The last item is always drawn as a value cell, even when it falls on an even
                    // index.
                    if (i != strContent.Length - 1)
                    {
                        if (i % 2 == 0)//奇数
                        {
                            td = new TableCell();
                            td.Width = Unit.Percentage(13);
                            td.Text = HttpUtility.HtmlEncode(strContent[i]) + "：";
                            td.HorizontalAlign = HorizontalAlign.Right;
                            td.Font.Bold = true;
                            tr.Cells.Add(td);
                            Table_TxtCon.Rows.Add(tr);
                        }
                        else
                        {
                            td = new TableCell();
                            td.Width = Unit.Percentage(20);
                            td.Text = HttpUtility.HtmlEncode(strContent[i]);
                            td.HorizontalAlign = HorizontalAlign.Left;
                            tr.Cells.Add(td);
                            Table_TxtCon.Rows.Add(tr);
                        }
                    }
                    else
                    {
                        td = new TableCell();
                        td.Width = Unit.Percentage(20);
                        td.Text = HttpUtility.HtmlEncode(strContent[i]);
                        td.HorizontalAlign = HorizontalAlign.Left;
                        tr.Cells.Add(td);
                        // Padding is added only when there is more than one row, so a single short
                        // row keeps fewer than six cells.
                        if (strContent.Length % 6 != 0 && strContent.Length > 6)
                        {
                            td = new TableCell();
                            td.ColumnSpan = 6 - strContent.Length % 6;
                            tr.Cells.Add(td);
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
        /// Merges runs of equal text in column cellNum. For the values A, A, B, row 1 matches row 0
        /// and its cell is hidden, giving a span of 2. Row 2 differs, so row 0 gets RowSpan 2 and
        /// the scan restarts at row 2, which is the last row and is left unchanged.
        /// </summary>
        public static void GroupRows(GridView GridView1, int cellNum)
        {
            int i = 0;
            int rowSpanSize = 1;
            GridViewRow currRow;
            GridViewRow prevRow;
            while (i < GridView1.Rows.Count - 1)
            {
                currRow = GridView1.Rows[i];
                i += 1;
                // The inner loop keeps the outer index, so each row is compared only once. When a
                // run reaches the last row, no differing row is left to set the span, so the check
                // below sets it.
                for (; i < GridView1.Rows.Count; i++)
                {
                    prevRow = GridView1.Rows[i];
                    if (currRow.Cells[cellNum].Text == prevRow.Cells[cellNum].Text)
                    {
                        prevRow.Cells[cellNum].Visible = false;
                        rowSpanSize += 1;
                    }
                    else
                    {
                        currRow.Cells[cellNum].RowSpan = rowSpanSize;
                        rowSpanSize = 1;
                        break;
                    }
                    if (i == GridView1.Rows.Count - 1)
                    {
                        currRow.Cells[cellNum].RowSpan = rowSpanSize;
                    }
                }
            }
        }
        #endregion

        #region 处理报表数据
        /// <summary>
        /// Maps ck_Data's value, compared case-insensitively, to the SQL expression passed on as
        /// dataField. Unmatched values give the unqualified " Fee ", while "fee" gives the
        /// table-qualified column. "count" gives the constant 1, and the printed-invoice columns
        /// turn nulls into 0.
        /// </summary>
        private string getdataField()
        {
            string Vfield = "";
            Vfield = " Fee ";
            if (ck_Data.SelectedValue.ToLower() == "count")
            {
                Vfield = " 1 ";
            }
            else if (ck_Data.SelectedValue.ToLower() == "invoicenum")
            {
                Vfield = "InvoiceNum";
            }
            else if (ck_Data.SelectedValue.ToLower() == "refundnum")
            {
                Vfield = " RefundNum ";
            }
            else if (ck_Data.SelectedValue.ToLower() == "refundfee")
            {
                Vfield = " RefundFee ";
            }
            else if (ck_Data.SelectedValue.ToLower() == "noinvoicenum")
            {
                Vfield = " NoInvoiceNum ";
            }
            else if (ck_Data.SelectedValue.ToLower() == "noinvoicecost")
            {
                Vfield = " NoInvoiceCost ";
            }
            else if (ck_Data.SelectedValue.ToLower() == "noinvoicefee")
            {
                Vfield = " NoInvoiceFee ";
            }
            else if (ck_Data.SelectedValue.ToLower() == "cost")
            {
                Vfield = " obill_checkout_payment.Cost ";
            }
            else if (ck_Data.SelectedValue.ToLower() == "fee")
            {
                Vfield = " obill_checkout_payment.Fee ";
            }
            else if (ck_Data.SelectedValue.ToLower() == "prninvoicenum")
            {
                Vfield = " isnull(PrnInvoiceNum,0) ";
            }
            else if (ck_Data.SelectedValue.ToLower() == "prninvoicefee")
            {
                Vfield = " isnull(PrnInvoiceFee,0) ";
            }
            return Vfield;
        }
        #endregion

        #region 组合选择项目、条件、统计方向
        /// <summary>
        /// Stores the posted names and values in hidden fields so they are still there on postbacks
        /// and can be read by lb_Chart_Click. A missing field becomes an empty string, and this
        /// runs on every first request even when BindData does not.
        /// </summary>
        private void BindGroup()
        {
            string itemName = Request.Form["h_itemName"] ?? "";
            string groupName = Request.Form["h_groupName"] ?? "";
            h_groupName.Value = groupName;
            h_ItemName.Value = itemName;

            string itemValue = Request.Form["Txt_Form_SItem"] ?? "";
            string groupVlaue = Request.Form["Txt_Form_Group"] ?? "";
            h_ItemValue.Value = itemValue;
            h_groupVlaue.Value = groupVlaue;
        }
        #endregion

        #region 图表统计
        protected void lb_Chart_Click(object sender, EventArgs e)
        {
            string dataName = "门诊结帐";
            // When ck_Data is hidden, which BindData always does, the fixed data name is sent.
            if (ck_Data.Visible)
            {
                dataName = ck_Data.SelectedItem.Text.ToString();
            }
            // Server.Transfer hands the current request to the chart page, passing the title, data
            // name and hidden group and item values in the query string.
            Server.Transfer("./chart_getchartImage.aspx?titleName=" + HttpUtility.HtmlDecode(Lb_Title.Text) + "&DataName=" + dataName + "&groupName=" + h_groupName.Value.ToString()
                + "&groupValue=" + h_groupVlaue.Value.ToString()
                + "&itemName=" + h_ItemName.Value.ToString() + "&itemValue=" + h_ItemValue.Value.ToString());
        }
        #endregion

        protected void ck_Data_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Rebinds with the new selection, using the criteria held in the tb_Form_ text boxes.
            BindData();
        }
    }
}
