/*
 * Shows the inpatient checkout statistics page. On first load, BindGroup and Page_Load copy the
 * posted settings into hidden fields and text boxes. BindData then fills the condition table and
 * fetches the result table from BLL.Stat.Stat_OBill. It binds that table to sgv1, merges repeated
 * first-column cells and labels the subtotal and total rows. The text boxes and hidden fields are
 * the state kept across postbacks: the ck_Data change handler reruns BindData from the text boxes,
 * and lb_Chart_Click builds its chart request from the hidden fields.
 */
using DAL;
using HisControl;
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

namespace Web.Stat
{
    public partial class Stat_IBill_CheckOut_Show : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The session check runs on every request, postbacks included, before anything reads
            // the session hospital ID.
            HisLogin.ChkSession("");

            // The page title is added on every load, not only the first.
            TitleTool1.Add("住院收费结账统计结果", "");
            sgv1.Attributes.Add("style", "white-space:wrap;word-break:keep-all;word-wrap:normal");
            if (!IsPostBack)
            {
                BindGroup();

                // All six fields must be posted or nothing is bound. Txt_Form_HospitalID must be
                // present, but its value is never read; the hospital ID comes from the session.
                if (Request.Form["Txt_Form_Stitle"] != null && Request.Form["Txt_Form_HospitalID"] != null
                            && Request.Form["Txt_Form_Con"] != null && Request.Form["Txt_Form_SItem"] != null
                            && Request.Form["Txt_Form_Group"] != null && Request.Form["Txt_Form_TxtCon"] != null)
                {
                    //初始化统计类型名称

                    String tmp_Stitle = Request.Form["Txt_Form_Stitle"].ToString().Trim();
                    if (tmp_Stitle != "")
                    {
                        // The label renders as HTML, so the posted title is encoded here;
                        // lb_Chart_Click decodes it again.
                        Lb_Title.Text = HttpUtility.HtmlEncode(tmp_Stitle);
                    }
                    else
                    {
                        // A blank or whitespace-only title falls back to this default because the
                        // value was trimmed above.
                        Lb_Title.Text = "住院收费结账统计";
                    }

                    tb_Form_HospitalID.Text = HisControl.HisLogin.SessionHospitalID();
                    // BindData reads only these text boxes, so the values they carry back on a
                    // postback are what a later ck_Data change rebinds from.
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

            string strHospitalID = HisControl.HisLogin.SessionHospitalID();
            string strCon = tb_Form_Con.Text;
            string strSItem = tb_Form_SItem.Text;
            string strGroup = tb_Form_Group.Text;
            string strCondition = tb_Form_StrCondition.Text;
            string dataField = "";

            // A group value of "no", in any letter case, hides the data-field selector.
            if (strGroup.ToLower() == "no")
            {
                ck_Data.Visible = false;
            }

            string strSqlText = "";
            // The data field must come from the current ck_Data selection before the query is
            // built, so a changed selection produces a different result column.
            dataField = getdataField();

            //初始化统计条件
            InitTxtCon(strCondition);

            // whoe is not passed by ref, so it still holds "row" at the check below, and this path
            // hides ck_Data.
            string whoe = "row";

            //获取统计结果
            DataTable dt = BLL.Stat.Stat_OBill.Get_IBill_CheckOut_Master(strHospitalID, strCon, strSItem, strGroup, dataField, whoe, ref strSqlText);

            if (whoe != "col")
            {
                ck_Data.Visible = false;
            }
            else
            {
                ck_Data.Visible = true;
            }
            // The hidden field keeps the SQL text that the BLL call returned through its ref
            // argument.
            hid_Sql.Value = strSqlText;

            //放入缓存，供保存成Excel时使用
            Session["dt"] = dt;

            sgv1.DataSource = dt;
            sgv1.DataBind();
            // Merging hides duplicate cells but leaves their Text, so the column-0 comparisons in
            // the loop below still see every row's group value.
            GroupRows(sgv1, 0);
            //'模糊统计费用，加入小记和合计
            //'合计小计

            if (sgv1.Rows.Count > 0)
            {
                // The loop stops one row early because each row is compared with the next; the
                // last row is handled after the loop.
                for (int i = 0; i < sgv1.Rows.Count - 1; i++)
                {
                    // GridView renders an empty cell as "&nbsp;". A blank second column on the
                    // last row of a group marks that group's subtotal row. Example: rows (A, x),
                    // (A, &nbsp;), (B, y): the second row is blank and A differs from B, so it
                    // gets 小计.
                    if (sgv1.Rows[i].Cells[1].Text.Trim() == "&nbsp;" && sgv1.Rows[i].Cells[0].Text != sgv1.Rows[i + 1].Cells[0].Text)
                    {
                        sgv1.Rows[i].Cells[1].Text = "<font style='font-weight:bold'>小计</font>";

                    }
                }
                // The last row is always labelled as the grand total: in column 1 when it is
                // blank, otherwise by overwriting column 0.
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
        /// 显示拆分统计条件
        /// </summary>
        /// <param name="txt_Con"></param>
        public void InitTxtCon(string txt_Con)
        {
            TableRow tr = null;
            TableCell td = null;

            // Without a comma nothing is shown, even for a single non-empty value; an empty string
            // also shows nothing.
            if (txt_Con.Contains(','))
            {
                string[] arr_con = txt_Con.Split(',');

                for (int i = 0; i < arr_con.Length; i++)
                {
                    // Every six pieces start a new row, which is three label/value pairs; widths
                    // of 13% + 20%, three times over, make 99%.
                    if (i % 6 == 0)
                    {
                        tr = new TableRow();
                    }

                    // Pieces other than the last alternate: even indexes become bold right-aligned
                    // labels, odd indexes become values.
                    if (i != arr_con.Length - 1)
                    {
                        if (i % 2 == 0)
                        {
                            td = new TableCell();
                            td.Width = Unit.Percentage(13);
                            // Each piece is encoded on its own because Text renders as HTML; the
                            // full-width colon is appended after encoding.
                            td.Text = HttpUtility.HtmlEncode(arr_con[i]) + "：";
                            td.HorizontalAlign = HorizontalAlign.Right;
                            td.Font.Bold = true;
                            tr.Cells.Add(td);
                            Table_TxtCon.Rows.Add(tr);

                        }
                        else
                        {
                            td = new TableCell();
                            td.Width = Unit.Percentage(20);
                            td.Text = HttpUtility.HtmlEncode(arr_con[i]);
                            td.HorizontalAlign = HorizontalAlign.Left;
                            tr.Cells.Add(td);
                            Table_TxtCon.Rows.Add(tr);
                        }
                    }
                    else
                    {
                        // The last piece always becomes a value cell, even at an even index, so it
                        // then gets no colon or bold.
                        td = new TableCell();
                        td.Width = Unit.Percentage(20);
                        td.Text = HttpUtility.HtmlEncode(arr_con[i]);
                        td.HorizontalAlign = HorizontalAlign.Left;
                        tr.Cells.Add(td);
                        // Filler is added only when there are more than six pieces and the count
                        // is not a multiple of six. Example: 8 pieces gives 8 % 6 = 2, so a span
                        // of 4 fills the second row to six columns. With six or fewer pieces, no
                        // filler is added.
                        if (arr_con.Length % 6 != 0 && arr_con.Length > 6)
                        {
                            td = new TableCell();
                            td.ColumnSpan = 6 - arr_con.Length % 6;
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
        /// Merges runs of equal Text in column cellNum: the run's first cell gets RowSpan equal to
        /// the run length and the later cells are hidden. Example A, A, B: row 0 gets span 2, row
        /// 1's cell is hidden and row 2 is untouched. With fewer than two rows nothing happens.
        /// </summary>
        public static void GroupRows(GridView GridView1, int cellNum)
        {

            int i = 0; int cellSpan = 1;//从第1行开始

            while (i < GridView1.Rows.Count - 1)
            {

                GridViewRow gr = GridView1.Rows[i];
                i++;//下一行

                // The inner loop continues from i, and break leaves i on the differing row, so the
                // outer loop starts the next run there.
                for (; i < GridView1.Rows.Count; i++)
                {

                    GridViewRow next = GridView1.Rows[i];
                    if (gr.Cells[cellNum].Text == next.Cells[cellNum].Text)
                    {

                        next.Cells[cellNum].Visible = false;
                        cellSpan++;

                    }
                    else
                    {
                        gr.Cells[cellNum].RowSpan = cellSpan;
                        cellSpan = 1;
                        break;
                    }
                    // A run that reaches the last row never hits the else branch, so its span is
                    // set here.
                    if (i == GridView1.Rows.Count - 1)
                    {
                        gr.Cells[cellNum].RowSpan = cellSpan;
                    }
                }
            }
        }

        /// <summary>
        /// Maps the ck_Data value, case-insensitively, to the SQL expression passed to the BLL
        /// query. Any unrecognised value keeps " Fee ". "count" gives the constant 1 instead of a
        /// column, and the isnull forms turn NULL into 0.
        /// </summary>
        private string getdataField()
        {
            string dataField = "";
            dataField = " Fee ";
            if (ck_Data.SelectedValue.ToLower() == "count")
                dataField = " 1 ";
            else if (ck_Data.SelectedValue.ToLower() == "invoicenum")
                dataField = "InvoiceNum";
            else if (ck_Data.SelectedValue.ToLower() == "refundnum")
                dataField = " RefundNum ";
            else if (ck_Data.SelectedValue.ToLower() == "refundfee")
                dataField = " RefundFee ";
            else if (ck_Data.SelectedValue.ToLower() == "noinvoicenum")
                dataField = " NoInvoiceNum ";
            else if (ck_Data.SelectedValue.ToLower() == "noinvoicecost")
                dataField = " NoInvoiceCost ";
            else if (ck_Data.SelectedValue.ToLower() == "noinvoicefee")
                dataField = " NoInvoiceFee ";
            else if (ck_Data.SelectedValue.ToLower() == "cost")
                dataField = " Pat_Checkout_Payment.Cost ";
            else if (ck_Data.SelectedValue.ToLower() == "fee")
                dataField = " Pat_Checkout_Payment.Fee ";
            else if (ck_Data.SelectedValue.ToLower() == "prninvoicenum")
                dataField = " isnull(PrnInvoiceNum,0) ";
            else if (ck_Data.SelectedValue.ToLower() == "prninvoicefee")
                dataField = " isnull(PrnInvoiceFee,0) ";
            return dataField;
        }

        /// <summary>
        /// Copies the item and group names and values from the posted form into hidden fields,
        /// using "" for missing ones. Hidden fields post back their values, so lb_Chart_Click still
        /// finds them after later postbacks.
        /// </summary>
        private void BindGroup()
        {
            string strItemName = Request.Form["h_itemName"] ?? "";
            string strGroupName = Request.Form["h_groupName"] ?? "";
            h_groupName.Value = strGroupName;
            h_ItemName.Value = strItemName;

            string strItemValue = Request.Form["Txt_Form_SItem"] ?? "";
            string strGroupVlaue = Request.Form["Txt_Form_Group"] ?? "";
            h_ItemValue.Value = strItemValue;
            h_groupVlaue.Value = strGroupVlaue;
        }

        protected void lb_Chart_Click(object sender, EventArgs e)
        {
           
            String strChartName = "住院结帐";
            // The chart is named after the selected data field only while the selector is shown;
            // otherwise the default name is used.
            if (ck_Data.Visible == true)
            {
                strChartName = ck_Data.SelectedItem.Text.ToString();
            }
            // HtmlDecode reverses the encoding applied when the title was set; the other values
            // are concatenated into the query string as they are.
            Server.Transfer("./chart_getchartImage.aspx?titleName=" + HttpUtility.HtmlDecode(Lb_Title.Text) + "&DataName=" + strChartName + "&groupName=" + h_groupName.Value.ToString() + "&groupValue=" + h_groupVlaue.Value.ToString()
                                    + "&itemName=" + h_ItemName.Value.ToString() + "&itemValue=" + h_ItemValue.Value.ToString());
        }
        protected void ck_Data_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Rebinds using the text-box settings and the newly selected data field.
            BindData();
        }

    }
}
