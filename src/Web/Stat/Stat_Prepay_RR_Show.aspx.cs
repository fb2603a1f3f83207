/*
 * Builds the result page for a prepayment collection-and-refund statistics report from fields
 * posted by a previous form. On first load, BindData reads the posted title, date range, statistic
 * item, grouping and condition text, and renders the condition text as a label/value table. It
 * then runs one of three Stat_Prepay queries, chosen by the posted content type, and binds the
 * grid. GroupRows then merges repeated values in the first column, and rows are labelled as
 * subtotals or the grand total. For the combined query only, the returned header text makes
 * sgv1_RowCreated replace the grid header with a two-row grouped header.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using BLL.Stat;
using Web.UserCtrl;
using System.Linq;

namespace Web.Stat
{
    public partial class Stat_Prepay_RR_Show : System.Web.UI.Page
    {
        /// <summary>
        /// Header text returned only by the combined query; it stays empty otherwise, and
        /// sgv1_RowCreated rebuilds the header only when it is non-empty.
        /// </summary>
        private string strHeader = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            HisControl.HisLogin.ChkSession("");
            sgv1.Attributes.Add("style", "white-space:wrap;word-break:keep-all;word-wrap:normal");
            // The title and grid are filled only on the first request.
            if (!IsPostBack)
            {
                TitleTool1.Add("预交金收退统计结果","");
                BindData();
            }
        }

        private void BindData()
        {
            // The report is built only when all six named form fields were posted; otherwise the
            // page keeps its empty title and grid.
            if (Request.Form["tb_Form_Stitle"] != null && Request.Form["tb_Form_HospitalID"] != null && Request.Form["tb_Form_Con"] != null && Request.Form["tb_Form_SItem"] != null && Request.Form["tb_Form_Group"] != null && Request.Form["tb_Form_StrCondition"] != null)
            {
                if (Request.Form["tb_Form_Stitle"].ToString() == "")
                {
                    Lb_Title.Text = "预交金收退统计";
                }
                else
                {
                    Lb_Title.Text = HttpUtility.HtmlEncode(Request.Form["tb_Form_Stitle"].ToString());
                }
                // The hospital comes from the session, not from the posted tb_Form_HospitalID,
                // which is only checked for presence.
                string strHospitalID = HisControl.HisLogin.SessionHospitalID();
                string strDate = Request.Form["tb_Form_Con"].ToString();
                string strSItem = Request.Form["tb_Form_SItem"].ToString();
                string strGroup = Request.Form["tb_Form_Group"].ToString();
                string strCondition = Request.Form["tb_Form_StrCondition"].ToString();
                string stat_Content = Request.Form["tb_Form_Stat_Content"].ToString();
                InitTxtCon(strCondition);
                // Stays empty if the content type matches none of the three cases, in which case
                // the grid is not bound and the hidden field gets an empty string.
                string selSql = "";
                if (stat_Content == "交退费")
                {
                    sgv1.DataSource = Stat_Prepay.Get_Prepay_Prepay_Master(strHospitalID, strDate, strSItem, strGroup, out selSql);
                    sgv1.DataBind();
                }
                if (stat_Content == "门诊扣款")
                {
                    sgv1.DataSource = Stat_Prepay.Get_Prepay_OPrepay_Master(strHospitalID, strDate, strSItem, strGroup, out selSql);
                    sgv1.DataBind();
                }
                if (stat_Content == "交退费门诊扣款")
                {
                    // The header text is assigned through the out parameter before DataBind runs,
                    // and DataBind raises RowCreated, so sgv1_RowCreated already sees it.
                    sgv1.DataSource = Stat_Prepay.Get_Prepay_PrepayOPrepay_Master(strHospitalID, strDate, strSItem, strGroup, out strHeader, out selSql);
                    sgv1.DataBind();
                }

                hid_Sql.Value = selSql;
                // Merging runs before labelling; hidden merged cells keep their Text, so the
                // column-0 comparisons below still see every row's value.
                GroupRows(sgv1, 0);
                if (sgv1.Rows.Count > 0)
                {
                    // Stops one row early because each row is compared with the next; the last row
                    // is handled after the loop.
                    for (int i = 0; i < sgv1.Rows.Count - 1; i++)
                    {
                        // GridView renders an empty bound value as "&nbsp;". A row with an empty
                        // second column whose first column differs from the next row's ends a
                        // group. For example, with column-0 values A, A, A, B where row 2 has an
                        // empty column 1, row 2 becomes the subtotal for A.
                        if (sgv1.Rows[i].Cells[1].Text.Trim() == "&nbsp;" && sgv1.Rows[i].Cells[0].Text != sgv1.Rows[i + 1].Cells[0].Text)
                        {
                            sgv1.Rows[i].Cells[1].Text = "<font style='font-weight:bold'>小计</font>";
                        }
                    }
                    // The last row is the grand total. It goes in column 1 when that cell is
                    // empty, otherwise in column 0.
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
        /// The condition text may hold two sections separated by a full-width comma. Exactly two
        /// sections are each rendered, a single section with no full-width comma is rendered whole,
        /// and text with three or more sections renders nothing.
        /// </summary>
        public void InitTxtCon(string txt_Con)
        {
            if (txt_Con.Contains('，'))
            {
                string[] arr = txt_Con.Split('，');
                if (arr.Length == 2)
                {
                    InitTxtConChild(arr[0]);
                    InitTxtConChild(arr[1]);
                }
            }
            else
            {
                InitTxtConChild(txt_Con);
            }
        }

        /// <summary>
        /// Renders an ASCII-comma list of alternating labels and values, such as "a,b,c,d", into
        /// Table_TxtCon as rows of six cells (three pairs). Text without an ASCII comma adds
        /// nothing.
        /// </summary>
        public void InitTxtConChild(string txt_Con)
        {
            TableRow tr = null;
            TableCell tc = null;
            if (txt_Con.Contains(','))
            {
                string[] arr = txt_Con.Split(',');
                for (int i = 0; i < arr.Length; i++)
                {
                    // A new row starts at every sixth item.
                    if (i % 6 == 0)
                    {
                        tr = new TableRow();
                    }

                    if (i != arr.Length - 1)
                    {
                        // Even positions are bold, right-aligned labels with a trailing full-width
                        // colon, 13% wide. Odd positions are left-aligned values, 20% wide.
                        if (i % 2 == 0)
                        {
                            tc = new TableCell();
                            tc.Width = Unit.Percentage(13);
                            tc.Text = HttpUtility.HtmlEncode(arr[i]) + "：";
                            tc.HorizontalAlign = HorizontalAlign.Right;
                            tc.Font.Bold = true;
                            tr.Cells.Add(tc);
                            Table_TxtCon.Rows.Add(tr);
                        }
                        else
                        {
                            tc = new TableCell();
                            tc.Width = Unit.Percentage(20);
                            tc.Text = HttpUtility.HtmlEncode(arr[i]);
                            tc.HorizontalAlign = HorizontalAlign.Left;
                            tr.Cells.Add(tc);
                            Table_TxtCon.Rows.Add(tr);
                        }
                    }
                    else
                    {
                        // The last item is always drawn as a value cell, even when its index is
                        // even.
                        tc = new TableCell();
                        tc.Width = Unit.Percentage(20);
                        tc.Text = HttpUtility.HtmlEncode(arr[i]);
                        tc.HorizontalAlign = HorizontalAlign.Left;
                        tr.Cells.Add(tc);
                        // Pads the final row to six columns. For "a,b,c,d" (4 items), 6 − 4 % 6 =
                        // 2, so one empty cell spans the two missing columns.
                        if (arr.Length % 6 != 0)
                        {
                            tc = new TableCell();
                            tc.ColumnSpan = 6 - (arr.Length % 6);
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

        /* * 实现对GridView列合并相同项 * 参数GridView1：要操作的GridView控件 * cellNum为：要检测的列 * */
        public static void GroupRows(GridView GridView1, int cellNum)
        {
            int i = 0;
            int count = 1;
            // After a break, i points at the first differing row, which becomes the start of the
            // next run.
            while (i < GridView1.Rows.Count - 1)
            {
                GridViewRow gvr = GridView1.Rows[i];
                i++;
                for (; i < GridView1.Rows.Count; i++)
                {
                    GridViewRow Nextgvr = GridView1.Rows[i];
                    //如果数据值相等 
                    if (gvr.Cells[cellNum].Text == Nextgvr.Cells[cellNum].Text)
                    {
                        //被隐藏的GridView中行数据合并 
                        Nextgvr.Cells[cellNum].Visible = false;
                        // For values A, A, B: row 1 is hidden and count becomes 2, then B differs,
                        // so row 0 gets RowSpan 2 and B starts the next pass.
                        count++;
                    }
                    else
                    {
                        //显示合并后的数据 
                        gvr.Cells[cellNum].RowSpan = count; count = 1;
                        /*重置count,若不重置，那么当出现一个与上一条数据相等的情况时， 该情况下的单元格的RowSpan为上一个单元格的RowSpan+1，而不是1 * */
                        break;
                    }
                    /* 以下这个判断主要是为了对GridView中最后面相同多行数据进行处理 * 如果没有这个判断。例如下面两行数据是GridView中最后面的两行数据时， 
                 * 倒数第二行数据不会与后一行数据进行值的比较，也就不会重置RowSpan了 * */
                    if (i == GridView1.Rows.Count - 1) { gvr.Cells[cellNum].RowSpan = count; }
                }
            }
        }


        /// <summary>
        /// Rebuilds the header only for the combined query, whose header text is non-empty.
        /// </summary>
        protected void sgv1_RowCreated(object sender, GridViewRowEventArgs e)
        {
            if (strHeader != "")
            {
                switch (e.Row.RowType)
                {
                    case System.Web.UI.WebControls.DataControlRowType.Header:
                        {
                            TableCellCollection tcCell = e.Row.Cells;
                            // Removes the default header cells so the custom cells below are the
                            // only ones rendered.
                            tcCell.Clear();
                            // Header text with exactly two comma-separated parts yields two key
                            // columns, each spanning both header rows. Any other text yields a
                            // single key column.
                            if (strHeader.Contains(',') && strHeader.Split(',').Length == 2)
                            {
                                string[] arr = strHeader.Split(',');

                                tcCell.Add(new TableHeaderCell());
                                tcCell[0].Attributes.Add("rowspan", "2");
                                tcCell[0].Text = arr[0];
                                tcCell[0].Attributes.Add("nowrap", "nowrap");

                                tcCell.Add(new TableHeaderCell());
                                tcCell[1].Attributes.Add("rowspan", "2");
                                tcCell[1].Text = arr[1];
                                tcCell[1].Attributes.Add("nowrap", "nowrap");

                                tcCell.Add(new TableHeaderCell());
                                tcCell[2].Attributes.Add("colspan", "2");
                                tcCell[2].Attributes.Add("height", "24px");
                                tcCell[2].Text = "收退费";

                                tcCell.Add(new TableHeaderCell());
                                tcCell[3].Attributes.Add("colspan", "2");
                                tcCell[3].Attributes.Add("height", "24px");
                                tcCell[3].Text = "扣款";

                                tcCell.Add(new TableHeaderCell());
                                tcCell[4].Attributes.Add("colspan", "2");
                                tcCell[4].Attributes.Add("rowspan", "2");
                                tcCell[4].Attributes.Add("height", "24px");
                                // The closing tags inside the cell text end the first header row
                                // and open a second, so the following "人次"/"费用" cells render on a
                                // second row under the "收退费" and "扣款" groups.
                                tcCell[4].Text = "结余费用</th></tr><tr>";

                                tcCell.Add(new TableHeaderCell());
                                tcCell[5].Text = "人次";
                                tcCell[5].Attributes.Add("nowrap", "nowrap");

                                tcCell.Add(new TableHeaderCell());
                                tcCell[6].Text = "费用";
                                tcCell[6].Attributes.Add("nowrap", "nowrap");

                                tcCell.Add(new TableHeaderCell());
                                tcCell[7].Text = "人次";
                                tcCell[7].Attributes.Add("nowrap", "nowrap");

                                tcCell.Add(new TableHeaderCell());
                                tcCell[8].Text = "费用";
                                tcCell[8].Attributes.Add("nowrap", "nowrap");
                            }
                            else
                            {
                                // Single-key layout. It follows the same pattern as the two-key
                                // branch, shifted one cell left.
                                tcCell.Add(new TableHeaderCell());
                                tcCell[0].Attributes.Add("rowspan", "2");
                                tcCell[0].Text = strHeader;
                                tcCell[0].Attributes.Add("nowrap", "nowrap");

                                tcCell.Add(new TableHeaderCell());
                                tcCell[1].Attributes.Add("colspan", "2");
                                tcCell[1].Attributes.Add("height", "24px");
                                tcCell[1].Text = "收退费";

                                tcCell.Add(new TableHeaderCell());
                                tcCell[2].Attributes.Add("colspan", "2");
                                tcCell[2].Attributes.Add("height", "24px");
                                tcCell[2].Text = "扣款";

                                tcCell.Add(new TableHeaderCell());
                                tcCell[3].Attributes.Add("colspan", "2");
                                tcCell[3].Attributes.Add("rowspan", "2");
                                tcCell[3].Attributes.Add("height", "24px");
                                // Same row-splitting markup as in the two-key branch: the cells
                                // after this one render on the second header row.
                                tcCell[3].Text = "结余费用</th></tr><tr>";

                                tcCell.Add(new TableHeaderCell());
                                tcCell[4].Text = "人次";
                                tcCell[4].Attributes.Add("nowrap", "nowrap");

                                tcCell.Add(new TableHeaderCell());
                                tcCell[5].Text = "费用";
                                tcCell[5].Attributes.Add("nowrap", "nowrap");

                                tcCell.Add(new TableHeaderCell());
                                tcCell[6].Text = "人次";
                                tcCell[6].Attributes.Add("nowrap", "nowrap");

                                tcCell.Add(new TableHeaderCell());
                                tcCell[7].Text = "费用";
                                tcCell[7].Attributes.Add("nowrap", "nowrap");
                            }
                            break;
                        }
                }
            }
        }

    }
}
