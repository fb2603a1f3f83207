/*
 * Builds and shows a dispensing statistics report from fields posted by a query page. BindData
 * reads the posted title, condition text, statistic item and grouping, and asks the BLL layer for
 * the grid data, the header caption and the summing SQL. It then binds the grid, merges repeated
 * first-column cells and labels the subtotal and total rows. The caption comes back through the
 * strHeader field, which sgv1_RowCreated reads while DataBind runs, so the data call must come
 * before DataBind for the two-row header to be built. InitTxtCon and InitTxtConChild turn the
 * posted condition summary into a label/value table above the grid.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Web.Stat
{
    public partial class Stat_Drug_Dispense_Show : System.Web.UI.Page
    {
        /// <summary>
        /// Header caption filled by reference in BindData, either one caption or two captions
        /// joined by an ASCII comma. It is an instance field that starts empty on each request.
        /// When BindData has not run in a request, sgv1_RowCreated therefore leaves the grid's own
        /// header as built.
        /// </summary>
        String strHeader = "";
        /// <summary>
        /// The grid style attribute is added on every request, but the title and the data are built
        /// only on the first load. Postbacks keep whatever the grid restores from view state.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            HisControl.HisLogin.ChkSession("");
            sgv1.Attributes.Add("style", "white-space:wrap;word-break:keep-all;word-wrap:normal");
            if (!Page.IsPostBack)
            {
                TitleTool1.Add("医嘱摆药统计结果", "");
                BindData();
            }
        }
        void BindData()
        {
            // All six posted fields must be present. If any is missing, the method returns with
            // the title label, the condition table and the grid left unfilled. The posted hospital
            // field is only checked for presence here; the hospital id actually passed on comes
            // from the session.
            if (Request.Form["tb_Form_Stitle"] == null || Request.Form["tb_Form_HospitalID"] == null
                || Request.Form["tb_Form_Con"] == null || Request.Form["tb_Form_SItem"] == null
                || Request.Form["tb_Form_Group"] == null || Request.Form["tb_Form_StrCondition"] == null)
                return;
            // An empty posted title falls back to the fixed report name. A non-empty title is
            // HTML-encoded before it is put into the label.
            if (Request.Form["tb_Form_Stitle"].ToString() == "")
            {
                Lb_Title.Text = "医嘱摆药统计";
            }
            else
            {
                Lb_Title.Text = Server.HtmlEncode(Request.Form["tb_Form_Stitle"].ToString());
            }
            string hospitalId = HisControl.HisLogin.SessionHospitalID();
            // The posted condition, item and grouping strings are passed unchanged to the BLL
            // call. The grouping is also compared with "WholesalePrice" below to pick how rows are
            // labelled.
            string con = Request.Form["tb_Form_Con"].ToString();
            string item = Request.Form["tb_Form_SItem"].ToString();
            string group = Request.Form["tb_Form_Group"].ToString();
            string strCondition = Request.Form["tb_Form_StrCondition"].ToString();
            // The condition table is filled independently of the query result, so it appears even
            // when no data rows come back.
            InitTxtCon(strCondition);

            string sql = "";//统计方法的SQL字符串，用在导出显示合计。
            // The call fills both ref arguments: strHeader and sql. Setting DataSource creates no
            // rows; rows and their RowCreated events come only with DataBind below, after
            // strHeader already holds its value.
            sgv1.DataSource = BLL.Stat.Stat_Drug.Get_DrugDispense_Master(hospitalId,con, item, group,ref strHeader,ref sql);
            // The statement is kept in a hidden field so it travels with the page to later
            // requests.
            hid_Sql.Value = sql;
            this.sgv1.DataBind();
            // For every grouping except WholesalePrice, first-column cells are merged and subtotal
            // rows are labelled. WholesalePrice only gets the final total label.
            if (group != "WholesalePrice")
            {
                // Hidden cells keep their Text after merging, so the column-0 comparisons below
                // still see the group value on every row.
                GroupRows(this.sgv1, 0);
                if (this.sgv1.Rows.Count > 0)
                {
                    // A row whose second cell is empty (an empty bound value renders as "&nbsp;")
                    // counts as a subtotal row when it closes its column-0 group, that is, when
                    // the next row's column 0 differs. The loop stops one short of the end because
                    // the last row is the grand total, handled after the loop. Example: rows
                    // (A,x), (A,&nbsp;), (B,y): row 1 is followed by B, so its second cell gets
                    // the bold subtotal label.
                    for (int i = 0; i < this.sgv1.Rows.Count - 1; i++)
                    {
                        if (this.sgv1.Rows[i].Cells[1].Text.Trim() == "&nbsp;")
                        {
                            if (this.sgv1.Rows[i].Cells[0].Text != this.sgv1.Rows[i + 1].Cells[0].Text)
                                this.sgv1.Rows[i].Cells[1].Text = "<font style='font-weight:bold'>小计</font>";
                        }
                    }
                    // The last row is the grand total. Its label goes in column 1 when that cell
                    // is empty; otherwise it overwrites the text of column 0.
                    if (this.sgv1.Rows[this.sgv1.Rows.Count - 1].Cells[1].Text.Trim() == "&nbsp;")
                    {
                        this.sgv1.Rows[this.sgv1.Rows.Count - 1].Cells[1].Text = "<font style='font-weight:bold'>合计</font>";
                    }
                    else
                    {
                        this.sgv1.Rows[this.sgv1.Rows.Count - 1].Cells[0].Text = "<font style='font-weight:bold'>合计</font>";
                    }
                }
            }
            else
            {
                // Same total labelling as above, but without merging or subtotals.
                if (this.sgv1.Rows.Count > 0)
                {
                    if (this.sgv1.Rows[this.sgv1.Rows.Count - 1].Cells[1].Text.Trim() == "&nbsp;")
                    {
                        this.sgv1.Rows[this.sgv1.Rows.Count - 1].Cells[1].Text = "<font style='font-weight:bold'>合计</font>";
                    }
                    else
                    {
                        this.sgv1.Rows[this.sgv1.Rows.Count - 1].Cells[0].Text = "<font style='font-weight:bold'>合计</font>";
                    }
                }
            }
        }

        /// <summary>
        /// The top-level split is on the full-width comma. With exactly two parts, InitTxtConChild
        /// renders each part in turn, and both append rows to the same table. Three or more parts
        /// render nothing. Text without a full-width comma is passed on whole as one part.
        /// </summary>
        public void InitTxtCon(string txt_Con)
        {
            if (txt_Con.Contains("，"))
            {
                string[] StrCons = txt_Con.Split('，');
                if (StrCons.Length == 2)
                {
                    InitTxtConChild(StrCons[0]);
                    InitTxtConChild(StrCons[1]);
                }
            }
            else
            {
                InitTxtConChild(txt_Con);
            }
        }

        /// <summary>
        /// Lays out an ASCII-comma list as alternating label and value cells, six cells (three
        /// pairs) per table row. Labels are 13% wide, right aligned and bold, with a full-width
        /// colon appended. Values are 20% wide and left aligned. All text is HTML-encoded. Text
        /// with no ASCII comma adds nothing to the table.
        /// </summary>
        public void InitTxtConChild(string txt_Con)
        {
            TableRow row = null;
            TableCell cell = null;
            if (txt_Con.Contains(","))
            {
                string[] StrCons = txt_Con.Split(',');
                for (int i = 0; i < StrCons.Length; i++)
                {
                    // A new row starts at index 0, 6, 12 and so on, so each row holds items i to
                    // i+5.
                    if (i % 6 == 0)
                    {
                        row = new TableRow();
                    }
                    // Every item except the last alternates by position: an even index makes a
                    // label cell and an odd index makes a value cell.
                    if (i != StrCons.Length - 1)
                    {
                        if (i % 2 == 0)
                        {
                            cell = new TableCell();
                            cell.Width = Unit.Percentage(13.0);
                            cell.Text = Server.HtmlEncode(StrCons[i]) + "：";
                            cell.HorizontalAlign = HorizontalAlign.Right;
                            cell.Font.Bold = true;
                            row.Cells.Add(cell);
                            Table_TxtCon.Rows.Add(row);
                        }
                        else
                        {
                            cell = new TableCell();
                            cell.Width = Unit.Percentage(20.0);
                            cell.Text = Server.HtmlEncode(StrCons[i]);
                            cell.HorizontalAlign = HorizontalAlign.Left;
                            row.Cells.Add(cell);
                            Table_TxtCon.Rows.Add(row);
                        }
                    }
                    else
                    {
                        // The last item is always rendered as a value cell, even when it falls on
                        // an even index.
                        cell = new TableCell();
                        cell.Width = Unit.Percentage(20.0);
                        cell.Text = Server.HtmlEncode(StrCons[i]);
                        cell.HorizontalAlign = HorizontalAlign.Left;
                        row.Cells.Add(cell);
                        // When the item count is not a multiple of six, a blank cell with
                        // ColumnSpan 6 - count % 6 fills out the last row. Example: "a,1,b,2" has
                        // 4 items, so its row gets label, value, label, value and then a filler
                        // spanning 2 columns.
                        if (StrCons.Length % 6 != 0)
                        {
                            cell = new TableCell();
                            cell.ColumnSpan = 6 - StrCons.Length % 6;
                            row.Cells.Add(cell);
                            Table_TxtCon.Rows.Add(row);
                        }
                        else
                            Table_TxtCon.Rows.Add(row);
                    }
                }
            }

        }

        /// <summary>
        /// Merges vertically adjacent cells in column cellNum whose Text is equal. The first row of
        /// each run keeps its cell with RowSpan set to the run length t; the cells of the following
        /// rows are hidden. It needs at least two rows to change anything. It is static and works
        /// on any GridView passed in.
        /// </summary>
        public static void GroupRows(GridView GridView1, int cellNum)
        {
            //一次性合并相邻的单元格，实际上是把相邻相同的单元格内容和样式设置成一样 
            int i = 0;
            int t = 1;
            // i always points at the start of the next run, because the inner loop breaks on the
            // first differing row and leaves i there. Trace with column values A,A,B: the run
            // starts at row 0; row 1 is equal, so it is hidden and t=2; row 2 differs, so row 0
            // gets RowSpan 2 and i stays 2. The outer test 2 < 2 then fails, and row 2 keeps its
            // single cell.
            while (i < GridView1.Rows.Count - 1)
            {
                GridViewRow gvrow = GridView1.Rows[i];
                i = i + 1;

                for (; i < GridView1.Rows.Count; i++)
                {
                    GridViewRow gvNextRow = GridView1.Rows[i];
                    //GridView RowSpan属性的使用
                    //相邻列的内容一样，则当前列隐藏，上一列的RowSpan += 1 
                    if (gvrow.Cells[cellNum].Text == gvNextRow.Cells[cellNum].Text)
                    {
                        // A hidden cell is not rendered, so the spanning cell above takes its
                        // place.
                        gvNextRow.Cells[cellNum].Visible = false;
                        t++;
                    }
                    else
                    {
                        gvrow.Cells[cellNum].RowSpan = t;
                        // t goes back to 1 so the next run counts from its own first row.
                        t = 1;
                        break;
                    }
                    // When a run reaches the last row, no differing row ever breaks the loop, so
                    // the span is set here. With A,A: row 1 is hidden, t=2, i is the last index,
                    // and row 0 gets RowSpan 2.
                    if (i == GridView1.Rows.Count - 1)
                    {
                        gvrow.Cells[cellNum].RowSpan = t;
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the grid header with a two-row header driven by strHeader. Only the header row
        /// is changed; data rows return at once. The existing header cells are cleared and rebuilt
        /// in order: the leading caption cells with rowspan 2, then group cells for dispensing
        /// (摆药), returns (退药) and total (合计) with colspans, then one cell per data column under
        /// those groups. The total cell's text closes the header cell and row and opens a new row,
        /// so every cell added after it renders in the second header row.
        /// </summary>
        protected void sgv1_RowCreated(object sender, GridViewRowEventArgs e)
        {
            if (strHeader != "")
            {
                // Captions containing the drug-name label get layouts with a unit column. When the
                // second caption is the purchase-price label, purchase amount columns are added
                // too.
                if (strHeader.Contains("药品名称"))
                {
                    if (e.Row.RowType != DataControlRowType.Header)
                        return;
                    TableCellCollection chchCells = e.Row.Cells;
                    chchCells.Clear();
                    // A caption with exactly one ASCII comma gives two leading columns. Anything
                    // else is used whole as a single leading column.
                    if (strHeader.Contains(",") && strHeader.Split(',').Length == 2)
                    {
                        string[] cellstr = strHeader.Split(',');
                        chchCells.Add(new TableHeaderCell());
                        // Purchase-price layout: 2 leading cells, then groups of 5, 4 and 4
                        // columns. These match the 13 second-row cells added at indexes 5 to 17:
                        // unit, then quantity, purchase amount, fee and receivable under
                        // dispensing, and the same four under returns and under total.
                        if (cellstr[1] == "进货价")
                        {
                            chchCells[0].Attributes.Add("rowspan", "2");
                            chchCells[0].Text = cellstr[0];
                            chchCells[0].Attributes.Add("nowrap", "nowrap");
                            chchCells.Add(new TableHeaderCell());
                            chchCells[1].Attributes.Add("rowspan", "2");
                            chchCells[1].Text = cellstr[1];
                            chchCells[1].Attributes.Add("nowrap", "nowrap");
                            chchCells.Add(new TableHeaderCell());
                            chchCells[2].Attributes.Add("colspan", "5");
                            chchCells[2].Attributes.Add("height", "24px");
                            chchCells[2].Text = "摆药";
                            chchCells.Add(new TableHeaderCell());
                            chchCells[3].Attributes.Add("colspan", "4");
                            chchCells[3].Attributes.Add("height", "24px");
                            chchCells[3].Text = "退药";
                            chchCells.Add(new TableHeaderCell());
                            chchCells[4].Attributes.Add("colspan", "4");
                            // The leading cells span both header rows, while the total group cell
                            // spans only the first.
                            chchCells[4].Attributes.Add("rowspan", "1");
                            chchCells[4].Attributes.Add("height", "24px");
                            // The embedded "</th></tr><tr>" ends the first header row inside this
                            // cell's text. This is what moves the cells added after it into a
                            // second row.
                            chchCells[4].Text = "合计</th></tr><tr>";
                            chchCells.Add(new TableHeaderCell());
                            chchCells[5].Text = "单位";
                            chchCells[5].Attributes.Add("nowrap", "nowrap");
                            chchCells.Add(new TableHeaderCell());
                            chchCells[6].Text = "数量";
                            chchCells[6].Attributes.Add("nowrap", "nowrap");
                            chchCells.Add(new TableHeaderCell());
                            chchCells[7].Text = "进货金额";
                            chchCells[7].Attributes.Add("nowrap", "nowrap");
                            chchCells.Add(new TableHeaderCell());
                            chchCells[8].Text = "费用";
                            chchCells[8].Attributes.Add("nowrap", "nowrap");
                            chchCells.Add(new TableHeaderCell());
                            chchCells[9].Text = "应收费用";
                            chchCells[9].Attributes.Add("nowrap", "nowrap");
                            chchCells.Add(new TableHeaderCell());
                            chchCells[10].Text = "数量";
                            chchCells[10].Attributes.Add("nowrap", "nowrap");
                            chchCells.Add(new TableHeaderCell());
                            chchCells[11].Text = "进货金额";
                            chchCells[11].Attributes.Add("nowrap", "nowrap");
                            chchCells.Add(new TableHeaderCell());
                            chchCells[12].Text = "费用";
                            chchCells[12].Attributes.Add("nowrap", "nowrap");
                            chchCells.Add(new TableHeaderCell());
                            chchCells[13].Text = "应收费用";
                            chchCells[13].Attributes.Add("nowrap", "nowrap");
                            chchCells.Add(new TableHeaderCell());
                            chchCells[14].Text = "数量";
                            chchCells[14].Attributes.Add("nowrap", "nowrap");
                            chchCells.Add(new TableHeaderCell());
                            chchCells[15].Text = "进货金额";
                            chchCells[15].Attributes.Add("nowrap", "nowrap");
                            chchCells.Add(new TableHeaderCell());
                            chchCells[16].Text = "费用";
                            chchCells[16].Attributes.Add("nowrap", "nowrap");
                            chchCells.Add(new TableHeaderCell());
                            chchCells[17].Text = "应收费用";
                            chchCells[17].Attributes.Add("nowrap", "nowrap");
                        }
                        else
                        {
                            // Two-caption layout without purchase columns: groups of 4, 3 and 3
                            // columns over the 10 second-row cells at indexes 5 to 14. The
                            // dispensing group carries unit, quantity, fee and receivable; the
                            // other two groups carry quantity, fee and receivable.
                            chchCells[0].Attributes.Add("rowspan", "2");
                            chchCells[0].Text = cellstr[0];
                            chchCells[0].Attributes.Add("nowrap", "nowrap");
                            chchCells.Add(new TableHeaderCell());
                            chchCells[1].Attributes.Add("rowspan", "2");
                            chchCells[1].Text = cellstr[1];
                            chchCells[1].Attributes.Add("nowrap", "nowrap");
                            chchCells.Add(new TableHeaderCell());
                            chchCells[2].Attributes.Add("colspan", "4");
                            chchCells[2].Attributes.Add("height", "24px");
                            chchCells[2].Text = "摆药";
                            chchCells.Add(new TableHeaderCell());
                            chchCells[3].Attributes.Add("colspan", "3");
                            chchCells[3].Attributes.Add("height", "24px");
                            chchCells[3].Text = "退药";
                            chchCells.Add(new TableHeaderCell());
                            chchCells[4].Attributes.Add("colspan", "3");
                            chchCells[4].Attributes.Add("rowspan", "1");
                            chchCells[4].Attributes.Add("height", "24px");
                            chchCells[4].Text = "合计</th></tr><tr>";
                            chchCells.Add(new TableHeaderCell());
                            chchCells[5].Text = "单位";
                            chchCells[5].Attributes.Add("nowrap", "nowrap");
                            chchCells.Add(new TableHeaderCell());
                            chchCells[6].Text = "数量";
                            chchCells[6].Attributes.Add("nowrap", "nowrap");
                            chchCells.Add(new TableHeaderCell());
                            chchCells[7].Text = "费用";
                            chchCells[7].Attributes.Add("nowrap", "nowrap");
                            chchCells.Add(new TableHeaderCell());
                            chchCells[8].Text = "应收费用";
                            chchCells[8].Attributes.Add("nowrap", "nowrap");
                            chchCells.Add(new TableHeaderCell());
                            chchCells[9].Text = "数量";
                            chchCells[9].Attributes.Add("nowrap", "nowrap");
                            chchCells.Add(new TableHeaderCell());
                            chchCells[10].Text = "费用";
                            chchCells[10].Attributes.Add("nowrap", "nowrap");
                            chchCells.Add(new TableHeaderCell());
                            chchCells[11].Text = "应收费用";
                            chchCells[11].Attributes.Add("nowrap", "nowrap");
                            chchCells.Add(new TableHeaderCell());
                            chchCells[12].Text = "数量";
                            chchCells[12].Attributes.Add("nowrap", "nowrap");
                            chchCells.Add(new TableHeaderCell());
                            chchCells[13].Text = "费用";
                            chchCells[13].Attributes.Add("nowrap", "nowrap");
                            chchCells.Add(new TableHeaderCell());
                            chchCells[14].Text = "应收费用";
                            chchCells[14].Attributes.Add("nowrap", "nowrap");
                        }
                    }
                    else
                    {
                        // Single-caption drug layout: one leading cell, then groups of 4, 3 and 3,
                        // over the 10 second-row cells at indexes 4 to 13.
                        chchCells.Add(new TableHeaderCell());
                        chchCells[0].Attributes.Add("rowspan", "2");
                        chchCells[0].Text = strHeader;
                        chchCells[0].Attributes.Add("nowrap", "nowrap");
                        chchCells.Add(new TableHeaderCell());
                        chchCells[1].Attributes.Add("colspan", "4");
                        chchCells[1].Attributes.Add("height", "24px");
                        chchCells[1].Text = "摆药";
                        chchCells.Add(new TableHeaderCell());
                        chchCells[2].Attributes.Add("colspan", "3");
                        chchCells[2].Attributes.Add("height", "24px");
                        chchCells[2].Text = "退药";
                        chchCells.Add(new TableHeaderCell());
                        chchCells[3].Attributes.Add("colspan", "3");
                        chchCells[3].Attributes.Add("rowspan", "1");
                        chchCells[3].Attributes.Add("height", "24px");
                        chchCells[3].Text = "合计</th></tr><tr>";
                        chchCells.Add(new TableHeaderCell());
                        chchCells[4].Text = "单位";
                        chchCells[4].Attributes.Add("nowrap", "nowrap");
                        chchCells.Add(new TableHeaderCell());
                        chchCells[5].Text = "数量";
                        chchCells[5].Attributes.Add("nowrap", "nowrap");
                        chchCells.Add(new TableHeaderCell());
                        chchCells[6].Text = "费用";
                        chchCells[6].Attributes.Add("nowrap", "nowrap");
                        chchCells.Add(new TableHeaderCell());
                        chchCells[7].Text = "应收费用";
                        chchCells[7].Attributes.Add("nowrap", "nowrap");
                        chchCells.Add(new TableHeaderCell());
                        chchCells[8].Text = "数量";
                        chchCells[8].Attributes.Add("nowrap", "nowrap");
                        chchCells.Add(new TableHeaderCell());
                        chchCells[9].Text = "费用";
                        chchCells[9].Attributes.Add("nowrap", "nowrap");
                        chchCells.Add(new TableHeaderCell());
                        chchCells[10].Text = "应收费用";
                        chchCells[10].Attributes.Add("nowrap", "nowrap");
                        chchCells.Add(new TableHeaderCell());
                        chchCells[11].Text = "数量";
                        chchCells[11].Attributes.Add("nowrap", "nowrap");
                        chchCells.Add(new TableHeaderCell());
                        chchCells[12].Text = "费用";
                        chchCells[12].Attributes.Add("nowrap", "nowrap");
                        chchCells.Add(new TableHeaderCell());
                        chchCells[13].Text = "应收费用";
                        chchCells[13].Attributes.Add("nowrap", "nowrap");
                    }
                }
                else
                {
                    // Captions without the drug-name label get no unit column.
                    if (e.Row.RowType != DataControlRowType.Header)
                        return;
                    TableCellCollection chchCells = e.Row.Cells;
                    chchCells.Clear();
                    if (strHeader.Contains(",") && strHeader.Split(',').Length == 2)
                    {
                        // Two captions: groups of 3, 3 and 2 columns. The 8 second-row cells at
                        // indexes 5 to 12 give quantity, fee and receivable for dispensing and for
                        // returns, then fee and receivable for the total.
                        string[] cellstr = strHeader.Split(',');
                        chchCells.Add(new TableHeaderCell());
                        chchCells[0].Attributes.Add("rowspan", "2");
                        chchCells[0].Text = cellstr[0];
                        chchCells[0].Attributes.Add("nowrap", "nowrap");
                        chchCells.Add(new TableHeaderCell());
                        chchCells[1].Attributes.Add("rowspan", "2");
                        chchCells[1].Text = cellstr[1];
                        chchCells[1].Attributes.Add("nowrap", "nowrap");
                        chchCells.Add(new TableHeaderCell());
                        chchCells[2].Attributes.Add("colspan", "3");
                        chchCells[2].Attributes.Add("height", "24px");
                        chchCells[2].Text = "摆药";
                        chchCells.Add(new TableHeaderCell());
                        chchCells[3].Attributes.Add("colspan", "3");
                        chchCells[3].Attributes.Add("height", "24px");
                        chchCells[3].Text = "退药";
                        chchCells.Add(new TableHeaderCell());
                        chchCells[4].Attributes.Add("colspan", "2");
                        chchCells[4].Attributes.Add("rowspan", "1");
                        chchCells[4].Attributes.Add("height", "24px");
                        chchCells[4].Text = "合计</th></tr><tr>";
                        chchCells.Add(new TableHeaderCell());
                        chchCells[5].Text = "数量";
                        chchCells[5].Attributes.Add("nowrap", "nowrap");
                        chchCells.Add(new TableHeaderCell());
                        chchCells[6].Text = "费用";
                        chchCells[6].Attributes.Add("nowrap", "nowrap");
                        chchCells.Add(new TableHeaderCell());
                        chchCells[7].Text = "应收费用";
                        chchCells[7].Attributes.Add("nowrap", "nowrap");
                        chchCells.Add(new TableHeaderCell());
                        chchCells[8].Text = "数量";
                        chchCells[8].Attributes.Add("nowrap", "nowrap");
                        chchCells.Add(new TableHeaderCell());
                        chchCells[9].Text = "费用";
                        chchCells[9].Attributes.Add("nowrap", "nowrap");
                        chchCells.Add(new TableHeaderCell());
                        chchCells[10].Text = "应收费用";
                        chchCells[10].Attributes.Add("nowrap", "nowrap");
                        chchCells.Add(new TableHeaderCell());
                        chchCells[11].Text = "费用";
                        chchCells[11].Attributes.Add("nowrap", "nowrap");
                        chchCells.Add(new TableHeaderCell());
                        chchCells[12].Text = "应收费用";
                        chchCells[12].Attributes.Add("nowrap", "nowrap");
                    }
                    else
                    {
                        // Single caption: groups of 3, 3 and 3, with the 9 second-row cells at
                        // indexes 4 to 12 giving quantity, fee and receivable for each group.
                        chchCells.Add(new TableHeaderCell());
                        chchCells[0].Attributes.Add("rowspan", "2");
                        chchCells[0].Text = strHeader;
                        chchCells[0].Attributes.Add("nowrap", "nowrap");
                        chchCells.Add(new TableHeaderCell());
                        chchCells[1].Attributes.Add("colspan", "3");
                        chchCells[1].Attributes.Add("height", "24px");
                        chchCells[1].Text = "摆药";
                        chchCells.Add(new TableHeaderCell());
                        chchCells[2].Attributes.Add("colspan", "3");
                        chchCells[2].Attributes.Add("height", "24px");
                        chchCells[2].Text = "退药";
                        chchCells.Add(new TableHeaderCell());
                        chchCells[3].Attributes.Add("colspan", "3");
                        chchCells[3].Attributes.Add("rowspan", "1");
                        chchCells[3].Attributes.Add("height", "24px");
                        chchCells[3].Text = "合计</th></tr><tr>";
                        chchCells.Add(new TableHeaderCell());
                        chchCells[4].Text = "数量";
                        chchCells[4].Attributes.Add("nowrap", "nowrap");
                        chchCells.Add(new TableHeaderCell());
                        chchCells[5].Text = "费用";
                        chchCells[5].Attributes.Add("nowrap", "nowrap");
                        chchCells.Add(new TableHeaderCell());
                        chchCells[6].Text = "应收费用";
                        chchCells[6].Attributes.Add("nowrap", "nowrap");
                        chchCells.Add(new TableHeaderCell());
                        chchCells[7].Text = "数量";
                        chchCells[7].Attributes.Add("nowrap", "nowrap");
                        chchCells.Add(new TableHeaderCell());
                        chchCells[8].Text = "费用";
                        chchCells[8].Attributes.Add("nowrap", "nowrap");
                        chchCells.Add(new TableHeaderCell());
                        chchCells[9].Text = "应收费用";
                        chchCells[9].Attributes.Add("nowrap", "nowrap");
                        chchCells.Add(new TableHeaderCell());
                        chchCells[10].Text = "数量";
                        chchCells[10].Attributes.Add("nowrap", "nowrap");
                        chchCells.Add(new TableHeaderCell());
                        chchCells[11].Text = "费用";
                        chchCells[11].Attributes.Add("nowrap", "nowrap");
                        chchCells.Add(new TableHeaderCell());
                        chchCells[12].Text = "应收费用";
                        chchCells[12].Attributes.Add("nowrap", "nowrap");
                    }
                }
            }
        }
    }
}
