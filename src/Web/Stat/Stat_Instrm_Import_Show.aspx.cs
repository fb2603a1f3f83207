/*
 * On the first request, reads statistics settings posted from a previous form, shows a title and a
 * table of condition label/value pairs, and binds grid sgv1 to the DataTable returned by
 * Stat_Instrm.Get_Drug_Import_Master. The string that call returns through its ref argument is
 * kept in hidden field hid_Sql. After binding, GroupRows merges repeated first-column cells into
 * one tall cell, and BindData then labels subtotal rows and the final total row. Both steps read
 * the grid's rendered cell text, so they must run after DataBind.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Data;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using BLL.Stat;
using YYControls;

namespace Web.Stat
{
    public partial class Stat_Instrm_Import_Show : System.Web.UI.Page
    {
        /// <summary>
        /// The grid style is set on every request, but binding runs only on the first, non-postback
        /// request.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            HisControl.HisLogin.ChkSession("");//检测门户是否掉线
            sgv1.Attributes.Add("style", "white-space:wrap;word-break:keep-all;word-wrap:normal");
            if (!IsPostBack)
            {
                TitleTool1.Add("设备入库统计结果", "");
                BindData();

            }
        }
        /// <summary>
        /// 绑定数据源
        /// </summary>
        private void BindData()
        {
            // All six posted fields must be present. If any is missing, nothing is bound and the
            // page shows an empty grid and condition table.
            if (Request.Form["tb_Form_Stitle"] != null && Request.Form["tb_Form_HospitalID"] != null && Request.Form["tb_Form_Con"] != null && Request.Form["tb_Form_SItem"] != null && Request.Form["tb_Form_Group"] != null && Request.Form["tb_Form_StrCondition"] != null)
            {
                if (Request.Form["tb_Form_Stitle"].ToString() == "")
                {
                    Lb_Title.Text = "设备入库统计";
                }
                else
                {
                    // The posted title is HTML-encoded so that it shows as text in the label and
                    // not as markup.
                    Lb_Title.Text = HttpUtility.HtmlEncode(Request.Form["tb_Form_Stitle"].ToString());
                }
            
            // The hospital ID comes from the session, not from the posted tb_Form_HospitalID,
            // which is only checked for presence.
            string strHosptialID = HisControl.HisLogin.SessionHospitalID();
            string strCon = Request.Form["tb_Form_Con"].ToString();
            string strSItem = Request.Form["tb_Form_SItem"].ToString();
            string strGroup = Request.Form["tb_Form_Group"].ToString();
                
                string StrCondition=Request.Form["tb_Form_StrCondition"].ToString();
            // The condition table is built from the posted text before the query runs and does not
            // depend on its result.
            InitTxtCon(StrCondition);

            string StrSql = "";
            // StrSql starts empty and is filled by the call through the ref argument before it is
            // stored in hid_Sql.
            DataTable ds = Stat_Instrm.Get_Drug_Import_Master(strHosptialID, strCon, strSItem, strGroup, ref StrSql);
                
            sgv1.DataSource = ds;
            hid_Sql.Value = StrSql;
            sgv1.DataBind();

            // Merges runs of equal text in column 0. This must follow DataBind because it works on
            // the rows the grid has already created.
            GroupRows(sgv1, 0);


            if (sgv1.Rows.Count > 0)
            {
                // The loop stops one row short because each row is compared with the next. A row
                // whose second cell is empty (shown as &nbsp;) and which ends a run of column-0
                // values becomes a subtotal. For example, with rows (A,x),(A,&nbsp;),(B,y), row 1
                // is labeled 小计.
                for (int ii = 0; ii < sgv1.Rows.Count - 1; ii++)
                {
                    if (sgv1.Rows[ii].Cells[1].Text.Trim() == "&nbsp;" && sgv1.Rows[ii].Cells[0].Text != sgv1.Rows[ii + 1].Cells[0].Text)
                    {
                        sgv1.Rows[ii].Cells[1].Text = "<font style='font-weight:bold'>小计</font>";
                    }
                }
                // The last row is taken as the grand total. The label goes into cell 1 if that
                // cell is empty; otherwise it overwrites cell 0.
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
        /// 读取查询条件字符串
        /// </summary>
        /// <param name="txt_Con"></param>
        public void InitTxtCon(string txt_Con)
        {
            TableRow row = null;
            TableCell cel = null;
            // Text without a comma adds no rows, so a single value or an empty string shows no
            // conditions.
            if (txt_Con.Contains(","))
            {
                string[] Con = txt_Con.Split(',');
                for (int i = 0; i < Con.Length; i++)
                {
                    // Six entries, three label/value pairs, fill one table row. A new row starts
                    // at every sixth index.
                    if (i % 6 == 0)
                    {
                        row = new TableRow();
                    }
                    if (i != Con.Length - 1)
                    {
                        // Even indexes are labels (bold, right-aligned, 13% wide, with a colon
                        // appended). Odd indexes are values (left-aligned, 20% wide).
                        if (i % 2 == 0)
                        {
                            cel = new TableCell();
                            cel.Width = Unit.Percentage(13);
                            cel.Text = HttpUtility.HtmlEncode(Con[i]) + "：";
                            cel.HorizontalAlign = HorizontalAlign.Right;
                            cel.Font.Bold = true;
                            row.Cells.Add(cel);
                            Table_TxtCon.Rows.Add(row);
                        }
                        else
                        {
                            cel = new TableCell();
                            cel.Width = Unit.Percentage(20);
                            cel.Text = HttpUtility.HtmlEncode(Con[i]);
                            cel.HorizontalAlign = HorizontalAlign.Left;
                            row.Cells.Add(cel);
                            Table_TxtCon.Rows.Add(row);
                        }
                    }
                    else
                    {
                        // The last entry is always formatted as a value, whether its index is even
                        // or odd.
                        cel = new TableCell();
                        cel.Width = Unit.Percentage(20);
                        cel.Text = HttpUtility.HtmlEncode(Con[i]);
                        cel.HorizontalAlign = HorizontalAlign.Left;
                        row.Cells.Add(cel);
                        if (Con.Length % 6 != 0)
                        {
                            cel = new TableCell();
                            // A spacer cell fills the unused columns of the last row. For example,
                            // with 4 entries, 4 % 6 = 4, so the spacer spans 2 columns.
                            cel.ColumnSpan = 6 - Con.Length % 6;
                            row.Cells.Add(cel);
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
        /// Scans the rows in runs. For each run it hides the matching cells below the first row and
        /// sets the first row's RowSpan to the run length. For example, with A,A,B: row 1's cell is
        /// hidden and row 0 gets RowSpan 2, then the scan stops because i=2 is not below Count-1. A
        /// grid with zero or one row is left unchanged.
        /// </summary>
        public static void GroupRows(GridView GridView1, int cellNum)
        {
            int i = 0;
            int rowSpanNum = 1;
            // 获取GridView的行数
            while (i < GridView1.Rows.Count - 1)
            {
                GridViewRow gvr = GridView1.Rows[i];
                i = i + 1;
                for (; i < GridView1.Rows.Count; i++)
                {
                    // 从下一行开始于上一行比较
                    GridViewRow gvrNext = GridView1.Rows[i];
                    if (gvr.Cells[cellNum].Text == gvrNext.Cells[cellNum].Text)
                    {
                        // 如果相同，则将当前行的维度隐藏
                        gvrNext.Cells[cellNum].Visible = false;
                        // 当前行的RowSpaon加1
                        rowSpanNum++;
                    }
                    else
                    {
                        // 如果不同,则将上一行的RowSpaon赋值给当前行
                        gvr.Cells[cellNum].RowSpan = rowSpanNum;
                        rowSpanNum = 1;
                        break;
                    }
                    // When the run reaches the last row, no differing row follows to trigger the
                    // else branch, so the span is set here.
                    if (i == GridView1.Rows.Count - 1)
                    {
                        gvr.Cells[cellNum].RowSpan = rowSpanNum;
                    }
                }
            }
        }
        protected void sgv1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            for (int i = 0; i < sgv1.Rows.Count; i++)
            {
            }
        }

    }
}
