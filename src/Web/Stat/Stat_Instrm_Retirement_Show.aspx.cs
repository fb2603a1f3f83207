/*
 * Shows the equipment-retirement statistics as a grid, using criteria that an earlier page posts
 * as hidden form fields. On the first load, Page_Load calls BindData, which renders the condition
 * list through InitTxtCon and fills sgv1 from Stat_Instrm.Get_Instrm_Retirement. It keeps the
 * generated SQL in hid_Sql, merges repeated first-column cells with GroupRows, and then labels the
 * subtotal and total rows. GroupRows must run before the labelling because the labels depend on
 * the column-0 texts, and hiding a merged cell does not change its text.
 */
using System;
using System.Linq;

using System.Web.UI;
using System.Web.UI.WebControls;
using BLL.Stat;

namespace Web.Stat
{
    public partial class Stat_Instrm_Retirement_Show : System.Web.UI.Page
    {
        #region Page_Load
        /// <summary>
        /// 页面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // The session check runs on every request, postbacks included, before any data is
            // read.
            HisControl.HisLogin.ChkSession();
            sgv1.Attributes.Add("style", "white-space:wrap;word-break:keep-all;word-wrap:normal");
            // Data is bound only on the first request, so a postback leaves the grid without
            // rebinding it here.
            if (!IsPostBack)
            {
                TitleTool1.Add("设备停用统计结果");
                BindData();
            }
        }
        #endregion

        #region BindData()
        /// <summary>
        /// 绑定数据
        /// </summary>
        private void BindData()
        {
            // All eight posted fields must be present; if any is missing, nothing is bound and the
            // page shows an empty grid and condition table.
            if (Request.Form["tb_Form_Stitle"] != null && Request.Form["tb_Form_HospitalID"] != null && Request.Form["tb_Form_Con"] != null && Request.Form["tb_Form_SItem"] != null
                && Request.Form["tb_Form_Group"] != null && Request.Form["tb_Form_StrCondition"] != null && Request.Form["tb_Form_StatByDate"] != null && Request.Form["tb_Form_InstrmFlag"] != null)
            {
                if (Request.Form["tb_Form_Stitle"].ToString() == "")
                {
                    Lb_Title.Text = "设备停用统计";
                }
                else
                {
                    Lb_Title.Text = Server.HtmlEncode(Request.Form["tb_Form_Stitle"].ToString());
                }

                // The hospital ID comes from the session, so the posted tb_Form_HospitalID field
                // is only checked for presence and its value is never used.
                string Tb_Form_HospitalID = HisControl.HisLogin.SessionHospitalID();
                string Tb_Form_Con = Request.Form["tb_Form_Con"].ToString();
                string Tb_Form_SItem = Request.Form["tb_Form_SItem"].ToString();
                string Tb_Form_Group = Request.Form["tb_Form_Group"].ToString();
                string Tb_Form_StrCondition = Request.Form["tb_Form_StrCondition"].ToString();
                string Tb_Form_StatByDate = Request.Form["tb_Form_StatByDate"].ToString();
                string Tb_Form_InstrmFlag = Request.Form["tb_Form_InstrmFlag"].ToString();

                InitTxtCon(Tb_Form_StrCondition);
                string sql = "";
                // The out parameter returns the query text, which is stored in a hidden field on
                // the page.
                sgv1.DataSource = Stat_Instrm.Get_Instrm_Retirement(Tb_Form_HospitalID, Tb_Form_Con, Tb_Form_SItem, Tb_Form_Group, Tb_Form_StatByDate, Tb_Form_InstrmFlag, out sql);
                hid_Sql.Value = sql;
                sgv1.DataBind();
                GroupRows(sgv1, 0);
                
                if (sgv1.Rows.Count > 0)
                {
                    // The loop stops one row before the end so that row i+1 always exists; the
                    // last row is handled separately below.
                    for (int i = 0; i < sgv1.Rows.Count - 1; i++)
                    {
                        // An empty cell renders as "&nbsp;". A row with an empty second column
                        // that ends a column-0 group is taken as that group's subtotal row.
                        if (sgv1.Rows[i].Cells[1].Text.Trim() == "&nbsp;" && sgv1.Rows[i].Cells[0].Text != sgv1.Rows[i + 1].Cells[0].Text)
                        {
                            sgv1.Rows[i].Cells[1].Text = "<font style='font-weight:bold'>小计</font>";
                        }
                    }
                    // The final row is labelled as the grand total, in column 1 when that cell is
                    // empty and otherwise in column 0.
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
        /// 初始化显示过滤条件
        /// </summary>
        /// <param name="txt_Con">过滤条件</param>
        public void InitTxtCon(string txt_Con)
        {
            TableRow row = null;
            TableCell cell = null;
            // Only comma-separated input is rendered, so a single item with no comma shows
            // nothing.
            if (txt_Con.Contains(','))
            {
                string[] temp = txt_Con.Split(',');
                for (int i = 0; i < temp.Length; i++)
                {
                    // Items alternate label and value, and every six items (three pairs) start a
                    // new row.
                    if (i % 6 == 0)
                    {
                        row = new TableRow();
                    }

                    // Items before the last are styled by parity: even indexes become bold
                    // right-aligned labels with a colon, and odd indexes become values.
                    if (i != temp.Length - 1)
                    {
                        if (i % 2 == 0)
                        {

                            cell = new TableCell();
                            cell.Width = Unit.Percentage(13);
                            cell.Text = Server.HtmlEncode(temp[i]) + "：";

                            cell.HorizontalAlign = HorizontalAlign.Right;
                            cell.Font.Bold = true;
                            row.Cells.Add(cell);
                            Table_TxtCon.Rows.Add(row);
                        }
                        else
                        {
                            cell = new TableCell();
                            cell.Width = Unit.Percentage(20);
                            cell.Text = Server.HtmlEncode(temp[i]);

                            cell.HorizontalAlign = HorizontalAlign.Left;
                            row.Cells.Add(cell);
                            Table_TxtCon.Rows.Add(row);
                        }
                    }
                    else
                    {

                        // The final item is always rendered as a value cell, whatever its index.
                        cell = new TableCell();
                        cell.Width = Unit.Percentage(20);
                        cell.Text = Server.HtmlEncode(temp[i]);

                        cell.HorizontalAlign = HorizontalAlign.Left;
                        row.Cells.Add(cell);

                        // The last row is padded so that each row spans six columns. For example,
                        // "A,1,B,2" has length 4, so a filler cell with ColumnSpan 2 is added.
                        if (temp.Length % 6 != 0)
                        {

                            cell = new TableCell();
                            cell.ColumnSpan = 6 - temp.Length % 6;
                            row.Cells.Add(cell);
                            Table_TxtCon.Rows.Add(row);
                        }
                        else
                        {
                            Table_TxtCon.Rows.Add(row);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 合并相似行
        /// </summary>
        /// <param name="GridView1"></param>
        /// <param name="cellNum"></param>
        public static void GroupRows(GridView GridView1, int cellNum)
        {
            //记录行索引
            int i = 0;
            //记录相同内容的记录行数
            int rowSpanNum = 1;
            // i tracks the anchor row, whose cell will receive the RowSpan. With fewer than two
            // rows, nothing is merged.
            while (i < GridView1.Rows.Count - 1)
            {
                GridViewRow gvr = GridView1.Rows[i];
                i++;
                // This loop resumes from the row after the anchor. When it breaks, i points at the
                // first differing row, which becomes the next anchor.
                for (; i < GridView1.Rows.Count; i++)
                {
                    GridViewRow gvrNext = GridView1.Rows[i];
                    //如果第1个单元格内的文本与下一条记录第1个单元格内文本相同
                    if (gvr.Cells[cellNum].Text == gvrNext.Cells[cellNum].Text)
                    {
                        //下一行的记录设为隐藏
                        gvrNext.Cells[cellNum].Visible = false;
                        rowSpanNum++;
                    }
                    else
                    {
                        // Example with texts A, A, B: row 1 is hidden, row 0 gets RowSpan 2, and
                        // the row with B becomes the anchor and ends the outer loop.
                        gvr.Cells[cellNum].RowSpan = rowSpanNum;
                        rowSpanNum = 1;
                        break;
                    }
                    // When the group runs to the last row, no differing row triggers the
                    // assignment, so the span is set here.
                    if (i == GridView1.Rows.Count - 1)
                    {
                        gvr.Cells[cellNum].RowSpan = rowSpanNum;
                    }
                }
            }
        }
        #endregion


    }
}
