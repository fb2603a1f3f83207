/*
 * Shows a drug stock statistics report for the logged-in hospital. On the first request Page_Load
 * reads six posted fields, stores them in hid_Data joined by "!", and calls BindData. BindData
 * loads the table from Stat_Drug.Get_Drug_Stock_Master, adds a share column for drug-class
 * reports, binds sgv1, then merges repeated first-column cells and labels subtotal and total rows.
 * Page changes split hid_Data back into the six values and call BindData again, so the grid is
 * rebuilt on every page change. InitTxtCon lays out the condition text as label/value pairs above
 * the grid.
 */
#region using
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Linq;
using BLL.Stat;
#endregion

namespace Web.Stat
{
    public partial class Stat_Drug_Stock_Show : System.Web.UI.Page
    {
        /// <summary>
        /// These six fields hold the query parameters; Page_Load fills them from the post, and
        /// sgv1_PageIndexChanging fills them from hid_Data.
        /// </summary>
        private string strFormStitle = "";
        private string strFormHospitalID = "";
        private string strFormCon = "";
        private string strFormSItem = "";
        private string strFormGroup = "";
        private string strFormStrCondition = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            HisControl.HisLogin.ChkSession("");

            sgv1.Attributes.Add("style", "white-space:wrap;word-break:keep-all;word-wrap:normal");
            TitleTool1.Add("药品库存统计", "");

            if (!IsPostBack)
            {

                // All six fields must be posted, otherwise nothing is bound and the grid stays
                // empty.
                if (Request.Form["tb_Form_Stitle"] != null &&
                    Request.Form["tb_Form_HospitalID"] != null &&
                    Request.Form["tb_Form_Con"] != null &&
                    Request.Form["tb_Form_SItem"] != null &&
                    Request.Form["tb_Form_Group"] != null &&
                    Request.Form["tb_Form_StrCondition"] != null)
                {
                    strFormStitle = Request.Form["tb_Form_Stitle"].ToString();
                    // The hospital comes from the session, not from the posted value, though the
                    // posted field must still be present.
                    strFormHospitalID = HisControl.HisLogin.SessionHospitalID();
                    strFormCon = Request.Form["tb_Form_Con"].ToString();
                    strFormSItem = Request.Form["tb_Form_SItem"].ToString();
                    strFormGroup = Request.Form["tb_Form_Group"].ToString();
                    strFormStrCondition = Request.Form["tb_Form_StrCondition"].ToString();

                    // The order here must match the indexes sgv1_PageIndexChanging reads after
                    // splitting on "!".
                    hid_Data.Value = strFormStitle +
                         "!" + strFormHospitalID +
                         "!" + strFormCon +
                         "!" + strFormSItem +
                         "!" + strFormGroup +
                         "!" + strFormStrCondition;

                    BindData(strFormStitle,
                        strFormHospitalID,
                        strFormCon,
                        strFormSItem,
                        strFormGroup,
                        strFormStrCondition);
                }
            }
        }

        /// <summary>
        /// 绑定数据方法
        /// </summary>
        /// <param name="strFormStitle"></param>
        /// <param name="strFormHospitalID"></param>
        /// <param name="strFormCon"></param>
        /// <param name="strFormSItem"></param>
        /// <param name="strFormGroup"></param>
        /// <param name="strFormStrCondition"></param>
        private void BindData(string strFormStitle,
                        string strFormHospitalID,
                        string strFormCon,
                        string strFormSItem,
                        string strFormGroup,
                        string strFormStrCondition)
        {
            // An empty title falls back to the default report name; any other title is
            // HTML-encoded before display.
            if (strFormStitle == "")
            {
                Lb_Title.Text = "药品库存统计";
            }
            else
            {
                Lb_Title.Text = HttpUtility.HtmlEncode(strFormStitle);
            }

            InitTxtCon(strFormStrCondition);
            string SQL = "";
            DataTable dt = Stat_Drug.Get_Drug_Stock_Master(strFormHospitalID,
                        strFormCon,
                        strFormSItem,
                        strFormGroup, out SQL);

            // For drug-class reports the last row is treated as the total row, so the sum and the
            // per-row shares cover only the rows before it.
            if (strFormSItem.ToUpper() == "DRUGCLASS" && dt.Rows.Count > 1)
            {
                decimal totalNum = 0;
                for (int i = 0; i < dt.Rows.Count - 1; i++)
                {
                    totalNum = totalNum + decimal.Parse(dt.Rows[i]["数量"].ToString());
                }

                dt.Columns.Add("所占百分比");
                for (int j = 0; j < dt.Rows.Count - 1; j++)
                {
                    // Each share is rounded to two decimals before multiplying by 100, so it is a
                    // whole percent. For example, with quantities 30 and 10 the total is 40, and
                    // 30/40 = 0.75 gives "75.00%".
                    dt.Rows[j]["所占百分比"] = ((Math.Round(decimal.Parse(dt.Rows[j]["数量"].ToString()) / totalNum, 2)) * 100).ToString() + "%";
                }
                // The total row is set to "100%" directly rather than computed.
                dt.Rows[dt.Rows.Count - 1]["所占百分比"] = "100%";
            }

            sgv1.DataSource = dt;
            // Keeps the SQL returned by the data layer in a hidden field on the page.
            hid_Sql.Value = SQL;
            sgv1.DataBind();

            //启动分页
            if (dt.Rows.Count > 5000)
            {
                // More than 5000 rows raises the page flag in a hidden field.
                Hidden_PageFlag.Value = "1";
            }

            //基于某字段数据排序
            if (strFormSItem.ToUpper() == "DRUGNAME" || strFormGroup.ToUpper() == "DRUGNAME")
            {
                // When drug name is the item or the group, the method returns here, so no cell
                // merging and no subtotal or total labels are applied.
                Hidden_SortFlag.Value = "1";
                return;
            }
            else
            {
                // Merges runs of equal text in the first column.
                GroupRows(sgv1, 0);
            }

            if (sgv1.Rows.Count > 0)
            {
                // The loop stops at the second-to-last row because each row is compared with the
                // next one. A row with a blank second cell (which GridView renders as "&nbsp;")
                // whose first cell differs from the next row's first cell is the last row of a
                // group and gets the subtotal label.
                for (int i = 0; i <= sgv1.Rows.Count - 2; i++)
                {
                    if (sgv1.Rows[i].Cells[1].Text.Trim() == "&nbsp;" &&
                        sgv1.Rows[i].Cells[0].Text != sgv1.Rows[i + 1].Cells[0].Text)
                    {
                        sgv1.Rows[i].Cells[1].Text = "<font style='font-weight:bold'>小计</font>";
                    }
                }

                if (sgv1.AllowPaging)
                {
                    // With paging on, the total label is placed only on the last page, on its
                    // final row.
                    if (sgv1.PageCount == sgv1.PageIndex + 1)        //如果是最后一页
                    {
                        // If the second cell is blank, the label goes there; otherwise it replaces
                        // the first cell.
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
                else
                {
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
        /// Runs only when the text contains a comma. Items alternate between label and value, six
        /// cells to a row, so each row holds three pairs.
        /// </summary>
        public void InitTxtCon(string txt_Con)
        {
            TableRow tr = null;
            TableCell tc = null;
            if (txt_Con.Contains(","))
            {
                string[] Con = txt_Con.Split(',');
                for (int i = 0; i < Con.Length; i++)
                {
                    // A new row starts every six items.
                    if (i % 6 == 0)
                    {
                        tr = new TableRow();
                    }
                    if (i != Con.Length - 1)
                    {
                        // Even positions are bold, right-aligned labels followed by "："; odd
                        // positions are left-aligned values.
                        if (i % 2 == 0)
                        {
                            tc = new TableCell();
                            tc.Width = Unit.Percentage(13);
                            tc.Text = HttpUtility.HtmlEncode(Con[i]) + "：";
                            tc.HorizontalAlign = HorizontalAlign.Right;
                            tc.Font.Bold = true;
                            tr.Cells.Add(tc);
                            Table_TxtCon.Rows.Add(tr);
                        }
                        else
                        {
                            tc = new TableCell();
                            tc.Width = Unit.Percentage(20);
                            tc.Text = HttpUtility.HtmlEncode(Con[i]);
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
                        tc.Text = HttpUtility.HtmlEncode(Con[i]);
                        tc.HorizontalAlign = HorizontalAlign.Left;
                        tr.Cells.Add(tc);
                        if (Con.Length % 6 != 0)
                        {
                            tc = new TableCell();
                            // Pads the final row to six columns. For example, 8 items fill one row
                            // with six cells and leave two on the next, so the pad cell spans 4.
                            tc.ColumnSpan = 6 - Con.Length % 6;
                            tr.Cells.Add(tc);
                            Table_TxtCon.Rows.Add(tr);
                        }
                        else { Table_TxtCon.Rows.Add(tr); }
                    }
                }
            }
        }
        /// <summary>
        /// GridView相邻行去重
        /// </summary>
        /// <param name="GridView1"></param>
        /// <param name="cellNum"></param>
        public static void GroupRows(GridView GridView1, int cellNum)
        {
            // Hides the cell in each later row of a run and sets RowSpan on the run's first row.
            // For example, texts A, A, B give row 0 a RowSpan of 2 and hide row 1's cell; row 2 is
            // left as is.
            int i = 0;  //行索引
            int rowSpanNum = 1;  //需合并单元格数
            while (i < GridView1.Rows.Count - 1)
            {
                GridViewRow oldRow = GridView1.Rows[i];
                i++;
                for (; i < GridView1.Rows.Count; i++)
                {
                    GridViewRow currentRow = GridView1.Rows[i];
                    // Hidden cells keep their Text, so the next run is still compared against the
                    // visible first row of the current run.
                    if (oldRow.Cells[cellNum].Text == currentRow.Cells[cellNum].Text)
                    {
                        currentRow.Cells[cellNum].Visible = false;
                        rowSpanNum++;
                    }
                    else
                    {
                        oldRow.Cells[cellNum].RowSpan = rowSpanNum;
                        rowSpanNum = 1;
                        break;
                    }
                    // A run that reaches the last row never hits the break, so its RowSpan is set
                    // here.
                    if (i == GridView1.Rows.Count - 1)
                    {
                        oldRow.Cells[cellNum].RowSpan = rowSpanNum;
                    }
                }
            }
        }

        /// <summary>
        /// 换页操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void sgv1_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            // The page index is set before rebinding so the new page is the one rendered.
            sgv1.PageIndex = e.NewPageIndex;

            //数据绑定记录
            if (hid_Data.Value.Contains("!"))
            {
                string[] ary = hid_Data.Value.Split('!');
                // BindData is called again only when the split gives exactly six parts.
                if (ary.Length == 6)
                {
                    strFormStitle = ary[0];
                    strFormHospitalID = ary[1];
                    strFormCon = ary[2];
                    strFormSItem = ary[3];
                    strFormGroup = ary[4];
                    strFormStrCondition = ary[5];

                    BindData(strFormStitle,
                        strFormHospitalID,
                        strFormCon,
                        strFormSItem,
                        strFormGroup,
                        strFormStrCondition);
                }
            }
        }
        protected void sgv1_RowCreated(object sender, GridViewRowEventArgs e)
        {
            if (DataControlRowType.Pager == e.Row.RowType)
            {
                // Lets the pager cell span 20 columns so it stretches across the grid.
                e.Row.Cells[0].ColumnSpan = 20;
            }
        }
    }
}
