/*
 * Shows the results page for outpatient registration appointment statistics. On first load it
 * reads the criteria posted by the previous form and renders them as a label/value table. It
 * fetches the statistics rows for the session's hospital and binds them to the grid. It then
 * merges repeated first-column values and labels subtotal and total rows.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using BLL.Stat;

namespace Web.Stat
{
    public partial class Stat_REGIST_RegistAppoint_Show : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The session check runs on every request, postbacks included, before anything is
            // rendered.
            HisControl.HisLogin.ChkSession("");
            this.sgv1.Attributes.Add("style", "white-space:wrap;word-break:keep-all;word-wrap:normal");
            // Data is bound only on the first request; postbacks rely on view state for the grid
            // and criteria table.
            if (!IsPostBack)
            {
                TitleTool1.Add("门诊挂号预约统计结果", "");
                BindData();
            }
        }

        private void BindData()
        {
            // All six posted fields must be present or the page renders nothing, although the
            // hospital ID used below comes from the session.
            if (Request.Form["tb_Form_Stitle"] != null && Request.Form["tb_Form_HospitalID"] != null && Request.Form["tb_Form_Con"] != null && Request.Form["tb_Form_SItem"] != null && Request.Form["tb_Form_Group"] != null && Request.Form["tb_Form_StrCondition"] != null)
            {



                if (Request.Form["tb_Form_Stitle"].ToString() == "")
                {
                    this.Lb_Title.Text = "门诊挂号预约统计";
                }
                else
                {
                    this.Lb_Title.Text = HttpUtility.HtmlEncode(Request.Form["tb_Form_Stitle"].ToString());
                }
                // The hospital comes from the logged-in session, not from the posted
                // tb_Form_HospitalID value.
                string hospitalID = HisControl.HisLogin.SessionHospitalID();
                string con = Request.Form["tb_Form_Con"].ToString();
                string strSItem = Request.Form["tb_Form_SItem"].ToString();
                string strGroup = Request.Form["tb_Form_Group"].ToString();
                string strtxtCon = Request.Form["tb_Form_StrCondition"].ToString();
                InitTxtCon(strtxtCon);
                sgv1.DataSource = Stat_ORegist.Get_Drug_RegistAppoint_Master(hospitalID,con, strSItem, strGroup);
                sgv1.DataBind();
                // Grouping runs after DataBind because it works on the rendered cell text of the
                // bound rows.
                GroupRows(this.sgv1, 0);
                if (sgv1.Rows.Count > 0)
                {
                    // Stops one short of the end so that row i+1 always exists. A row whose second
                    // cell is blank ("&nbsp;") and whose first cell differs from the next row's is
                    // taken as the end of a group. Hidden merged cells still keep their text, so
                    // the comparison holds after grouping.
                    for (int i = 0; i < sgv1.Rows.Count - 1; i++)
                    {
                        if (sgv1.Rows[i].Cells[1].Text.Trim() == "&nbsp;" && sgv1.Rows[i].Cells[0].Text != sgv1.Rows[i + 1].Cells[0].Text)
                        {
                            sgv1.Rows[i].Cells[1].Text = "<font style='font-weight:bold'>小计</font>";
                        }
                    }
                    // The last row is always the grand total; it goes in the second cell if that
                    // is blank, otherwise in the first.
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
        /// Lays out the comma-separated criteria as alternating label and value cells, six cells
        /// per table row. Input without a comma adds nothing. Example "A,1,B,2" gives the cells A：,
        /// 1, B：, 2 and a filler cell spanning 2 columns.
        /// </summary>
        public void InitTxtCon(string txt_Con)
        {
            TableRow TableRowCurrent = null;
            TableCell TableCelCurrent = null;
            if (txt_Con.Contains(','))
            {
                string[] arrcon = txt_Con.Split(',');
                for (int i = 0; i < arrcon.Length; i++)
                {
                    // Every sixth item starts a new row, giving three label/value pairs per row.
                    if (i % 6 == 0)
                    {
                        TableRowCurrent = new TableRow();
                    }
                    if (i != arrcon.Length - 1)
                    {
                        // Even positions are labels: bold, right-aligned, with a full-width colon
                        // appended.
                        if (i % 2 == 0)
                        {
                            TableCelCurrent = new TableCell();
                            TableCelCurrent.Width = Unit.Percentage(13);
                            TableCelCurrent.Text = HttpUtility.HtmlEncode(arrcon[i].ToString()) + "：";
                            TableCelCurrent.HorizontalAlign = HorizontalAlign.Right;
                            TableCelCurrent.Font.Bold = true;
                            TableRowCurrent.Cells.Add(TableCelCurrent);
                            Table_TxtCon.Rows.Add(TableRowCurrent);
                        }
                        else
                        {
                            TableCelCurrent = new TableCell();
                            TableCelCurrent.Width = Unit.Percentage(20);
                            TableCelCurrent.Text = HttpUtility.HtmlEncode(arrcon[i].ToString());
                            TableCelCurrent.HorizontalAlign = HorizontalAlign.Left;
                            TableRowCurrent.Cells.Add(TableCelCurrent);
                            Table_TxtCon.Rows.Add(TableRowCurrent);
                        }
                    }
                    else
                    {
                        // The final item is always rendered as a value cell, whatever its
                        // position.
                        TableCelCurrent = new TableCell();
                        TableCelCurrent.Width = Unit.Percentage(20);
                        TableCelCurrent.Text = HttpUtility.HtmlEncode(arrcon[i].ToString());
                        TableCelCurrent.HorizontalAlign = HorizontalAlign.Left;
                        TableRowCurrent.Cells.Add(TableCelCurrent);
                        // Pads the last row with one spanning cell so every row totals six
                        // columns.
                        if (arrcon.Length % 6 != 0)
                        {
                            TableCelCurrent = new TableCell();
                            TableCelCurrent.ColumnSpan = 6 - arrcon.Length % 6;
                            TableRowCurrent.Cells.Add(TableCelCurrent);
                            Table_TxtCon.Rows.Add(TableRowCurrent);
                        }
                        else
                        {
                            Table_TxtCon.Rows.Add(TableRowCurrent);
                        }
                    }

                }
            }

        }

        /// <summary>
        /// Merges runs of equal text in column cellNum. The first row of each run gets a RowSpan
        /// equal to the run length, and the cells below it are hidden. For example, A, A, B gives
        /// row 0 a span of 2 and hides row 1's cell. A grid with fewer than two rows is left
        /// unchanged.
        /// </summary>
        public static void GroupRows(GridView GridView1, int cellNum)
        {
            int i = 0, rowSpanNum = 1;
            while (i < GridView1.Rows.Count - 1)
            {
                GridViewRow gvr = GridView1.Rows[i];
                ++i;
                for (; i < GridView1.Rows.Count; ++i)
                {
                    GridViewRow gvrNext = GridView1.Rows[i];

                    if (gvr.Cells[cellNum].Text == gvrNext.Cells[cellNum].Text)
                    {
                        gvrNext.Cells[cellNum].Visible = false;
                        ++rowSpanNum;
                    }
                    else
                    {
                        // When a different value is found, the current run closes, and the outer
                        // loop restarts from that row as the next anchor.
                        gvr.Cells[cellNum].RowSpan = rowSpanNum;
                        rowSpanNum = 1;
                        break;
                    }
                    // A run that reaches the last row never meets a differing value, so its span
                    // is set here.
                    if (i == GridView1.Rows.Count - 1)
                        gvr.Cells[cellNum].RowSpan = rowSpanNum;
                }
            }
        }
    }
}
