/*
 * Renders an archiving-workload statistics result page from posted form fields. On the first load,
 * BindData reads the posted title, condition, item, group and condition-text fields and rebuilds a
 * summary table of the query conditions through InitTxtCon. It then fills sgv1 from
 * Stat_Operation.Get_WorkLoadInfo using the session's hospital ID and merges repeated first-column
 * values with GroupRows. Finally it labels the subtotal and grand-total rows, which relies on the
 * cell text GroupRows leaves in place.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using HisControl;
using YYControls;
using BLL.Stat;

namespace Web.Stat
{
    public partial class Stat_Case_WorkLoad_Show : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            HisLogin.ChkSession("");

            // Binding only on the first request means a postback does not reread the posted form
            // fields.
            if (!IsPostBack)
            {
                TitleTool1.Add("归档工作量统计结果", "");
                BindData();
            }
        }

        private void BindData()
        {
            // All six fields must be present; if any is missing, nothing is bound and the title
            // label keeps its markup value.
            if (Request.Form["tb_Form_Stitle"] != null
                && Request.Form["tb_Form_HospitalID"] != null
                && Request.Form["tb_Form_Con"] != null
                && Request.Form["tb_Form_SItem"] != null
                && Request.Form["tb_Form_Group"] != null
                && Request.Form["tb_Form_StrCondition"] != null)
            {
                if (Request.Form["tb_Form_Stitle"].ToString() == "")
                {
                    Lb_Title.Text = "归档工作量统计";
                }
                else
                {
                    Lb_Title.Text = HttpUtility.HtmlEncode(Request.Form["tb_Form_Stitle"].ToString());
                }
                // The hospital ID comes from the session, while the posted tb_Form_HospitalID is
                // only checked for presence.
                string strHospitalID = HisControl.HisLogin.SessionHospitalID();
                string strWhere = Request.Form["tb_Form_Con"].ToString();
                string strSItem = Request.Form["tb_Form_SItem"].ToString();
                string strGroup = Request.Form["tb_Form_Group"].ToString();
                string strTxtCon = Request.Form["tb_Form_StrCondition"].ToString();
                #region 绑定查询条件信息
                InitTxtCon(strTxtCon);
                #endregion
                sgv1.DataSource = Stat_Operation.Get_WorkLoadInfo(strHospitalID, strWhere, strSItem, strGroup);
                sgv1.DataBind();
                // GroupRows hides repeated cells but leaves their Text intact, so the column-0
                // comparisons below still see the original values.
                GroupRows(sgv1, 0);
                if (sgv1.Rows.Count > 0)
                {
                    // The loop stops one row early so that Rows[i + 1] stays in range.
                    for (int i = 0; i < sgv1.Rows.Count - 1; i++)
                    {
                        // A row with an empty second cell (rendered as &nbsp;) whose first column
                        // differs from the next row's ends its group and is labelled as a
                        // subtotal.
                        if (sgv1.Rows[i].Cells[1].Text.Trim() == "&nbsp;" && sgv1.Rows[i].Cells[0].Text != sgv1.Rows[i + 1].Cells[0].Text)
                        {
                            sgv1.Rows[i].Cells[1].Text = "<font style='font-weight:bold'>小计</font>";
                        }
                    }

                    // The last row is treated as the grand total, and its label goes in the second
                    // column when that is empty, otherwise in the first.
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

        public void InitTxtCon(string txt_Con)
        {
            TableRow tr = null;
            TableCell tc = null;
            // The text is read as alternating label,value items; text without a comma produces no
            // table at all.
            if (txt_Con.Contains(','))
            {
                string[] conS = txt_Con.Split(',');
                for (int i = 0; i < conS.Length; i++)
                {
                    // Every six items, three label/value pairs, start a new row; for example, 8
                    // items give a row of 6 and a row of 2.
                    if (i % 6 == 0)
                    {
                        tr = new TableRow();
                    }
                    if (i != conS.Length - 1)
                    {

                        if (i % 2 == 0)
                        {
                            tc = new TableCell();
                            tc.Width = Unit.Percentage(13);
                            tc.Text = HttpUtility.HtmlEncode(conS[i]) + "：";
                            tc.HorizontalAlign = HorizontalAlign.Right;
                            tc.Font.Bold = true;
                            tr.Cells.Add(tc);
                            Table_TxtCon.Rows.Add(tr);
                        }
                        else
                        {
                            tc = new TableCell();
                            tc.Width = Unit.Percentage(20);
                            tc.Text = HttpUtility.HtmlEncode(conS[i]);
                            tc.HorizontalAlign = HorizontalAlign.Left;
                            tr.Cells.Add(tc);
                            Table_TxtCon.Rows.Add(tr);
                        }
                    }
                    else
                    {
                        // The final item is always rendered as a value cell, whatever the parity
                        // of its index.
                        tc = new TableCell();
                        tc.Width = Unit.Percentage(20);
                        tc.Text = HttpUtility.HtmlEncode(conS[i]);
                        tc.HorizontalAlign = HorizontalAlign.Left;
                        tr.Cells.Add(tc);
                        // The empty padding cell spans the remaining columns; for 8 items, 8 % 6 =
                        // 2, so it spans 4.
                        if (conS.Length % 6 != 0)
                        {
                            tc = new TableCell();
                            tc.ColumnSpan = 6 - conS.Length % 6;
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


        /// <summary>
        /// 合并单元格
        /// </summary>
        /// <param name="GridView1"></param>
        /// <param name="cellNum">需要合并的列</param>
        public static void GroupRows(GridView GridView1, int cellNum)
        {
            // count is the length of the current run of equal cells, starting with the run's first
            // row gvr.
            int i = 0, count = 1;
            // With zero or one row the loop body never runs, so no cell is merged.
            while (i < GridView1.Rows.Count - 1)
            {
                GridViewRow gvr = GridView1.Rows[i];
                i++;
                for (; i < GridView1.Rows.Count; i++)
                {
                    GridViewRow dvr = GridView1.Rows[i];
                    // Cells are compared by their rendered text; each equal follower is hidden and
                    // adds to the span of gvr.
                    if (gvr.Cells[cellNum].Text == dvr.Cells[cellNum].Text)
                    {
                        dvr.Cells[cellNum].Visible = false;
                        count++;
                    }
                    else
                    {
                        // A differing row closes the run, and the outer loop resumes from this row
                        // as the next run's start.
                        gvr.Cells[cellNum].RowSpan = count;
                        count = 1;
                        break;
                    }
                    // A run that reaches the last row never hits the else branch, so its span is
                    // set here.
                    if (i == GridView1.Rows.Count - 1)
                    {
                        gvr.Cells[cellNum].RowSpan = count;
                    }
                }
            }
        }

    }
}
