/*
 * Renders the results page for an inpatient arrears statistics query from fields posted by a
 * preceding form. On first load BindData fills the grid from the business layer and stores the SQL
 * it reports in a hidden field. It then merges equal first-column cells with GroupRows and labels
 * subtotal and total rows. InitTxtCon echoes the posted query conditions back into a table.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using AjaxPro;

namespace Web.Stat
{
    public partial class Stat_Pat_Arrearage_Show : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            HisControl.HisLogin.ChkSession("");
            TitleTool1.Add("住院欠费统计结果", "");
            this.sgv1.Attributes.Add("style", "white-space:wrap;word-break:keep-all;word-wrap:normal");
            // The grid is bound only on the first request, so postbacks do not re-run the query.
            if (!IsPostBack)
            {
                            
                BindData();
            }
        }

        #region 绑定表格数据

        public void BindData()
        {
            // All six posted fields must be present; if any is missing, nothing is bound and the
            // page stays empty.
            if (Request.Form["Txt_Form_Stitle"] != null
            && Request.Form["Txt_Form_HospitalID"] != null
            && Request.Form["Txt_Form_Con"] != null
            && Request.Form["Txt_Form_SItem"] != null
            && Request.Form["Txt_Form_Group"] != null
            && Request.Form["Txt_Form_TxtCon"] != null)
            {
                InitTxtCon(Request.Form["Txt_Form_TxtCon"].ToString());
                string Title = Request.Form["Txt_Form_Stitle"].ToString().Trim();
                if (Title != "")
                {
                    this.Lb_Title.Text = HttpUtility.HtmlEncode(Title);
                }
                else
                {
                    this.Lb_Title.Text = "住院欠费统计";
                }

                // The hospital scope comes from the session, not from the posted
                // Txt_Form_HospitalID, which is only checked for presence.
                string strSTitle = HisControl.HisLogin.SessionHospitalID();
                string strCon = Request.Form["Txt_Form_Con"].ToString();
                string strSItem = Request.Form["Txt_Form_SItem"].ToString();
                string strGroup = Request.Form["Txt_Form_Group"].ToString();

                string GetSql = "";

                // GetSql receives the SQL text through the out parameter; it is kept in hid_Sql so
                // the same query is available on the client side.
                this.sgv1.DataSource = BLL.Stat.Stat_OBill.Get_Pat_Arrearage(strSTitle, strCon, strSItem, strGroup, out GetSql);

                hid_Sql.Value = GetSql;
                this.sgv1.DataBind();
                // Merging must run after DataBind, because it works on the rendered GridViewRow
                // cells.
                GroupRows(this.sgv1, 0);

                if (sgv1.Rows.Count > 0)
                {
                    for (int i = 0; i < sgv1.Rows.Count - 1; i++)
                    {
                        // GridView renders an empty cell as "&nbsp;". A blank second column where
                        // the first column changes on the next row marks a group's subtotal row.
                        // Hidden merged cells keep their Text, so this comparison still works
                        // after GroupRows.
                        if (sgv1.Rows[i].Cells[1].Text.Trim() == "&nbsp;" && sgv1.Rows[i].Cells[0].Text != sgv1.Rows[i + 1].Cells[0].Text)
                        {
                            sgv1.Rows[i].Cells[1].Text = "<font style='font-weight:bold'>小计</font>";
                        }
                    }
                    // The last row is the grand total; the label goes in the second column if that
                    // is blank, otherwise in the first.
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
        //列合并行
        public static void GroupRows(GridView GridView1, int cellNum)
        {
            //当前比较行的索引
            int describeFirstNum = 0;
            //统计数量
            int tisNum = 1;

            //循环行信息。
            while (describeFirstNum < GridView1.Rows.Count - 1)
            {
                //循环行内信息
                GridViewRow gvr = GridView1.Rows[describeFirstNum];
                // The inner loop advances the same index, so after a break the first non-matching
                // row becomes the next anchor. For texts A,A,B: row 1 is hidden, row 0 gets
                // RowSpan 2, and the scan stops at row 2.
                describeFirstNum = describeFirstNum + 1;
                for (; describeFirstNum < GridView1.Rows.Count; describeFirstNum++)
                {
                    GridViewRow gvrC = GridView1.Rows[describeFirstNum];

                    // Only adjacent equal texts merge, so the data must already be sorted by this
                    // column.
                    if (gvr.Cells[cellNum].Text == gvrC.Cells[cellNum].Text)
                    {

                        gvrC.Cells[cellNum].Visible = false;

                        tisNum = tisNum + 1;

                    }
                    else
                    {
                        gvr.Cells[cellNum].RowSpan = tisNum;
                        //归为1
                        tisNum = 1;
                        break;
                    }
                    // This handles a run that reaches the last row, where no mismatch would set
                    // the span. With zero or one row the outer loop never runs.
                    if (describeFirstNum == (GridView1.Rows.Count - 1))
                    {
                        gvr.Cells[cellNum].RowSpan = tisNum;
                    }
                }
            }
        }

        #endregion

        #region 动态生成查询条件

        public void InitTxtCon(string txt_Con)
        {
            TableRow tr = null;
            TableCell tc = null;

            // Input without a comma produces no table at all.
            if (txt_Con.Contains(','))
            {
                string[] content = txt_Con.Split(',');
                for (int coun = 0; coun < content.Length; coun++)
                {
                    // Each table row holds six cells, that is three label/value pairs.
                    if ((coun) % 6 == 0)
                    {
                        tr = new TableRow();
                    }

                    if (coun != content.Length - 1)
                    {
                        // Even positions are labels (13% wide, bold, right-aligned, followed by a
                        // colon); odd positions are values (20% wide).
                        if (coun % 2 == 0)
                        {
                            tc = new TableCell();
                            tc.Width = Unit.Percentage(13);
                            tc.Text = HttpUtility.HtmlEncode(content[coun]) + "：";
                            tc.HorizontalAlign = HorizontalAlign.Right;
                            tc.Font.Bold = true;
                            tr.Cells.Add(tc);
                            Table_TxtCon.Rows.Add(tr);
                        }
                        else
                        {
                            tc = new TableCell();
                            tc.Width = Unit.Percentage(20);
                            tc.Text = HttpUtility.HtmlEncode(content[coun]);
                            tc.HorizontalAlign = HorizontalAlign.Left;
                            tr.Cells.Add(tc);
                            Table_TxtCon.Rows.Add(tr);
                        }
                    }
                    else
                    {
                        // The last item is always rendered as a value cell, whatever its position.
                        tc = new TableCell();
                        tc.Width = Unit.Percentage(20);
                        tc.Text = HttpUtility.HtmlEncode(content[coun]);
                        tc.HorizontalAlign = HorizontalAlign.Left;
                        tr.Cells.Add(tc);
                        // A filler cell pads a short final row. For 8 items, the second row has 2
                        // cells and the filler spans 6 - 2 = 4 columns. With six or fewer items,
                        // no filler is added.
                        if ((content.Length % 6) != 0 && (content.Length) > 6)
                        {
                            tc = new TableCell();
                            tc.ColumnSpan = 6 - ((content.Length) % 6);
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
        #endregion
    }
}
