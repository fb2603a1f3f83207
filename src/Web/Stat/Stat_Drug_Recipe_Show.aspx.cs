/*
 * Renders a drug prescription dispensing statistics result page from values posted by a separate
 * query form. Page_Load checks the session and, on the first request only, calls BindData.
 * BindData reads the posted title, filter clauses and grouping keys, passes them to
 * Stat_Drug.Get_Recipe, binds the returned rows, merges repeated first-column values and labels
 * subtotal and total rows. Get_Recipe also returns, through ref parameters, the item caption that
 * sgv1_RowCreated reads while DataBind builds the two-row header, and the query text kept in a
 * hidden field. InitTxtCon lays the posted filter description out as a label/value table above the
 * grid.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using YYControls;
using BLL.Stat;
using HisControl;

namespace Web.Stat
{
    /// <summary>
    /// Code-behind for the result page; the private strings carry state from BindData to
    /// sgv1_RowCreated within a single request.
    /// </summary>
    public class Stat_Drug_Recipe_Show : System.Web.UI.Page
    {
        /// <summary>
        /// Server controls that ASP.NET binds by ID to the elements declared on the page.
        /// </summary>
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected Web.UserCtrl.TitleTool TitleTool1;
        protected Label Lb_Title;
        protected Table Table_TxtCon;
        protected SmartGridView sgv1;
        protected HiddenField Hidden_strItem;
        protected HiddenField hid_Sql;

        /// <summary>
        /// strItem is filled by Get_Recipe and decides the header shape: empty leaves the grid's
        /// own header, a two-part comma list gives two caption columns, anything else gives one.
        /// sItem and sGroup keep the posted grouping keys so the header handler can test them for
        /// DRUGCODE and WHOLESALEPRICE. A new page instance serves each request, so all three start
        /// empty every time.
        /// </summary>
        private string strItem = ""; private string sItem = ""; private string sGroup = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs first, ahead of any control setup or data query.
            HisLogin.ChkSession("");



            //加导航路径
            TitleTool1.Add("药品处方发药统计结果", "");


            // Lets grid text wrap while keep-all stops breaks between characters inside a word, so
            // cells wrap at spaces or punctuation.
            sgv1.Attributes.Add("style", "white-space:wrap;word-break:keep-all;word-wrap:normal");
            // Data is only fetched and bound on the first request; on a postback BindData is not
            // called, strItem stays empty, and sgv1_RowCreated leaves any header it sees
            // unchanged.
            if (!IsPostBack)
            {

                BindData();
            }
        }

        /// <summary>
        /// Reads the posted query, binds sgv1, then post-processes the bound rows; the order query,
        /// bind, GroupRows, labels matters because each step works on the output of the one before.
        /// </summary>
        public void BindData()
        {
            // All eight fields must be posted; if any is missing nothing is queried or bound.
            // Txt_Form_HospitalID must be present, but the hospital actually used is taken from
            // the session below.
            if (Request.Form["Txt_Form_Stitle"] != null && Request.Form["Txt_Form_HospitalID"] != null && Request.Form["Txt_Form_Con"] != null &&
      Request.Form["Txt_Form_SItem"] != null && Request.Form["Txt_Form_Group"] != null && Request.Form["Txt_Form_TxtCon"] != null &&
      Request.Form["Txt_Form_sRecipeWhere"] != null && Request.Form["Txt_Form_sReRecipeWhere"] != null)
            {
                //初始化条件信息
                InitTxtCon(Request.Form["Txt_Form_TxtCon"].ToString());
                // A blank or whitespace-only posted title falls back to the fixed caption; a
                // non-blank one is HTML-encoded because Label.Text is written out as markup.
                string stitle = Request.Form["Txt_Form_Stitle"].ToString().Trim();
                if (stitle != "")
                    Lb_Title.Text = HttpUtility.HtmlEncode(stitle);
                else
                    Lb_Title.Text = "药品处方发药统计";
                // The hospital filter comes from the logged-in session, not from the posted field.
                string hospitalId = HisControl.HisLogin.SessionHospitalID();
                string con_where = Request.Form["Txt_Form_Con"].ToString();
                // Stored in fields rather than locals so the header handler, which runs during
                // DataBind, can read them.
                sItem = Request.Form["Txt_Form_SItem"].ToString();
                sGroup = Request.Form["Txt_Form_Group"].ToString();
                string sRecipeWhere = Request.Form["Txt_Form_sRecipeWhere"].ToString();
                string sReRecipeWhere = Request.Form["Txt_Form_sReRecipeWhere"].ToString();

                string sql = "";
                // Get_Recipe runs before DataBind, so strItem already holds the caption when the
                // header row is created; sql receives the generated query text.
                sgv1.DataSource = Stat_Drug.Get_Recipe(hospitalId, con_where, sItem, sGroup, sRecipeWhere, sReRecipeWhere, ref strItem, ref sql);
                // Keeps the query text on the page so it travels back with the next postback.
                this.hid_Sql.Value = sql;
                sgv1.DataBind();


                // Merges equal values in column 0. GroupRows only hides cells and sets RowSpan
                // without changing Text, so the comparisons below still see each row's own column
                // 0 value.
                GroupRows(sgv1, 0);
                //小计和合计
                if (this.sgv1.Rows.Count > 0)
                {
                    // Stops one row early because each row is compared with the next. A row whose
                    // second column renders empty ("&nbsp;") and whose first column differs from
                    // the next row's closes its group and becomes a subtotal (小计). Example: (X,a),
                    // (X,b), (X,empty), (Y,c) gives row 2 the subtotal label because X differs
                    // from Y.
                    for (int i = 0; i < this.sgv1.Rows.Count - 1; i++)
                    {
                        if (this.sgv1.Rows[i].Cells[1].Text.Trim() == "&nbsp;" && this.sgv1.Rows[i].Cells[0].Text != this.sgv1.Rows[i + 1].Cells[0].Text)
                            this.sgv1.Rows[i].Cells[1].Text = "<font style='font-weight:bold'>小计</font>";
                    }
                    // The last row is the grand total (合计): if its second column is empty the
                    // label goes there, otherwise it replaces the first column's text.
                    if (this.sgv1.Rows[this.sgv1.Rows.Count - 1].Cells[1].Text.Trim() == "&nbsp;")
                        this.sgv1.Rows[this.sgv1.Rows.Count - 1].Cells[1].Text = "<font style='font-weight:bold'>合计</font>";
                    else
                        this.sgv1.Rows[this.sgv1.Rows.Count - 1].Cells[0].Text = "<font style='font-weight:bold'>合计</font>";


                }
            }

        }

        /// <summary>
        /// Builds the filter summary table from a comma list of alternating labels and values, six
        /// entries (three pairs) per table row. A string with no comma adds nothing.
        /// </summary>
        public void InitTxtCon(string txt_Con)
        {
            TableRow trow = null;
            TableCell tcell = null;
            if (txt_Con.Contains(','))
            {
                // HtmlEncode leaves commas alone, so encoding first keeps the same split points
                // while escaping the text later assigned to cell Text.
                string[] con_str_arr = HttpUtility.HtmlEncode(txt_Con).Split(',');

                for (int i = 0; i < con_str_arr.Length; i++)
                {
                    // A new row starts at entries 0, 6, 12 and so on.
                    if (i % 6 == 0)
                        trow = new TableRow();
                    // Every entry but the last is styled by its position; the last is always
                    // treated as a value.
                    if (i != con_str_arr.Length - 1)
                    {
                        // Even positions are labels: bold, right-aligned, 13% wide, followed by a
                        // full-width colon. Odd positions are 20% wide values, so three pairs fill
                        // 99% of the row.
                        if (i % 2 == 0)
                        {
                            tcell = new TableCell();
                            tcell.Width = Unit.Percentage(13);
                            tcell.Text = con_str_arr[i] + "：";
                            tcell.HorizontalAlign = HorizontalAlign.Right;
                            tcell.Font.Bold = true;
                            trow.Cells.Add(tcell);

                            // The current row is added to the table again after each cell is
                            // placed.
                            this.Table_TxtCon.Rows.Add(trow);
                        }
                        else
                        {
                            tcell = new TableCell();
                            tcell.Width = Unit.Percentage(20);
                            tcell.Text = con_str_arr[i];
                            tcell.HorizontalAlign = HorizontalAlign.Left;
                            trow.Cells.Add(tcell);

                            this.Table_TxtCon.Rows.Add(trow);
                        }
                    }
                    else
                    {

                        // Final entry: rendered as a value cell whatever its position.
                        tcell = new TableCell();
                        tcell.Width = Unit.Percentage(20);
                        tcell.Text = con_str_arr[i];
                        tcell.HorizontalAlign = HorizontalAlign.Left;
                        trow.Cells.Add(tcell);
                        // Pads the last row so it spans six columns like the rows above. Example:
                        // 8 entries leave 2 cells in the second row, 8 % 6 = 2, so the filler
                        // spans 4. With six or fewer entries no filler is added.
                        if (con_str_arr.Length % 6 != 0 && con_str_arr.Length > 6)   //最后空缺的TableCell补齐
                        {
                            tcell = new TableCell();
                            tcell.ColumnSpan = 6 - (con_str_arr.Length % 6);
                            trow.Cells.Add(tcell);
                            this.Table_TxtCon.Rows.Add(trow);
                        }
                        else
                            this.Table_TxtCon.Rows.Add(trow);
                    }
                }
            }
        }

        /// <summary>
        /// Merges runs of equal Text in column cellNum: the first row of a run gets RowSpan equal
        /// to the run length and the later rows have that cell hidden. The outer loop does not
        /// advance index itself; the inner loop leaves it on the first differing row, which starts
        /// the next run.
        /// </summary>
        public static void GroupRows(GridView GridView1, int cellNum)
        {
            for (int index = 0; index < GridView1.Rows.Count - 1; )
            {
                GridViewRow gridViewRow = GridView1.Rows[index];

                index++;
                int span = 1;
                for (; index < GridView1.Rows.Count; index++)
                {
                    GridViewRow nextRow = GridView1.Rows[index];
                    // Trace for A, A, B: row 0 starts the run, row 1 matches and is hidden (span
                    // 2), row 2 differs so row 0 gets RowSpan 2 and the inner loop breaks with
                    // index 2. The outer test 2 < 2 fails, so the lone last row B is left as it
                    // is.
                    if (gridViewRow.Cells[cellNum].Text == nextRow.Cells[cellNum].Text)
                    {
                        nextRow.Cells[cellNum].Visible = false;
                        span++;
                    }
                    else
                    {
                        //设置上一个相同项的项数
                        gridViewRow.Cells[cellNum].RowSpan = span;
                        span = 1;
                        break;
                    }

                    //判断是否是最后的项，并设置项数
                    if (index == GridView1.Rows.Count - 1)
                        gridViewRow.Cells[cellNum].RowSpan = span;
                }
            }
        }

        /// <summary>
        /// Replaces the header row with a two-row header when strItem is set. Data and footer rows
        /// pass through unchanged. The second-row cell count must equal the sum of the group
        /// colspans or the columns will not line up with the data.
        /// </summary>
        protected void sgv1_RowCreated(object sender, GridViewRowEventArgs e)
        {
            //动态生成gridview表头
            if (strItem != "")
            {
                switch (e.Row.RowType)
                {
                    case DataControlRowType.Header: //表头行  
                        TableCellCollection cells = e.Row.Cells;
                        // Removes the header cells the grid generated from the data source before
                        // building new ones.
                        cells.Clear();

                        // Two-caption layout: exactly two comma-separated parts become two leading
                        // columns.
                        if (strItem.Contains(',') && strItem.Split(',').Length == 2)
                        {
                            string[] item = strItem.Split(',');
                            cells.Add(new TableHeaderCell());
                            // rowspan 2 makes each caption cell cover both header rows.
                            cells[0].Attributes.Add("rowspan", "2");
                            cells[0].Text = item[0];
                            cells[0].Attributes.Add("nowrap", "nowrap");

                            cells.Add(new TableHeaderCell());
                            cells[1].Attributes.Add("rowspan", "2");
                            cells[1].Text = item[1];
                            cells[1].Attributes.Add("nowrap", "nowrap");

                            cells.Add(new TableHeaderCell());
                            // A drug-code key adds a unit column (单位) under the dispensed group
                            // (发药). A WHOLESALEPRICE group also adds a purchase amount column
                            // (进货金额) to the dispensed, returned (退药) and total (合计) groups.
                            if (sItem.ToUpper() == "DRUGCODE" || sGroup.ToUpper() == "DRUGCODE")
                            {
                                if (sGroup.ToUpper() == "WHOLESALEPRICE")
                                {
                                    cells[2].Attributes.Add("colspan", "5");
                                    cells[2].Attributes.Add("height", "24px");
                                    cells[2].Text = "发药";

                                    cells.Add(new TableHeaderCell());
                                    cells[3].Attributes.Add("colspan", "4");
                                    cells[3].Attributes.Add("height", "24px");
                                    cells[3].Text = "退药";

                                    cells.Add(new TableHeaderCell());
                                    cells[4].Attributes.Add("colspan", "3");
                                    cells[4].Attributes.Add("height", "24px");
                                    // Cell Text is written without encoding, so this closing
                                    // markup ends the first header row and opens a second one.
                                    // Every cell added after it renders in that second row,
                                    // beneath the group headings.
                                    cells[4].Text = "合计</th></tr><tr>";
                                }
                                else
                                {
                                    cells[2].Attributes.Add("colspan", "4");
                                    cells[2].Attributes.Add("height", "24px");
                                    cells[2].Text = "发药";

                                    cells.Add(new TableHeaderCell());
                                    cells[3].Attributes.Add("colspan", "3");
                                    cells[3].Attributes.Add("height", "24px");
                                    cells[3].Text = "退药";

                                    cells.Add(new TableHeaderCell());
                                    cells[4].Attributes.Add("colspan", "2");
                                    cells[4].Attributes.Add("height", "24px");
                                    cells[4].Text = "合计</th></tr><tr>";
                                }
                            }
                            else
                            {
                                cells[2].Attributes.Add("colspan", "3");
                                cells[2].Attributes.Add("height", "24px");
                                cells[2].Text = "发药";

                                cells.Add(new TableHeaderCell());
                                cells[3].Attributes.Add("colspan", "3");
                                cells[3].Attributes.Add("height", "24px");
                                cells[3].Text = "退药";

                                cells.Add(new TableHeaderCell());
                                cells[4].Attributes.Add("colspan", "2");
                                cells[4].Attributes.Add("height", "24px");
                                cells[4].Text = "合计</th></tr><tr>";
                            }


                            // Second-row cells start at index 5. Their counts match the colspans:
                            // 5+4+3 = 12 (indices 5–16), 4+3+2 = 9 (5–13) and 3+3+2 = 8 (5–12).
                            cells.Add(new TableHeaderCell());
                            cells[5].Text = "次数";
                            cells[5].Attributes.Add("nowrap", "nowrap");

                            cells.Add(new TableHeaderCell());
                            cells[6].Text = "数量";
                            cells[6].Attributes.Add("nowrap", "nowrap");

                            // Same branch conditions as the group headings above, so each branch
                            // adds exactly as many sub-columns as its colspans promise.
                            if (sItem.ToUpper() == "DRUGCODE" || sGroup.ToUpper() == "DRUGCODE")
                            {
                                if (sGroup.ToUpper() == "WHOLESALEPRICE")
                                {
                                    cells.Add(new TableHeaderCell());
                                    cells[7].Text = "单位";
                                    cells[7].Attributes.Add("nowrap", "nowrap");

                                    cells.Add(new TableHeaderCell());
                                    cells[8].Text = "进货金额";
                                    cells[8].Attributes.Add("nowrap", "nowrap");

                                    cells.Add(new TableHeaderCell());
                                    cells[9].Text = "费用";
                                    cells[9].Attributes.Add("nowrap", "nowrap");

                                    cells.Add(new TableHeaderCell());
                                    cells[10].Text = "次数";
                                    cells[10].Attributes.Add("nowrap", "nowrap");

                                    cells.Add(new TableHeaderCell());
                                    cells[11].Text = "数量";
                                    cells[11].Attributes.Add("nowrap", "nowrap");

                                    cells.Add(new TableHeaderCell());
                                    cells[12].Text = "进货金额";
                                    cells[12].Attributes.Add("nowrap", "nowrap");

                                    cells.Add(new TableHeaderCell());
                                    cells[13].Text = "费用";
                                    cells[13].Attributes.Add("nowrap", "nowrap");

                                    cells.Add(new TableHeaderCell());
                                    cells[14].Text = "数量";
                                    cells[14].Attributes.Add("nowrap", "nowrap");

                                    cells.Add(new TableHeaderCell());
                                    cells[15].Text = "进货金额";
                                    cells[15].Attributes.Add("nowrap", "nowrap");

                                    cells.Add(new TableHeaderCell());
                                    cells[16].Text = "费用";
                                    cells[16].Attributes.Add("nowrap", "nowrap");
                                }
                                else
                                {
                                    cells.Add(new TableHeaderCell());
                                    cells[7].Text = "单位";
                                    cells[7].Attributes.Add("nowrap", "nowrap");

                                    cells.Add(new TableHeaderCell());
                                    cells[8].Text = "费用";
                                    cells[8].Attributes.Add("nowrap", "nowrap");

                                    cells.Add(new TableHeaderCell());
                                    cells[9].Text = "次数";
                                    cells[9].Attributes.Add("nowrap", "nowrap");

                                    cells.Add(new TableHeaderCell());
                                    cells[10].Text = "数量";
                                    cells[10].Attributes.Add("nowrap", "nowrap");

                                    cells.Add(new TableHeaderCell());
                                    cells[11].Text = "费用";
                                    cells[11].Attributes.Add("nowrap", "nowrap");

                                    cells.Add(new TableHeaderCell());
                                    cells[12].Text = "数量";
                                    cells[12].Attributes.Add("nowrap", "nowrap");

                                    cells.Add(new TableHeaderCell());
                                    cells[13].Text = "费用";
                                    cells[13].Attributes.Add("nowrap", "nowrap");
                                }
                            }
                            else
                            {
                                cells.Add(new TableHeaderCell());
                                cells[7].Text = "费用";
                                cells[7].Attributes.Add("nowrap", "nowrap");

                                cells.Add(new TableHeaderCell());
                                cells[8].Text = "次数";
                                cells[8].Attributes.Add("nowrap", "nowrap");

                                cells.Add(new TableHeaderCell());
                                cells[9].Text = "数量";
                                cells[9].Attributes.Add("nowrap", "nowrap");

                                cells.Add(new TableHeaderCell());
                                cells[10].Text = "费用";
                                cells[10].Attributes.Add("nowrap", "nowrap");

                                cells.Add(new TableHeaderCell());
                                cells[11].Text = "数量";
                                cells[11].Attributes.Add("nowrap", "nowrap");

                                cells.Add(new TableHeaderCell());
                                cells[12].Text = "费用";
                                cells[12].Attributes.Add("nowrap", "nowrap");
                            }
                        }
                        else
                        {
                            // Single-caption layout: strItem becomes one column spanning both
                            // rows, so every later index is one lower than in the two-caption
                            // layout.
                            cells.Add(new TableHeaderCell());
                            cells[0].Attributes.Add("rowspan", "2");
                            cells[0].Text = strItem;
                            cells[0].Attributes.Add("nowrap", "nowrap");

                            cells.Add(new TableHeaderCell());
                            // The drug-code case widens the dispensed group to four columns to
                            // hold the unit column.
                            if (sItem.ToUpper() == "DRUGCODE" || sGroup.ToUpper() == "DRUGCODE")
                            {
                                cells[1].Attributes.Add("colspan", "4");
                                cells[1].Attributes.Add("height", "24px");
                                cells[1].Text = "发药";
                            }
                            else
                            {
                                cells[1].Attributes.Add("colspan", "3");
                                cells[1].Attributes.Add("height", "24px");
                                cells[1].Text = "发药";
                            }

                            cells.Add(new TableHeaderCell());
                            cells[2].Attributes.Add("colspan", "3");
                            cells[2].Attributes.Add("height", "24px");
                            cells[2].Text = "退药";

                            cells.Add(new TableHeaderCell());
                            cells[3].Attributes.Add("colspan", "2");
                            cells[3].Attributes.Add("height", "24px");
                            // Ends the first header row as in the two-caption layout; the cells
                            // that follow form the second row.
                            cells[3].Text = "合计</th></tr><tr>";


                            cells.Add(new TableHeaderCell());
                            cells[4].Text = "次数";
                            cells[4].Attributes.Add("nowrap", "nowrap");

                            cells.Add(new TableHeaderCell());
                            cells[5].Text = "数量";
                            cells[5].Attributes.Add("nowrap", "nowrap");

                            // Second-row cells start at index 4: with a drug-code key 4+3+2 = 9
                            // cells (indices 4–12), otherwise 3+3+2 = 8 (4–11).
                            if (sItem.ToUpper() == "DRUGCODE" || sGroup.ToUpper() == "DRUGCODE")
                            {
                                cells.Add(new TableHeaderCell());
                                cells[6].Text = "单位";
                                cells[6].Attributes.Add("nowrap", "nowrap");

                                cells.Add(new TableHeaderCell());
                                cells[7].Text = "费用";
                                cells[7].Attributes.Add("nowrap", "nowrap");

                                cells.Add(new TableHeaderCell());
                                cells[8].Text = "次数";
                                cells[8].Attributes.Add("nowrap", "nowrap");

                                cells.Add(new TableHeaderCell());
                                cells[9].Text = "数量";
                                cells[9].Attributes.Add("nowrap", "nowrap");

                                cells.Add(new TableHeaderCell());
                                cells[10].Text = "费用";
                                cells[10].Attributes.Add("nowrap", "nowrap");

                                cells.Add(new TableHeaderCell());
                                cells[11].Text = "数量";
                                cells[11].Attributes.Add("nowrap", "nowrap");

                                cells.Add(new TableHeaderCell());
                                cells[12].Text = "费用";
                                cells[12].Attributes.Add("nowrap", "nowrap");
                            }
                            else
                            {
                                cells.Add(new TableHeaderCell());
                                cells[6].Text = "费用";
                                cells[6].Attributes.Add("nowrap", "nowrap");

                                cells.Add(new TableHeaderCell());
                                cells[7].Text = "次数";
                                cells[7].Attributes.Add("nowrap", "nowrap");

                                cells.Add(new TableHeaderCell());
                                cells[8].Text = "数量";
                                cells[8].Attributes.Add("nowrap", "nowrap");

                                cells.Add(new TableHeaderCell());
                                cells[9].Text = "费用";
                                cells[9].Attributes.Add("nowrap", "nowrap");

                                cells.Add(new TableHeaderCell());
                                cells[10].Text = "数量";
                                cells[10].Attributes.Add("nowrap", "nowrap");

                                cells.Add(new TableHeaderCell());
                                cells[11].Text = "费用";
                                cells[11].Attributes.Add("nowrap", "nowrap");
                            }
                        }
                        // Only the header row is rebuilt; other row types fall through the switch
                        // unchanged.
                        break;
                }
            }
        }
    }
}
