/*
 * Shows surgery application statistics built from query parameters that another page posts here.
 * On first load, BindData checks that the six posted fields are present, renders the condition
 * summary through InitTxtCon, and binds the rows returned by the business layer. The SQL text
 * reported back through a ref parameter is stored in a hidden field. GroupRows then merges
 * repeated first-column values, and BindData labels subtotal rows and the final total row.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using HisControl;
using System.Drawing;
using dotnetCHARTING;
using Font = System.Drawing.Font;
namespace Web.Stat
{
    public partial class Stat_Surgry_OperationApply_Show : System.Web.UI.Page
    {
        /// <summary>
        /// The wrap style is applied on each request; title and data are bound only when the page
        /// is not a postback.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            HisLogin.ChkSession("");
            sgv1.Attributes.Add("style", "white-space:wrap;word-break:keep-all;word-wrap:normal"); 
            if (!IsPostBack)
            {
                TitleTool1.Add("手术申请统计结果", "");
                BindData();
            }
        }
        /// <summary>
        /// 加载数据
        /// </summary>
        private void BindData()
        {
            // Binding needs all six posted fields, and empty strings count as present. If any
            // field is missing, the title, grid and condition table stay empty.
            if (Request.Form["tb_Form_Stitle"] != null
                && Request.Form["tb_Form_HospitalID"] != null
               && Request.Form["tb_Form_Con"] != null
               && Request.Form["tb_Form_SItem"] != null
               && Request.Form["tb_Form_Group"] != null
               && Request.Form["tb_Form_StrCondition"] != null)
            {
                // An empty posted title falls back to the fixed default; any other title is
                // HTML-encoded before it reaches the label.
                if (Request.Form["tb_Form_Stitle"].ToString() == "")
                {
                    Lb_Title.Text = "手术申请统计";
                }
                else
                {
                    Lb_Title.Text = HttpUtility.HtmlEncode(Request.Form["tb_Form_Stitle"].ToString());
                }
                // The hospital ID comes from the session; the posted hospital field only has to
                // exist for the check above.
                string strHospitalID = HisControl.HisLogin.SessionHospitalID();
                string strCon = Request.Form["tb_Form_Con"].ToString();
                string strItem = Request.Form["tb_Form_SItem"].ToString();
                string strGroup = Request.Form["tb_Form_Group"].ToString();
                string strWhere = Request.Form["tb_Form_StrCondition"].ToString();
                InitTxtCon(strWhere);
                string strSql = "";
                // The business layer returns the data source and fills strSql through the ref
                // parameter, and that text is then stored in hid_Sql.
                sgv1.DataSource = BLL.Stat.Stat_Surgry.Get_Surgry_OperationApply_Master(strHospitalID, strCon, strItem, strGroup, ref strSql);
                hid_Sql.Value = strSql;
                sgv1.DataBind();
                // Merging needs the rendered rows, so it must follow DataBind. Hidden merged cells
                // keep their Text, which the loop below compares.
                GroupRows(sgv1, 0);
                if (sgv1.Rows.Count > 0)
                {
                    // A row with an empty second cell (GridView renders it as &nbsp;) whose
                    // first-column value differs from the next row's closes a group and is
                    // labelled 小计. With values A, A, B and row 1's second cell empty, row 1 is
                    // labelled. The last row is left out because it has no next row.
                    for (int i = 0; i < sgv1.Rows.Count - 1; i++)
                    {
                        if (sgv1.Rows[i].Cells[1].Text.Trim() == "&nbsp;" && sgv1.Rows[i].Cells[0].Text != sgv1.Rows[i + 1].Cells[0].Text)
                        {
                            sgv1.Rows[i].Cells[1].Text = "<font style='font-weight:bold'>" + "小计" + "</font>";
                        }
                    }
                    // The final row is always labelled 合计: in its second cell when that is empty,
                    // otherwise by overwriting its first cell.
                    if (sgv1.Rows[sgv1.Rows.Count - 1].Cells[1].Text.Trim() == "&nbsp;")
                    {
                        sgv1.Rows[sgv1.Rows.Count - 1].Cells[1].Text = "<font style='font-weight:bold'>" + "合计" + "</font>";
                    }
                    else
                    {
                        sgv1.Rows[sgv1.Rows.Count - 1].Cells[0].Text = "<font style='font-weight:bold'>" + "合计" + "</font>";
                    }
                }
            }
        }
        /// <summary>
        /// 前端查询条件展现方法
        /// </summary>
        /// <param name="txt_Con"></param>
        public void InitTxtCon(string txt_Con)
        {
            // Shows the comma-separated condition string as label/value pairs, six cells (three
            // pairs) per row; a string without a comma adds nothing.
            TableRow tr = null;
            TableCell tc = null;
            if (txt_Con.Contains(','))
            {
                string[] Temp = txt_Con.Split(',');
                for (int i = 0; i < Temp.Length; i++)
                {
                    #region
                    // A new row begins at every sixth item, so 8 items give one full row and a
                    // second row holding items 6 and 7.
                    if (i % 6 == 0)
                    {
                        tr = new TableRow();
                    }
                    // Every item except the last alternates by index: even items become bold,
                    // right-aligned labels with a full-width colon, and odd items become
                    // left-aligned values.
                    if (i != Temp.Length - 1)
                    {
                        if (i % 2 == 0)
                        {
                            tc = new TableCell();
                            tc.Width = Unit.Percentage(13.0);
                            tc.Text = HttpUtility.HtmlEncode(Temp[i]) + "：";
                            tc.HorizontalAlign = HorizontalAlign.Right;
                            tc.Font.Bold = true;
                            tr.Cells.Add(tc);
                            this.Table_TxtCon.Rows.Add(tr);
                        }
                        else
                        {
                            tc = new TableCell();
                            tc.Width = Unit.Percentage(20.0);
                            tc.Text = HttpUtility.HtmlEncode(Temp[i]);
                            tc.HorizontalAlign = HorizontalAlign.Left;
                            tr.Cells.Add(tc);
                            this.Table_TxtCon.Rows.Add(tr);
                        }
                    }
                    else
                    {
                        // The last item is always drawn as a value cell, whatever its index.
                        tc = new TableCell();
                        tc.Width = Unit.Percentage(20.0);
                        tc.Text = HttpUtility.HtmlEncode(Temp[i]);
                        tc.HorizontalAlign = HorizontalAlign.Left;
                        tr.Cells.Add(tc);

                        // A partial final row gets a blank filler spanning the remaining columns:
                        // 8 items give 8 % 6 = 2, so the filler spans 4.
                        if (Temp.Length % 6 != 0)
                        {
                            tc = new TableCell();
                            tc.ColumnSpan = 6 - Temp.Length % 6;
                            tr.Cells.Add(tc);
                            this.Table_TxtCon.Rows.Add(tr);
                        }
                        else
                        {
                            this.Table_TxtCon.Rows.Add(tr);
                        }

                    }
                    #endregion
                }

            }
        }
        /// <summary>
        /// 合并表格单元格的方法
        /// </summary>
        /// <param name="GridView1"></param>
        /// <param name="cellNum"></param>
        public static void GroupRows(GridView GridView1, int cellNum)
        {
            // Merges runs of equal text in column cellNum, giving the first cell of each run a
            // RowSpan of the run's length and hiding the rest. Traced for A, A, B: row 1 is hidden
            // with j = 2, row 2 differs, so row 0 spans 2. Fewer than two rows leaves the grid
            // unchanged.
            int i = 0;
            int j = 1;
            while (i < GridView1.Rows.Count - 1)
            {
                GridViewRow gvr = GridView1.Rows[i];
                i++;
                for (; i < GridView1.Rows.Count; i++)
                {
                    GridViewRow gvrNext = GridView1.Rows[i];
                    if (gvr.Cells[cellNum].Text == gvrNext.Cells[cellNum].Text)
                    {
                        gvrNext.Cells[cellNum].Visible = false;
                        ++j;
                    }
                    else
                    {
                        gvr.Cells[cellNum].RowSpan = j;
                        j = 1;
                        // break skips the increment, so the outer loop continues from the row that
                        // ended the run.
                        break;
                    }
                    // A run that lasts to the final row never reaches the else branch, so its span
                    // is set here; A, A, A gives row 0 RowSpan 3.
                    if (i == GridView1.Rows.Count - 1)
                    {
                        gvr.Cells[cellNum].RowSpan = j;
                    }
                }
            }
        }
      
    }
}
