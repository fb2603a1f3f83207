/*
 * Shows the equipment repair statistics produced from the criteria posted by a previous form. On
 * the first load, BindData reads those criteria and writes the title, the condition summary table
 * and the result grid. It passes the criteria to the business layer, which fills the grid and
 * returns the query text into a hidden field. After binding, GroupRows merges repeated
 * first-column cells, and the subtotal and total rows are labelled in bold. InitTxtCon lays out
 * the comma-separated condition list as label/value pairs, three pairs per row.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace Web.Stat
{
    /// <summary>
    /// 设备维修统计结果显示
    /// </summary>
    public partial class Stat_Instrm_Repair_Show : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The session check runs on every request, postbacks included, before any data is
            // read.
            HisControl.HisLogin.ChkSession("");
            sgv1.Attributes.Add("style", "white-space:wrap;word-break:keep-all;word-wrap:normal");
            // Binding happens only on the first request, so postbacks keep the grid and tables
            // through view state.
            if (!IsPostBack)
            {
                TitleTool1.Add("设备维修统计结果", "");
                BindData();
            }
        }
        private void BindData()
        {
            // All eight posted fields must be present, or the page renders with no title,
            // conditions or data, for example when it is opened directly.
            if (Request.Form["tb_Form_Stitle"] != null &&
                Request.Form["tb_Form_HospitalID"] != null &&
                Request.Form["tb_Form_Con"] != null &&
                Request.Form["tb_Form_SItem"] != null &&
                Request.Form["tb_Form_Group"] != null &&
                Request.Form["tb_Form_StrCondition"] != null && 
                Request.Form["tb_Form_StatByDate"] != null &&
                Request.Form["tb_Form_InstrmFlag"] != null
                )
            {
                //统计标题
                if (Request.Form["tb_Form_Stitle"].ToString() == "")
                {
                    Lb_Title.Text = "设备维修统计";
                }
                else
                {
                    // The title comes from the client, so it is HTML-encoded before it goes into
                    // the label.
                    Lb_Title.Text = HttpUtility.HtmlEncode(Request.Form["tb_Form_Stitle"].ToString());
                }

                string strHospitalID;                           //医院ID
                string strSPara;                                //主条件
                string strSItemGroup;                           //统计项
                string strGroup;                                //分组
                string strCondition;                            //条件
                string strStatByDate;                           //统计方式
                string strInstrmFlag;                           //统计类型

                //变量赋值

                strHospitalID = HisControl.HisLogin.SessionHospitalID();
                strSPara = Request.Form["tb_Form_Con"].ToString();
                strSItemGroup = Request.Form["tb_Form_SItem"].ToString();
                strGroup = Request.Form["tb_Form_Group"].ToString();
                strCondition = Request.Form["tb_Form_StrCondition"].ToString();
                strStatByDate = Request.Form["tb_Form_StatByDate"].ToString();
                strInstrmFlag = Request.Form["tb_Form_InstrmFlag"].ToString();
                // The condition text is only displayed here and is not passed to the query.
                InitTxtCon(strCondition);

                string sql = "";
                // The hospital ID comes from the session rather than the posted form. The business
                // call fills the sql reference with the query it used.
                sgv1.DataSource = BLL.Stat.Stat_Instrm.Get_Instrm_Maintain_Log(strHospitalID,
                                                                                    strSPara,
                                                                                    strSItemGroup,
                                                                                    strGroup,
                                                                                    strStatByDate,
                                                                                    strInstrmFlag,
                                                                                    ref sql
                                                                                    );
                // The generated query is kept in a hidden field so the page can reach it later.
                hid_Sql.Value = sql;
                sgv1.DataBind();

                // Merging must happen before labelling, but it only hides cells and sets RowSpan,
                // so the Text comparisons below still see every row's first-column value.
                GroupRows(sgv1, 0);
                //增加样式，合计行及统计项行加粗
                if (sgv1.Rows.Count > 0)
                {
                    for (int i = 0; i < sgv1.Rows.Count - 1; i++)
                    {
                        // An empty cell renders as "&nbsp;", so a blank second column marks a
                        // summary row.
                        if (sgv1.Rows[i].Cells[1].Text.Trim() == "&nbsp;")
                        {
                            // A blank second column counts as a subtotal only where the
                            // first-column group changes on the next row. For example, with rows
                            // A/x, A/blank, B/y, the row A/blank is labelled.
                            if (sgv1.Rows[i].Cells[0].Text != sgv1.Rows[i + 1].Cells[0].Text)
                            {
                                sgv1.Rows[i].Cells[1].Text = "<font style='font-weight:bold'>小计</font>";
                            }
                        }

                    }
                    // The last row is always labelled as the grand total. The label goes into the
                    // second column if that is blank, and into the first column otherwise.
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
        /// 将条件分割显示
        /// </summary>
        /// <param name="txt_Con">条件拼接参数</param>
        public void InitTxtCon(String txt_Con)
        {
            TableRow tableRow = null;
            TableCell tableCell = null;
            // A list with no comma adds nothing to the table, so a single value is never shown.
            if (txt_Con.Contains(","))
            {
                string[] tmpArray = txt_Con.Split(',');
                for (int i = 0; i < tmpArray.Length; i++)
                {
                    // Six cells, or three label/value pairs, make up each row, and a new row
                    // starts every sixth item.
                    if (i % 6 == 0)
                    {
                        tableRow = new TableRow();
                    }
                    // Items before the last alternate by index: even indexes become bold
                    // right-aligned labels at 13% width, and odd indexes become values at 20%
                    // width.
                    if (i != tmpArray.Length - 1)
                    {
                        if (i % 2 == 0)
                        {
                            tableCell = new TableCell();
                            tableCell.Width = Unit.Percentage(13);
                            tableCell.Text = HttpUtility.HtmlEncode(tmpArray[i]) + "：";
                            tableCell.HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Right;
                            tableCell.Font.Bold = true;
                            tableRow.Cells.Add(tableCell);

                            Table_TxtCon.Rows.Add(tableRow);
                        }
                        else
                        {
                            tableCell = new TableCell();
                            tableCell.Width = Unit.Percentage(20);
                            tableCell.Text = HttpUtility.HtmlEncode(tmpArray[i]);
                            tableCell.HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Left;
                            tableRow.Cells.Add(tableCell);
                            Table_TxtCon.Rows.Add(tableRow);
                        }
                    }
                    else //最后一个值
                    {
                        // The last item is always rendered as a value cell, even at an even index.
                        tableCell = new TableCell();
                        tableCell.Width = Unit.Percentage(20);
                        tableCell.Text = HttpUtility.HtmlEncode(tmpArray[i]);
                        tableCell.HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Left;
                        tableRow.Cells.Add(tableCell);

                        // The final row is padded to six columns. For "a,1,b,2" the length is 4,
                        // so a blank cell spanning 6 - 4 = 2 columns is added.
                        if (tmpArray.Length % 6 != 0)
                        {
                            tableCell = new TableCell();
                            tableCell.ColumnSpan = 6 - tmpArray.Length % 6;
                            tableRow.Cells.Add(tableCell);
                            Table_TxtCon.Rows.Add(tableRow);
                        }
                        else
                        {
                            Table_TxtCon.Rows.Add(tableRow);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Merges runs of consecutive rows whose cells in column cellNum have equal Text. The first
        /// row of each run gets a RowSpan equal to the run length, and the cells below it are
        /// hidden.
        /// </summary>
        public static void GroupRows(GridView GridView1, int cellNum)
        {

            int i = 0, rowSpanNum = 1;
            while (i < GridView1.Rows.Count - 1)
            {
                // gridViewRow is the anchor of the current run, and the inner loop advances i past
                // every matching row.
                GridViewRow gridViewRow = GridView1.Rows[i];
                ++i;
                for (; i < GridView1.Rows.Count; ++i)
                {
                    GridViewRow row = GridView1.Rows[i];
                    //用于存储第cellNum列的数据，进行比较
                    if (gridViewRow.Cells[cellNum].Text == row.Cells[cellNum].Text)
                    {
                        row.Cells[cellNum].Visible = false;
                        ++rowSpanNum;
                    }
                    else
                    {
                        // On a mismatch the anchor's span is set and the loop breaks with i on the
                        // differing row, which becomes the next anchor. For A, A, B, row 0 gets
                        // RowSpan 2, row 1's cell is hidden, and row 2 is left alone.
                        gridViewRow.Cells[cellNum].RowSpan = rowSpanNum;
                        rowSpanNum = 1;
                        break;
                    }
                    // When a run reaches the last row there is no mismatch to close it, so the
                    // span is set here instead.
                    if (i == GridView1.Rows.Count - 1)
                    {
                        gridViewRow.Cells[cellNum].RowSpan = rowSpanNum;
                    }
                }
            }
        }


    }
}
