/*
 * Builds a depreciation statistics result page from values posted by another form. BindData reads
 * the title, condition text and query parameters from the request, renders the conditions with
 * InitTxtCon, and binds the Stat_Instrm query result to sgv1. GroupRows then merges repeated
 * first-column cells, and BindData labels subtotal and grand-total rows. All of this happens only
 * on the first request and only after the session check.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using BLL;
using BLL.Stat;
using YYControls;
using HisControl;

namespace Web.Stat
{
    public class Stat_Instrm_Depreciation_Show : System.Web.UI.Page
    {
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected Web.UserCtrl.TitleTool TitleTool1;
        protected Label Lb_Title;
        protected HiddenField hid_Sql;
        protected Table Table_TxtCon;
        protected SmartGridView sgv1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Let grid cell text wrap without breaking inside words.
            sgv1.Attributes.Add("style", "white-space:wrap;word-break:keep-all;word-wrap:normal");
            if (!IsPostBack)
            {
                this.TitleTool1.Add("设备折旧统计结果", "");
                //验证是否登录
                HisLogin.ChkSession("");

                // Nothing is bound unless all eight posted fields exist, so opening the page
                // directly leaves the grid empty.
                BindData();

            }

        }
        /// <summary>
        /// 绑定数据
        /// </summary>
        private void BindData()
        {
            //判断不为空
            if (Request.Form["tb_Form_Stitle"] != null && Request.Form["tb_Form_HospitalID"] != null
                && Request.Form["tb_Form_Con"] != null && Request.Form["tb_Form_SItem"] != null
                && Request.Form["tb_Form_Group"] != null && Request.Form["tb_Form_StrCondition"] != null
                && Request.Form["tb_Form_StatByDate"] != null && Request.Form["tb_Form_InstrmFlag"] != null)
            {

                if (Request.Form["tb_Form_Stitle"].ToString() == "")
                {
                    Lb_Title.Text = "设备折旧统计";
                }
                else
                {
                    Lb_Title.Text = HttpUtility.HtmlEncode(Request.Form["tb_Form_Stitle"].ToString());
                }

                // The hospital ID comes from the session. The posted tb_Form_HospitalID only has
                // to be present to pass the check above.
                string tb_Form_HospitalID = HisControl.HisLogin.SessionHospitalID();
                string tb_Form_Con = Request.Form["tb_Form_Con"].ToString();
                string tb_Form_SItem = Request.Form["tb_Form_SItem"].ToString();
                string tb_Form_Group = Request.Form["tb_Form_Group"].ToString();
                string tb_Form_StrCondition = Request.Form["tb_Form_StrCondition"].ToString();
                string tb_Form_StatByDate = Request.Form["tb_Form_StatByDate"].ToString();
                string tb_Form_InstrmFlag = Request.Form["tb_Form_InstrmFlag"].ToString();
                // The condition table is filled before the grid is bound, so it appears even when
                // the query returns no rows.
                InitTxtCon(tb_Form_StrCondition);
                //用datatable绑定数据
                sgv1.DataSource = Stat_Instrm.Get_Instrm_Depreciation_Log(tb_Form_HospitalID, tb_Form_Con, tb_Form_SItem, tb_Form_Group,tb_Form_StatByDate,tb_Form_InstrmFlag);
                 
                sgv1.DataBind();

                // This runs before the labelling below. Merged cells are hidden but keep their
                // Text, so each row still compares by its own group value.
                GroupRows(sgv1, 0);

                //根据择分组情况来判断小计和合计
                if (sgv1.Rows.Count > 0)
                {
                    for (int i = 0; i < sgv1.Rows.Count - 1; i++)
                    {
                        // A row whose second column is blank and whose group differs from the next
                        // row's group closes a group. For example, with column 0 values A,A,B,B
                        // and column 1 values x,blank,y,blank, row 1 gets 小计.
                        if (sgv1.Rows[i].Cells[1].Text.Trim() == "&nbsp;" && sgv1.Rows[i].Cells[0].Text != sgv1.Rows[i + 1].Cells[0].Text)
                        {
                            sgv1.Rows[i].Cells[1].Text = "<font style='font-weight:bold'>小计</font>";
                        }
                    }
                    // The loop above stops before the last row, so that row is handled here. A
                    // blank second column gets 合计; otherwise the label goes in the first column.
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
        /// 检索条件2格显示
        /// </summary>
        /// <param name="txt_Con"></param>
        public void InitTxtCon(string txt_Con)
        {

            TableRow Trow = null;
            TableCell Tcell = null;

            // Input with no comma renders nothing, not even a single item.
            if (txt_Con.Contains(','))
            {
                String[] sHeadArr = txt_Con.Split(',');
                for (int j = 0; j < sHeadArr.Length; j++)
                {

                    // Six items, which is three label/value pairs, share one table row.
                    if (j % 6 == 0)
                    {
                        Trow = new TableRow();
                    }
                    // Items at even positions are bold, right-aligned labels (13%) and items at
                    // odd positions are values (20%), so three pairs fill about 99% of the width.
                    if (j != sHeadArr.Length - 1)
                    {
                        if (j % 2 == 0)
                        {

                            Tcell = new TableCell();
                            Tcell.Width = Unit.Percentage(13);
                            Tcell.Text = HttpUtility.HtmlEncode(sHeadArr[j]) + "：";
                            Tcell.HorizontalAlign = HorizontalAlign.Right;
                            Tcell.Font.Bold = true;
                            Trow.Cells.Add(Tcell);
                            this.Table_TxtCon.Rows.Add(Trow);
                        }
                        else
                        {
                            Tcell = new TableCell();
                            Tcell.Width = Unit.Percentage(20);
                            Tcell.Text = HttpUtility.HtmlEncode(sHeadArr[j]);
                            Tcell.HorizontalAlign = HorizontalAlign.Left;
                            Trow.Cells.Add(Tcell);

                            this.Table_TxtCon.Rows.Add(Trow);
                        }
                    }
                    else//加入最后一个
                    {
                        Tcell = new TableCell();
                        Tcell.Width = Unit.Percentage(20);
                        Tcell.Text = HttpUtility.HtmlEncode(sHeadArr[j]) ;
                        Tcell.HorizontalAlign = HorizontalAlign.Left;
                        Trow.Cells.Add(Tcell);
                        // Pad the last row so it keeps six columns. For example, 8 items leave 2
                        // in the second row, and the padding cell spans 6 - 2 = 4 columns.
                        if (sHeadArr.Length % 6 != 0)
                        {
                            Tcell = new TableCell();
                            Tcell.ColumnSpan = 6 - (sHeadArr.Length % 6);
                            Trow.Cells.Add(Tcell);
                            this.Table_TxtCon.Rows.Add(Trow);
                        }
                        else
                        {
                            this.Table_TxtCon.Rows.Add(Trow);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 小计组合行
        /// </summary>
        /// <param name="GridView1"></param>
        /// <param name="cellNum"></param>
        public static void GroupRows(GridView GridView1, int cellNum)
        {
            int i = 0;
            int amount = 1;
            // Each pass makes row i the anchor of a run. The last row alone never becomes an
            // anchor, so a single final row gets no RowSpan.
            while (i < GridView1.Rows.Count - 1)
            {
                GridViewRow gvRow = GridView1.Rows[i];

                i++;
                for (; i < GridView1.Rows.Count; i++)
                {
                    GridViewRow gvRow2 = GridView1.Rows[i];

                    // Matching rows hide their cell and extend the anchor's span. For A,A,B: row 1
                    // is hidden, amount becomes 2, and row 0 gets RowSpan 2 when B differs.
                    if (gvRow.Cells[cellNum].Text == gvRow2.Cells[cellNum].Text)
                    {
                        gvRow2.Cells[cellNum].Visible = false;
                        amount++;
                    }
                    else
                    {
                        // After break, i points at the first differing row, which becomes the next
                        // anchor.
                        gvRow.Cells[cellNum].RowSpan = amount;
                        amount = 1;
                        break;
                    }
                    // A run that reaches the end never hits a mismatch, so its span is set here.
                    if (i == GridView1.Rows.Count - 1)
                    {
                        gvRow.Cells[cellNum].RowSpan = amount;
                    }
                }
            }

        }
    }
}
