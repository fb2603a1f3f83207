/*
 * Renders consultation statistics from fields posted by an earlier form: a title, the filter
 * description laid out as a label/value table, and a grid filled from
 * Stat_IDoct.Get_IDoct_Consultation_Master. BindData runs only on the first load, and only when
 * all six posted fields are present. After binding, GroupRows merges equal values in the first
 * column, and BindData then labels subtotal and total rows by reading cell text.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using BLL.Stat;
using DAL;
using HisControl;


namespace Web.Stat
{
    public partial class Stat_IDoct_Consultation_Show : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            HisLogin.ChkSession("");
            sgv1.Attributes.Add("style", "white-space:wrap;word-break:keep-all;word-wrap:normal");
            if (!IsPostBack)
            {
                this.TitleTool1.Add("住院病人会诊统计结果", "");
                BindData();


            }
        }
        private void BindData()
        {
            // If any of the six fields is missing, nothing is bound at all.
            if (Request.Form["tb_Form_Stitle"] != null && Request.Form["tb_Form_HospitalID"] != null && Request.Form["tb_Form_Con"] != null
                    && Request.Form["tb_Form_SItem"] != null && Request.Form["tb_Form_Group"] != null && Request.Form["tb_Form_StrCondition"] != null)
            {
                // The posted title is HTML-encoded before display; an empty one falls back to the
                // fixed default title.
                if (Request.Form["tb_Form_Stitle"].ToString() == "")
                {
                    Lb_Title.Text = "住院病人会诊统计";
                }
                else
                {
                    Lb_Title.Text = HttpUtility.HtmlEncode(Request.Form["tb_Form_Stitle"].ToString());
                }
                string hospitalID = HisControl.HisLogin.SessionHospitalID();
                string conSql = Request.Form["tb_Form_Con"].ToString();
                string sItemSql = Request.Form["tb_Form_SItem"].ToString();
                string groupSql = Request.Form["tb_Form_Group"].ToString();
                string txtCon = Request.Form["tb_Form_StrCondition"].ToString();
                InitTxtCon(txtCon);

                string strGetSql = "";

                // The query text built by the call comes back through strGetSql and is stored in
                // hid_Sql on the page.
                sgv1.DataSource = BLL.Stat.Stat_IDoct.Get_IDoct_Consultation_Master(hospitalID, conSql, sItemSql, groupSql,  ref strGetSql);
                hid_Sql.Value = strGetSql;
                sgv1.DataBind();

                // GroupRows only hides cells and sets RowSpan; hidden cells keep their Text, so
                // the comparisons below still see every row's column 0 value.
                GroupRows(sgv1, 0);

                if (sgv1.Rows.Count > 0)
                {
                    for (int i = 0; i < sgv1.Rows.Count - 1; i++)
                    {
                        // A row whose second cell is empty (rendered as &nbsp;) and whose first
                        // cell differs from the next row's is the last row of its group, and gets
                        // the subtotal label. The loop stops before the final row, which is
                        // handled below.
                        if (sgv1.Rows[i].Cells[1].Text.Trim() == "&nbsp;" && sgv1.Rows[i].Cells[0].Text != sgv1.Rows[i + 1].Cells[0].Text)
                        {
                            sgv1.Rows[i].Cells[1].Text = "<font style='font-weight:bold'>小计</font>";
                        }

                    }
                    // The final row is the grand total. It is labeled in column 1 when that cell
                    // is empty; otherwise column 0's text is replaced.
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
        /// Lays the comma-separated text out as alternating label and value cells, six cells (three
        /// pairs) per table row. Text without a comma adds nothing.
        /// </summary>
        public void InitTxtCon(string txt_Con)
        {
            TableRow tr_Con = null;
            TableCell td_ConName = null;
            if (txt_Con.Contains(','))
            {
                string[] txtConArr = txt_Con.Split(',');
                for (int i = 0; i < txtConArr.Length; i++)
                {
                    // Every sixth item starts a new row.
                    if (i % 6 == 0)
                    {
                        tr_Con = new TableRow();
                    }
                    if (i != txtConArr.Length - 1)
                    {
                        // Even positions are labels: 13% wide, bold, right-aligned and followed by
                        // a full-width colon. Odd positions are values at 20%.
                        if (i % 2 == 0)
                        {
                            td_ConName = new TableCell();
                            td_ConName.Width = Unit.Percentage(13);
                            td_ConName.Text = HttpUtility.HtmlEncode(txtConArr[i]) + "：";
                            td_ConName.HorizontalAlign = HorizontalAlign.Right;
                            td_ConName.Font.Bold = true;
                            tr_Con.Cells.Add(td_ConName);
                            Table_TxtCon.Rows.Add(tr_Con);
                        }
                        else
                        {
                            td_ConName = new TableCell();
                            td_ConName.Width = Unit.Percentage(20);
                            td_ConName.Text = HttpUtility.HtmlEncode(txtConArr[i]);
                            td_ConName.HorizontalAlign = HorizontalAlign.Left;
                            tr_Con.Cells.Add(td_ConName);
                            Table_TxtCon.Rows.Add(tr_Con);
                        }
                    }
                    else
                    {
                        // The last item is always drawn as a value cell. When the count is not a
                        // multiple of 6, a filler cell spans the rest of the row; for example, 4
                        // items give label, value, label, value and a filler spanning 2.
                        td_ConName = new TableCell();
                        td_ConName.Width = Unit.Percentage(20);
                        td_ConName.Text = HttpUtility.HtmlEncode(txtConArr[i]);
                        td_ConName.HorizontalAlign = HorizontalAlign.Left;
                        tr_Con.Cells.Add(td_ConName);
                        if (txtConArr.Length % 6 != 0)
                        {
                            td_ConName = new TableCell();
                            td_ConName.ColumnSpan = 6 - (txtConArr.Length % 6);
                            tr_Con.Cells.Add(td_ConName);
                            Table_TxtCon.Rows.Add(tr_Con);
                        }
                        else
                        {
                            Table_TxtCon.Rows.Add(tr_Con);
                        }
                    }
                }
            }
        }

        #region 合并GridView中的相同行
        /// <summary>
        /// 合并GridView中的相同行
        /// </summary>
        /// <param name="GridView1"></param>
        /// <param name="cellNum"></param>
        public static void GroupRows(GridView GridView1, int cellNum)
        {
            // belongTo counts the rows in the current run of equal cell text. The first cell of
            // each run gets that RowSpan, and the later cells in the run are hidden. break leaves
            // i on the next run's first row, and the final run's span is set when the last row is
            // reached.
            int i = 0, belongTo = 1;
            while (i < GridView1.Rows.Count - 1)
            {
                GridViewRow gvr = GridView1.Rows[i];
                for (i += 1; i < GridView1.Rows.Count; i++)
                {
                    GridViewRow gvrNext = GridView1.Rows[i];
                    if (gvr.Cells[cellNum].Text == gvrNext.Cells[cellNum].Text)
                    {
                        //将相同列的当前列取消显示  
                        gvrNext.Cells[cellNum].Visible = false;
                        //统计相同列记录+1  
                        belongTo++;
                    }
                    else//循环停止条件  
                    {
                        //当存在相同列，则改变显示出的列，跨行显示  
                        gvr.Cells[cellNum].RowSpan = belongTo;
                        belongTo = 1;
                        break;
                    }
                    if (i == GridView1.Rows.Count - 1)
                    {
                        gvr.Cells[cellNum].RowSpan = belongTo;
                    }
                }

            }

        }
        #endregion
    }
}
