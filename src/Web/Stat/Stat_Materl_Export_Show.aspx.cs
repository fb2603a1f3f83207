/*
 * Renders a material outbound statistics report from values posted by a preceding form. Page_Load
 * checks the session, reads a flag that chooses which of two BLL queries to run, and calls
 * BindData on the first request only. BindData shows the title and the posted condition pairs
 * through InitTxtCon, binds the query result to the grid and keeps the generated SQL text in a
 * hidden field. It then merges repeated first-column cells with GroupRows and labels the subtotal
 * and grand total rows. Postbacks only re-apply the session check and the grid style.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using BLL.Stat;
using HisControl;
using Microsoft.Office.Interop.Owc11;

namespace Web.Stat
{
    public partial class Stat_Materl_Export_Show : System.Web.UI.Page
    {
        /// <summary>
        /// Selects the query in BindData. It is set from the posted h_flag222 field only on the
        /// first request, so it stays "" on postbacks.
        /// </summary>
        private string Flag111 = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            HisLogin.ChkSession("");
            sgv1.Attributes.Add("style", "white-space:wrap;word-break:keep-all;word-wrap:normal");
            if (!IsPostBack)
            {
                TitleTool1.Add("物资出库统计结果", "");
                // Must be set before BindData runs, because BindData reads this field to pick
                // between the two queries.
                Flag111 = Request.Form["h_flag222"].ToString();
                BindData();
            }
        }
        /// <summary>
        /// 绑定页面数据
        /// </summary>
        private void BindData()
        {
            // All six posted fields must be present; if any is missing, the grid and the condition
            // table stay empty.
            if (Request.Form["tb_Form_Stitle"] != null && Request.Form["tb_Form_HospitalID"] != null && Request.Form["tb_Form_Con"] != null && Request.Form["tb_Form_SItem"] != null && Request.Form["tb_Form_Group"] != null && Request.Form["tb_Form_StrCondition"] != null)
            {
                if (Request.Form["tb_Form_Stitle"].ToString() == "")
                {
                    Lb_Title.Text = "物资出库统计";
                }
                else
                {
                    Lb_Title.Text = HttpUtility.HtmlEncode(Request.Form["tb_Form_Stitle"].ToString());
                }
                // The hospital comes from the session, and the posted tb_Form_HospitalID is only
                // checked for presence.
                string strHospitalID = HisControl.HisLogin.SessionHospitalID();
                string strSelect = Request.Form["tb_Form_Con"].ToString();
                string strSItem = Request.Form["tb_Form_SItem"].ToString();
                string strGroup = Request.Form["tb_Form_Group"].ToString();
                string strCondition = Request.Form["tb_Form_StrCondition"].ToString();
                InitTxtCon(strCondition);
                string strSql = "";
                if (Flag111=="INSTRM2")
                {
                    // The BLL call fills strSql through ref, and the value is then kept in
                    // hid_Sql.
                    sgv1.DataSource = BLL.Stat.Stat_Materl.Get_Drug_Export_Master2(strHospitalID, strSelect, strSItem, strGroup, ref strSql);
                }
                else
                {
                    sgv1.DataSource = BLL.Stat.Stat_Materl.Get_Drug_Export_Master(strHospitalID, strSelect, strSItem, strGroup, ref strSql);
                }
                hid_Sql.Value = strSql;
                sgv1.DataBind();
                // Merging only hides duplicate cells and leaves their Text, so the next loop can
                // still compare column 0 of adjacent rows.
                GroupRows(sgv1, 0);

                #region 处理小计和合计
                if (sgv1.Rows.Count > 0)
                {
                    for (int i = 0; i < sgv1.Rows.Count - 1; i++)
                    {
                        // A blank second column renders as "&nbsp;". A blank row followed by a
                        // different column-0 value is the last row of its group and is labelled as
                        // its subtotal. The last row is left out here because it has no following
                        // row.
                        if (sgv1.Rows[i].Cells[1].Text.Trim() == "&nbsp;" && sgv1.Rows[i].Cells[0].Text != sgv1.Rows[i + 1].Cells[0].Text)
                        {
                            sgv1.Rows[i].Cells[1].Text = "<font style='font-weight:bold'>小计</font>";
                        }
                    }
                    // The final row is the grand total. The label goes in column 1 when that cell
                    // is blank; otherwise it overwrites column 0.
                    if (sgv1.Rows[sgv1.Rows.Count - 1].Cells[1].Text.Trim() == "&nbsp;")
                    {
                        sgv1.Rows[sgv1.Rows.Count - 1].Cells[1].Text = "<font style='font-weight:bold'>合计</font>";
                    }
                    else
                    {
                        sgv1.Rows[sgv1.Rows.Count - 1].Cells[0].Text = "<font style='font-weight:bold'>合计</font>";
                    }
                }
                #endregion
            }
        }
        /// <summary>
        /// 初始化显示条件
        /// </summary>
        public void InitTxtCon(string txt_Con)
        {
            TableRow tr = null;
            TableCell tc = null;
            // A string without a comma shows nothing.
            if (txt_Con.Contains(','))
            {
                string[] ss = txt_Con.Split(',');
                for (int i = 0; i < ss.Length; i++)
                {
                    // Items alternate label and value, and every six items (three pairs) start a
                    // new row.
                    if (i % 6 == 0)
                    {
                        tr = new TableRow();
                    }
                    // The last item is always rendered as a value cell, whatever the parity of its
                    // position.
                    if (i != ss.Length - 1)
                    {
                        if (i % 2 == 0)
                        {
                            tc = new TableCell();
                            tc.Width = Unit.Percentage(13);
                            tc.Text = HttpUtility.HtmlEncode(ss[i]) + "：";
                            tc.HorizontalAlign = HorizontalAlign.Right;
                            tc.Font.Bold = true;
                            tr.Cells.Add(tc);
                            Table_TxtCon.Rows.Add(tr);
                        }
                        else
                        {
                            tc = new TableCell();
                            tc.Width = Unit.Percentage(20);
                            tc.Text = HttpUtility.HtmlEncode(ss[i]);
                            tc.HorizontalAlign = HorizontalAlign.Left;
                            tr.Cells.Add(tc);
                            Table_TxtCon.Rows.Add(tr);
                        }
                    }
                    else
                    {
                        tc = new TableCell();
                        tc.Width = Unit.Percentage(20);
                        tc.Text = HttpUtility.HtmlEncode(ss[i]);
                        tc.HorizontalAlign = HorizontalAlign.Left;
                        tr.Cells.Add(tc);
                        // Pads the final row to six columns. For "A,1,B,2" (4 items) the row gets
                        // label A, value 1, label B, value 2 and an empty cell spanning 2.
                        if (ss.Length % 6 != 0)
                        {
                            tc = new TableCell();
                            tc.ColumnSpan = 6 - ss.Length % 6;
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
        /// 分组合并GridView列表中的单元格
        /// </summary>
        /// <param name="GridView1">GridView列表</param>
        /// <param name="cellNum">
        /// 第几列进行单元格的合并参数,如果从0至所有列，则是对所有列进行合并处理
        /// </param>
        public static void GroupRows(GridView GridView1, int cellNum)
        {
            int i = 0;
            int rowSpanNum = 1;
            // Each pass takes row i as the anchor of a run. The inner loop moves i past equal
            // cells, so on a mismatch i already points at the next anchor.
            while (i < GridView1.Rows.Count - 1)
            {
                GridViewRow galvR = GridView1.Rows[i];
                ++i;
                for (; i < GridView1.Rows.Count; ++i)
                {
                    GridViewRow galvR2 = GridView1.Rows[i];

                    // Only the rendered Text is compared. For column values A,A,B, row 1 is hidden
                    // and rowSpanNum reaches 2. Row 2 differs, so row 0 gets RowSpan 2 and the
                    // outer loop stops with i at 2, leaving the final row alone.
                    if (galvR.Cells[cellNum].Text == galvR2.Cells[cellNum].Text)
                    {
                        galvR2.Cells[cellNum].Visible = false;
                        ++rowSpanNum;
                    }
                    else
                    {
                        galvR.Cells[cellNum].RowSpan = rowSpanNum;
                        rowSpanNum = 1;
                        break;
                    }
                    // When the run reaches the last row there is no mismatch, so the anchor's span
                    // is set here; the following ++i ends both loops.
                    if (i == GridView1.Rows.Count - 1)
                    {
                        galvR.Cells[cellNum].RowSpan = rowSpanNum;
                    }
                }
            }

        }
    }
}
