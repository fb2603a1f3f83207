/*
 * Renders the inpatient cost settlement statistics page. On first load it reads the posted form
 * fields, shows the condition text as a label/value table, binds the query result to the grid,
 * merges repeated first-column values into row spans and labels the subtotal and total rows.
 * BindData drives this sequence, and GroupRows must run before the labelling loop. InitTxtCon
 * fills Table_TxtCon separately from the grid.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;

namespace Web.Stat
{
    public partial class Stat_Cost_Settle_Show : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The session check runs on every request, postbacks included, before anything else.
            HisControl.HisLogin.ChkSession("");
            TitleTool1.Add("住院病人费用结算统计结果", "");
            sgv1.Attributes.Add("style", "white-space:wrap;word-break:keep-all;word-wrap:normal");
            // The grid is bound only on the first request, not on postbacks.
            if (!IsPostBack)
            {
                BindData();
            }
        }

        #region 内部方法
        /// <summary>
        /// 根据传递的条件查询医院开账目的数据
        /// </summary>
        public void BindData()
        {
            // All six posted fields must be present, or the page stays empty. Txt_Form_HospitalID
            // is only checked here; the hospital ID actually passed to the query comes from the
            // session.
            if (Request.Form["Txt_Form_Stitle"] != null && Request.Form["Txt_Form_HospitalID"] != null && Request.Form["Txt_Form_Con"] != null
              && Request.Form["Txt_Form_SItem"] != null && Request.Form["Txt_Form_Group"] != null && Request.Form["Txt_Form_TxtCon"] != null)
            {
                InitTxtCon(Request.Form["Txt_Form_TxtCon"].ToString());
                string strSTitle = Request.Form["Txt_Form_Stitle"].ToString().Trim();
                if (strSTitle != "")
                {
                    Lb_Title.Text = HttpUtility.HtmlEncode(strSTitle);
                }
                else
                {
                    Lb_Title.Text = "住院病人费用结算统计";
                }
                string strHospitalID = HisControl.HisLogin.SessionHospitalID();
                string strCon = Request.Form["Txt_Form_Con"].ToString();
                string txt_ststItem = Request.Form["Txt_Form_SItem"].ToString();           //项目
                string txt_StatGroup = Request.Form["Txt_Form_Group"].ToString();           //分组

                // The condition, statistic item and grouping strings are passed to the query
                // unchanged.
                sgv1.DataSource = BLL.Stat.Stat_OBill.Get_Cost_Settle(strHospitalID, strCon, txt_ststItem, txt_StatGroup);
                sgv1.DataBind();
                // Column 0 is merged first. The loop below still compares column 0 texts, because
                // hidden merged cells keep their text.
                GroupRows(sgv1, 0);
                if (sgv1.Rows.Count > 0)
                {
                    for (int i = 0; i < sgv1.Rows.Count - 1; i++)
                    {
                        // An empty bound cell renders as &nbsp;. An empty column 1 on the last row
                        // before column 0 changes marks a group's summary row. For example, rows
                        // A|x, A|&nbsp;, B|y put 小计 in row 1. The final row is excluded here and
                        // handled below.
                        if (sgv1.Rows[i].Cells[1].Text.Trim() == "&nbsp;" && sgv1.Rows[i].Cells[0].Text != sgv1.Rows[i + 1].Cells[0].Text)
                        {
                            sgv1.Rows[i].Cells[1].Text = "<font style='font-weight:bold'>小计</font>";
                        }
                    }
                    // The last row is the grand total. If its column 1 holds a value, the label
                    // goes into column 0 instead.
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
        /// 把GridView某个列有相同数据的行进行合并处理
        /// </summary>
        /// <param name="GridView1">要进行合并的GridView</param>
        /// <param name="cellNum">按照第几个列的内容进行合并</param>
        public static void GroupRows(GridView GridView1, int cellNum)
        {
            int i = 0, rowSpanNum = 1;                   //初始化计数变量, 合并行的计数变量, 默认是1, 如果下面的行对应的上面的行是同一个药品的时候累加1

            while (i < GridView1.Rows.Count - 1)         //循环所有行
            {
                GridViewRow gvr = GridView1.Rows[i];     //获取当前行的所有列

                // The inner loop advances i. When it breaks, i points at the first row with a
                // different value, and that row becomes the next run's head. With A, A, B, row 0
                // gets RowSpan 2, row 1's cell is hidden and row 2 stays single.
                for (++i; i < GridView1.Rows.Count; ++i)            //下一行
                {
                    GridViewRow nextRow = GridView1.Rows[i];        //获取下面行的所有列

                    //如果下面的行对应的上面的行是同一个药品，则下面的行对应的列设置为不可见，同时合并列的计数器加一
                    if (gvr.Cells[cellNum].Text == nextRow.Cells[cellNum].Text)
                    {
                        nextRow.Cells[cellNum].Visible = false;
                        ++rowSpanNum;
                    }
                    else   //当相同部分的结束后
                    {
                        gvr.Cells[cellNum].RowSpan = rowSpanNum;        //设置合并的列的显示的行数
                        rowSpanNum = 1;       //把统计器置为一，统计下一部分相同的行数 
                        break;       //跳出内部的for循环
                    }
                    // A run that reaches the last row never hits the else branch, so its span is
                    // set here. With A, B, B, row 1 gets RowSpan 2.
                    if (i == GridView1.Rows.Count - 1)
                    {
                        gvr.Cells[cellNum].RowSpan = rowSpanNum;
                    }
                }
            }
        }

        /// <summary>
        /// 过滤参数条件
        /// </summary>
        /// <param name="txt_Con">查询条件文本</param>
        public void InitTxtCon(string txt_Con)
        {
            TableRow row = null;
            TableCell cell = null;
            // Text without a comma produces no condition table.
            if (txt_Con.Contains(','))
            {
                String[] strCon = txt_Con.Split(',');

                for (int i = 0; i < strCon.Length; i++)
                {
                    // Items alternate label, value, so every six items (three pairs) start a new
                    // table row.
                    if (i % 6 == 0)
                    {
                        row = new TableRow();
                    }
                    // The final item is always written as a value cell, even at an even index.
                    if (i != strCon.Length - 1)
                    {
                        if (i % 2 == 0)
                        {
                            cell = new TableCell();
                            cell.Width = Unit.Percentage(13);
                            cell.Text = HttpUtility.HtmlEncode(strCon[i]) + "：";
                            cell.HorizontalAlign = HorizontalAlign.Right;
                            cell.Font.Bold = true;
                            row.Cells.Add(cell);
                            Table_TxtCon.Rows.Add(row);
                        }
                        else
                        {
                            cell = new TableCell();
                            cell.Width = Unit.Percentage(20);
                            cell.Text = HttpUtility.HtmlEncode(strCon[i]);
                            cell.HorizontalAlign = HorizontalAlign.Left;
                            row.Cells.Add(cell);
                            Table_TxtCon.Rows.Add(row);
                        }
                    }
                    else
                    {
                        cell = new TableCell();
                        cell.Width = Unit.Percentage(20);
                        cell.Text = HttpUtility.HtmlEncode(strCon[i]);
                        cell.HorizontalAlign = HorizontalAlign.Left;
                        row.Cells.Add(cell);
                        // A short last row gets one filler cell spanning the missing columns. For
                        // example, 8 items leave 2 cells in the second row plus a filler with
                        // ColumnSpan 4. With six or fewer items, no filler is added.
                        if (strCon.Length % 6 != 0 && strCon.Length > 6)
                        {
                            cell = new TableCell();
                            cell.ColumnSpan = 6 - strCon.Length % 6;
                            row.Cells.Add(cell);
                            Table_TxtCon.Rows.Add(row);
                        }
                        else
                            Table_TxtCon.Rows.Add(row);
                    }
                }
            }
        }
        #endregion
    }
}
