/*
 * Builds a report of inpatient medical orders from fields posted by another page. Page_Load checks
 * the session and, on the first request only, calls BindData. BindData sets the title, lays out
 * the condition text with InitTxtCon, and binds the grid from Stat_IDoct.Get_IDoct_Order_Master.
 * It then merges repeated first-column cells with GroupRows and labels subtotal and total rows.
 * GroupRows and the labelling read rendered cell text, so they must run after DataBind.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using BLL;
using AjaxPro;
using DAL;
using BLL.Stat;

namespace Web.Stat
{
    public class Stat_IDoct_Order_Show : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected Web.UserCtrl.TitleTool TitleTool1;
        protected Label Lb_Title;
        protected Table Table_TxtCon;
        /// <summary>
        /// Receives the SQL text that the data call returns through its out parameter, so that the
        /// query is carried with the rendered page.
        /// </summary>
        protected HiddenField hid_Sql;
        protected YYControls.SmartGridView sgv1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every request, postbacks included, before anything is bound.
            HisControl.HisLogin.ChkSession("");
            sgv1.Attributes.Add("style", "white-space:wrap;word-break:keep-all;word-wrap:normal");
            if (!IsPostBack)
            {
                TitleTool1.Add("住院病人医嘱统计结果", "");
                BindData();
            }
        }
        private void BindData()
        {
            // All six posted fields must be present, or nothing is bound and the grid stays empty.
            // tb_Form_HospitalID is only checked here, because the hospital comes from the session
            // instead.
            if (Request.Form["tb_Form_Stitle"] != null && Request.Form["tb_Form_HospitalID"] != null
                && Request.Form["tb_Form_Con"] != null && Request.Form["tb_Form_SItem"] != null
                && Request.Form["tb_Form_Group"] != null && Request.Form["tb_Form_StrCondition"] != null)
            {
                if (Request.Form["tb_Form_Stitle"].ToString() == "")
                {
                    Lb_Title.Text = "住院病人医嘱统计";
                }
                else
                {
                    Lb_Title.Text = HttpUtility.HtmlEncode(Request.Form["tb_Form_Stitle"].ToString());
                }
                string hospitalID = HisControl.HisLogin.SessionHospitalID();
                string Con = Request.Form["tb_Form_Con"].ToString();
                string SItem = Request.Form["tb_Form_SItem"].ToString();
                string group = Request.Form["tb_Form_Group"].ToString();
                string txt_Con = Request.Form["tb_Form_StrCondition"].ToString();

                InitTxtCon(txt_Con);

                string strSql = "";
                sgv1.DataSource = BLL.Stat.Stat_IDoct.Get_IDoct_Order_Master(hospitalID, Con, SItem, group, out strSql);
                hid_Sql.Value = strSql;
                sgv1.DataBind();


                //如果有该类记录，则合并单元格
                GroupRows(this.sgv1, 0);

                // Merging only hides cells and sets RowSpan, so cell text is still there for these
                // comparisons. A GridView renders an empty cell as "&nbsp;". A row with a blank
                // second column whose first column differs from the next row's closes a group, so
                // it is taken as a subtotal.
                if (sgv1.Rows.Count > 0)
                {
                    // The loop stops before the last row, which is labelled as the grand total
                    // below.
                    for (int i = 0; i < sgv1.Rows.Count - 1; i++)
                    {
                        //用小计来区分
                        if (sgv1.Rows[i].Cells[1].Text.Trim() == "&nbsp;" && sgv1.Rows[i].Cells[0].Text != sgv1.Rows[i + 1].Cells[0].Text)
                        {
                            sgv1.Rows[i].Cells[1].Text = "<font style='font-weight:bold'>小计</font>";
                        }
                    }
                    //最后一行为合计
                    if (sgv1.Rows[sgv1.Rows.Count - 1].Cells[1].Text.Trim() == "&nbsp;")
                    {
                        sgv1.Rows[sgv1.Rows.Count - 1].Cells[1].Text = "<font style='font-weight:bold'>合计</font>";
                    }
                    else
                    {
                        // If the last row's second column holds a value, the total label
                        // overwrites its first column instead.
                        sgv1.Rows[sgv1.Rows.Count - 1].Cells[0].Text = "<font style='font-weight:bold'>合计</font>";
                    }

                }

            }
        }
        /// <summary>
        /// Reads txt_Con as comma-separated label,value items and lays them out three pairs per
        /// row, six cells in all. Without a comma, nothing is added.
        /// </summary>
        public void InitTxtCon(string txt_Con)
        {
            TableRow tr = null;
            TableCell tc = null;
            if (txt_Con.Contains(','))
            {
                string[] strArr = txt_Con.Split(',');
                for (int i = 0; i < strArr.Length; i++)
                {
                    // Even indexes are bold, right-aligned labels at 13% width, and odd indexes
                    // are values at 20%.
                    if (i % 6 == 0)
                    {
                        tr = new TableRow();
                    }
                    // The last item always gets value styling, whatever its index. For "a,b,c",
                    // "c" becomes a value cell.
                    if (i != strArr.Length - 1)
                    {
                        if (i % 2 == 0)
                        {
                            tc = new TableCell();
                            tc.Width = Unit.Percentage(13);
                            tc.Text = HttpUtility.HtmlEncode(strArr[i]) + "：";
                            tc.HorizontalAlign = HorizontalAlign.Right;
                            tc.Font.Bold = true;
                            tr.Cells.Add(tc);
                            Table_TxtCon.Rows.Add(tr);
                        }
                        else
                        {
                            tc = new TableCell();
                            tc.Width = Unit.Percentage(20);
                            tc.Text = HttpUtility.HtmlEncode(strArr[i]);
                            tc.HorizontalAlign = HorizontalAlign.Left;
                            tr.Cells.Add(tc);
                            Table_TxtCon.Rows.Add(tr);
                        }
                    }
                    else
                    {
                        tc = new TableCell();
                        tc.Width = Unit.Percentage(20);
                        tc.Text = HttpUtility.HtmlEncode(strArr[i]);
                        tc.HorizontalAlign = HorizontalAlign.Left;
                        tr.Cells.Add(tc);
                        // Pads the final row with one cell spanning the missing columns. Four
                        // items leave a span of 2, and "a,b,c" leaves a span of 3.
                        if (strArr.Length % 6 != 0)
                        {
                            tc = new TableCell();
                            tc.ColumnSpan = 6 - strArr.Length % 6;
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

        //合并列
        public static void GroupRows( GridView GridView1, int cellNum)
        {
            // rowNum is the anchor row of the current run, and RepeatRow counts how many adjacent
            // rows share its text.
            int rowNum=0;
            int RepeatRow=1;
            //遍历行
            while (rowNum < GridView1.Rows.Count - 1)
            {
                // The inner loop scans forward from the anchor. On a mismatch it breaks, leaving
                // rowNum on the differing row, which becomes the next anchor. For values A,A,B,
                // row 0 gets RowSpan 2, row 1's cell is hidden, and row 2 stays single.
                GridViewRow gridViewRow=(GridViewRow)GridView1.Rows[rowNum];
                rowNum++;
                //要求比较的是i+1行与i行，最后一行i+1行不存在；所以遍历的是GridView1.Rows.Count-1
                for (; rowNum < GridView1.Rows.Count; rowNum++)
                {
                    GridViewRow gridViewRow1=(GridViewRow)GridView1.Rows[rowNum];
                    //相邻的===相等的，用RepeatRow记录个数
                    if (gridViewRow.Cells[cellNum].Text == gridViewRow1.Cells[cellNum].Text)
                    {
                        // The cell is hidden rather than removed, so the anchor's RowSpan covers
                        // the gap.
                        gridViewRow1.Cells[cellNum].Visible = false;
                        RepeatRow++;
                    }
                    else
                    {
                        //上一行的值和下一行的值不同的时候
                        gridViewRow.Cells[cellNum].RowSpan = RepeatRow;
                        RepeatRow = 1;
                        break;//这时应该跳出循环了，不然继续循环也会出错
                    }
                    // A run that reaches the last row never meets a mismatch, so its span is set
                    // here.
                    if (rowNum == GridView1.Rows.Count - 1)
                    {
                        gridViewRow.Cells[cellNum].RowSpan = RepeatRow;
                    }
                }
            }
        }
 
    }
}
