/*
 * Builds a stock statistics report page. On first load it checks the session and reads the posted
 * title, condition and grouping fields. It asks the business layer for the rows and the SQL it
 * used, binds the rows to a grid and keeps the SQL in a hidden field. The posted condition string
 * is laid out as a label/value table. Repeated first-column values in the grid are merged into row
 * spans, and blank second-column cells are labelled as subtotals or as the total.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace Web.Stat
{
    /// <summary>
    /// 物资库存统计
    /// </summary>
    public partial class Stat_Materl_Stock_Show : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            //验证用户是否登陆
            HisControl.HisLogin.ChkSession("");
            sgv1.Attributes.Add("style", "white-space:wrap;word-break:keep-all;word-wrap:normal");
            if (!IsPostBack)
            {
                TitleTool1.Add("物资库存统计", "");//添加标题
                // Runs only on the first request, not on postbacks.
                BindData();
            }
        }
        private void BindData()
        {
            // All six fields must be posted, or nothing is bound and the title stays unset. The
            // hospital ID passed on comes from the session, although tb_Form_HospitalID must still
            // be present.
            if (Request.Form["tb_Form_Stitle"] != null && Request.Form["tb_Form_HospitalID"] != null && Request.Form["tb_Form_Con"] != null && Request.Form["tb_Form_SItem"] != null && Request.Form["tb_Form_Group"] != null && Request.Form["tb_Form_StrCondition"] != null)
            {
                //显示标题
                if (Request.Form["tb_Form_Stitle"].ToString() == "")
                {
                    Lb_Title.Text = "物资库存统计";
                }
                else
                {
                    // The posted title is HTML-encoded before it is placed in the label.
                    Lb_Title.Text = HttpUtility.HtmlEncode(Request.Form["tb_Form_Stitle"].ToString());
                }

                string hospitalID = HisControl.HisLogin.SessionHospitalID();
                string strCon = Request.Form["tb_Form_Con"].ToString();
                string sItem = Request.Form["tb_Form_SItem"].ToString();
                string sGroup = Request.Form["tb_Form_Group"].ToString();
                string strStrCondition = Request.Form["tb_Form_StrCondition"].ToString();
                InitTxtCon(strStrCondition);
                string strSMSql = "";
                // The out parameter receives the SQL the business layer built, which is kept in
                // hid_Sql.
                sgv1.DataSource = BLL.Stat.Stat_Materl.Get_Drug_Stock_Master(hospitalID, strCon, sItem, sGroup, out strSMSql);
                this.hid_Sql.Value = strSMSql;
                sgv1.DataBind();
                // Must follow DataBind, because it works on the rendered grid rows. Cells hidden
                // by merging keep their text, so the subtotal check below still compares the right
                // values.
                GroupRows(sgv1, 0);

                //数据为空时不处理
                if (this.sgv1.Rows.Count > 0)
                {
                    // Stops before the last row, which is handled separately. An empty second cell
                    // (rendered as "&nbsp;") at the end of a first-column group marks that row as
                    // a subtotal.
                    for (int i = 0; i < this.sgv1.Rows.Count - 1; i++)
                    {
                        if (this.sgv1.Rows[i].Cells[1].Text.Trim() == "&nbsp;" && this.sgv1.Rows[i].Cells[0].Text != this.sgv1.Rows[i + 1].Cells[0].Text)
                        {
                            this.sgv1.Rows[i].Cells[1].Text = "<font style='font-weight:bold'>小计</font>";
                        }
                    }
                    // On the last row, the total label goes in the second cell if it is empty, and
                    // otherwise replaces the first cell.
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
        /// 处理查询条件显示
        /// </summary>
        /// <param name="txt_Con"></param>
        public void InitTxtCon(string txt_Con)
        {
            TableRow TRow = null;
            TableCell TCell = null;
            // Without a comma, the condition table stays empty. Items alternate label, value, and
            // every six items start a new row of three pairs.
            if (txt_Con.Contains(','))
            {
                string[] Parray = txt_Con.Split(',');
                for (int i = 0; i < Parray.Length; i++)
                {
                    if ((i % 6) == 0)
                        TRow = new TableRow();
                    if (i != Parray.Length - 1)
                    {
                        // Even positions are bold right-aligned labels with a colon, and odd
                        // positions are values.
                        if (i % 2 == 0)
                        {
                            TCell = new TableCell();
                            TCell.Width = Unit.Percentage(13);
                            TCell.Text = HttpUtility.HtmlEncode(Parray[i]) + "：";
                            TCell.HorizontalAlign = HorizontalAlign.Right;
                            TCell.Font.Bold = true;
                            TRow.Cells.Add(TCell);
                            this.Table_TxtCon.Rows.Add(TRow);
                        }
                        else
                        {
                            TCell = new TableCell();
                            TCell.Width = Unit.Percentage(20);
                            TCell.Text = HttpUtility.HtmlEncode(Parray[i]);
                            TCell.HorizontalAlign = HorizontalAlign.Left;
                            TRow.Cells.Add(TCell);
                            this.Table_TxtCon.Rows.Add(TRow);
                        }
                    }
                    else
                    {
                        // The last item is always drawn as a value, whatever its position. A
                        // spanning cell fills the row's remaining columns. For example, 8 items
                        // gives 8 % 6 = 2, so the filler spans 4 columns.
                        TCell = new TableCell();
                        TCell.Width = Unit.Percentage(20);
                        TCell.Text = HttpUtility.HtmlEncode(Parray[i]);
                        TCell.HorizontalAlign = HorizontalAlign.Left;
                        TRow.Cells.Add(TCell);
                        if ((Parray.Length % 6) != 0)
                        {
                            TCell = new TableCell();
                            TCell.ColumnSpan = 6 - Parray.Length % 6;
                            TRow.Cells.Add(TCell);
                            this.Table_TxtCon.Rows.Add(TRow);
                        }else{
                            this.Table_TxtCon.Rows.Add(TRow);
                        }                        
                    }
                }
            }
        }

        /// <summary>
        /// Merges consecutive equal texts in column cellNum. For example, with A, A, B: row 0 gets
        /// RowSpan 2 and row 1's cell is hidden. With fewer than two rows, nothing happens.
        /// </summary>
        public static void GroupRows(GridView GridView1, int cellNum)
        {
            int i = 0;
            int rowSpanNum = 1;
            while (i < GridView1.Rows.Count - 1)
            {
                GridViewRow gvr = GridView1.Rows[i];
                i++;
                for (; i < GridView1.Rows.Count; i++)
                {
                    GridViewRow dtgrow1 = GridView1.Rows[i];
                    if (gvr.Cells[cellNum].Text == dtgrow1.Cells[cellNum].Text)
                    {
                        dtgrow1.Cells[cellNum].Visible = false;
                        rowSpanNum++;
                    }

                    else
                    {
                        gvr.Cells[cellNum].RowSpan = rowSpanNum;
                        rowSpanNum = 1;
                        break;
                    }
                    // A run that reaches the last row never meets a differing row, so its span is
                    // set here.
                    if (i == GridView1.Rows.Count - 1)
                    {
                        gvr.Cells[cellNum].RowSpan = rowSpanNum;
                    }
                }
            }
        }

    }
}
