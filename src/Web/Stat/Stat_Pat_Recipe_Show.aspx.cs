/*
 * Shows inpatient prescription statistics. On the first request, BindData checks for the posted
 * Txt_Form_* settings, shows the split condition text in Table_TxtCon and fetches the result from
 * BLL.Stat.Stat_OBill. It binds that result to sgv1, then GroupRows merges repeated first-column
 * cells and the subtotal and total rows are labelled. Settings come straight from Request.Form, so
 * postbacks bind nothing.
 */
using DAL;
using HisControl;
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

namespace Web.Stat
{
    public partial class Stat_Pat_Recipe_Show : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The session is checked on every request before the hospital ID is read from it.
            HisLogin.ChkSession("");

            // The title is added on every load, postbacks included.
            TitleTool1.Add("住院处方统计结果", "");
            sgv1.Attributes.Add("style", "white-space:wrap;word-break:keep-all;word-wrap:normal");

            if (!IsPostBack)
            {
                BindData();
            }

        }

        public void BindData()
        {
            // All six fields are required; Txt_Form_HospitalID is only checked for presence, and
            // the hospital ID comes from the session.
            if (Request.Form["Txt_Form_Stitle"] != null && Request.Form["Txt_Form_HospitalID"] != null
                && Request.Form["Txt_Form_Con"] != null && Request.Form["Txt_Form_SItem"] != null
                && Request.Form["Txt_Form_Group"] != null && Request.Form["Txt_Form_TxtCon"] != null)
            {
                //初始化统计条件
                InitTxtCon(Request.Form["Txt_Form_TxtCon"].ToString());

                //初始化统计类型名称

                String tmp_Stitle = Request.Form["Txt_Form_Stitle"].ToString().Trim();
                if (tmp_Stitle != "")
                {
                    // The trimmed title is encoded for the HTML label; a blank one falls back to
                    // the default below.
                    Lb_Title.Text = HttpUtility.HtmlEncode(tmp_Stitle);
                }
                else
                {
                    Lb_Title.Text = "住院处方统计";
                }

                string strHospitalID = HisControl.HisLogin.SessionHospitalID();
                string strCon = Request.Form["Txt_Form_Con"].ToString();
                string strSItem = Request.Form["Txt_Form_SItem"].ToString();
                string strGroup = Request.Form["Txt_Form_Group"].ToString();
                string strSqlText = "";

                sgv1.DataSource = BLL.Stat.Stat_OBill.Get_Pat_Recipe(strHospitalID, strCon, strSItem, strGroup, ref strSqlText);

                // The hidden field keeps the SQL text returned through the ref argument.
                hid_Sql.Value = strSqlText;
                sgv1.DataBind();

                // Merging comes first; it hides cells without clearing Text, so the comparisons
                // below still see each row's group value.
                GroupRows(sgv1, 0);

                //'模糊统计费用，加入小记和合计
                //'合计小计

                if (sgv1.Rows.Count > 0)
                {
                    // The loop stops before the last row because it compares row i with row i + 1.
                    for (int i = 0; i < sgv1.Rows.Count - 1; i++)
                    {
                        // A blank ("&nbsp;") column 1 on the last row of a column-0 group marks
                        // its subtotal. Example: (A, x), (A, &nbsp;), (B, y) labels the second row
                        // 小计.
                        if (sgv1.Rows[i].Cells[1].Text.Trim() == "&nbsp;" && sgv1.Rows[i].Cells[0].Text != sgv1.Rows[i + 1].Cells[0].Text)
                        {
                            sgv1.Rows[i].Cells[1].Text = "<font style='font-weight:bold'>小计</font>";

                        }
                    }
                    // The final row is always the grand total: labelled in column 1 if blank,
                    // otherwise by overwriting column 0.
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
        /// Merges consecutive equal Text in column cellNum: the first cell of a run gets RowSpan
        /// equal to the run length and the repeats are hidden. Example A, B, B: row 1 gets span 2
        /// and row 2 is hidden. Fewer than two rows leaves the grid unchanged.
        /// </summary>
        public static void GroupRows(GridView GridView1, int cellNum)
        {

            int i = 0; int cellSpan = 1;//从第1行开始

            while (i < GridView1.Rows.Count - 1)
            {

                GridViewRow gr = GridView1.Rows[i];
                i++;//下一行

                // i continues from the outer loop; after break it rests on the row that starts the
                // next run.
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
                    // A run that ends at the last row gets its span here, since no differing row
                    // follows.
                    if (i == GridView1.Rows.Count - 1)
                    {
                        gr.Cells[cellNum].RowSpan = cellSpan;
                    }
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

            // Without a comma, including for an empty string, no condition rows are built.
            if (txt_Con.Contains(','))
            {
                string[] arr_con = txt_Con.Split(',');

                for (int i = 0; i < arr_con.Length; i++)
                {
                    // A new row starts every six pieces, giving three label/value pairs per row at
                    // 13% + 20% each.
                    if (i % 6 == 0)
                    {
                        tr = new TableRow();
                    }

                    // Apart from the last piece, even indexes become bold right-aligned labels and
                    // odd indexes become values.
                    if (i != arr_con.Length - 1)
                    {
                        if (i % 2 == 0)
                        {
                            td = new TableCell();
                            td.Width = Unit.Percentage(13);
                            // Each piece is encoded separately because Text renders as HTML; the
                            // full-width colon follows the encoded label.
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
                        // The last piece always becomes a value cell, even at an even index.
                        td = new TableCell();
                        td.Width = Unit.Percentage(20);
                        td.Text = HttpUtility.HtmlEncode(arr_con[i]);
                        td.HorizontalAlign = HorizontalAlign.Left;
                        tr.Cells.Add(td);
                        // Filler is added only when there are more than six pieces and the count
                        // is not a multiple of six. Example: 7 pieces gives 7 % 6 = 1, so a span
                        // of 5 fills the second row.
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

    }
}
