/*
 * Renders the result page of a discharged-patient statistics query. On first load it checks the
 * session, stores the application's physical path in a hidden field and binds the grid from values
 * posted by the query form. BindData draws the condition summary with InitTxtCon and fetches rows
 * through Stat_Operation.Get_OutHosInfo, which also hands back its SQL for hid_Sql. It then merges
 * equal adjacent first-column cells with GroupRows and labels the subtotal and total rows.
 * Postbacks skip binding, so the grid is filled only on the first request.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using BLL.Stat;
using System.Security.Cryptography;
using DAL;
using Microsoft.Reporting.WebForms;
using Microsoft.Office.Interop.Owc11;
namespace Web.Stat
{
    public class Stat_Case_OutHosPersion_Show : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected Web.UserCtrl.TitleTool TitleTool1;
        protected Label Lb_Title;
        protected Table Table_TxtCon;
        protected YYControls.SmartGridView sgv1;
        protected HiddenField hid_Url;
        protected HiddenField hid_Sql;

        #region 页面加载
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // The session check runs before anything is read or bound.
            HisControl.HisLogin.ChkSession("");
            if (!IsPostBack)
            {
                string path = Page.Request.ApplicationPath;   //调用项目的相对路径
                string MyPath = System.Web.HttpContext.Current.Server.MapPath(path); //调用绝对路径，现实分析报表
                // The hidden field keeps the server's absolute application path, not the
                // URL-relative path.
                hid_Url.Value = MyPath;

                TitleTool1.Add("出院病人统计结果", "");

                BindData();
            }
        }
        #endregion

        #region 数据绑定
        private void BindData()
        {
            // All six form fields must be posted; if any is missing, no title, condition table or
            // grid data is produced.
            if (Request.Form["tb_Form_Stitle"] != null && Request.Form["tb_Form_HospitalID"] != null && Request.Form["tb_Form_Con"] != null
                 && Request.Form["tb_Form_SItem"] != null && Request.Form["tb_Form_Group"] != null && Request.Form["tb_Form_StrCondition"] != null)
            {
                if (Request.Form["tb_Form_Stitle"].ToString() == "")
                {
                    Lb_Title.Text = "出院病人统计";
                }
                else
                {
                    Lb_Title.Text = HttpUtility.HtmlEncode(Request.Form["tb_Form_Stitle"].ToString());
                }
                // The hospital ID comes from the session; the posted tb_Form_HospitalID value is
                // only checked for presence.
                string strHospitalID = HisControl.HisLogin.SessionHospitalID();
                string strCon = Request.Form["tb_Form_Con"].ToString();
                string strItem = Request.Form["tb_Form_SItem"].ToString();
                string strGroup = Request.Form["tb_Form_Group"].ToString();
                string strConTxt = Request.Form["tb_Form_StrCondition"].ToString();
                InitTxtCon(strConTxt);
                string strSql = "";
                // The SQL text built by the query comes back through the out parameter and is kept
                // in hid_Sql.
                sgv1.DataSource = BLL.Stat.Stat_Operation.Get_OutHosInfo(strHospitalID, strCon, strItem, strGroup, out strSql);
                hid_Sql.Value = strSql;
                sgv1.DataBind();
                // GroupRows works on rendered rows, so it must run after DataBind. It hides cells
                // but leaves their Text in place, so the comparisons below still see the
                // first-column values.
                GroupRows(sgv1, 0);
                if (sgv1.Rows.Count > 0)
                {
                    // The loop stops one row short because each row is compared with the next. A
                    // row with an empty second column that ends a first-column group is labelled
                    // as a subtotal.
                    for (int i = 0; i < sgv1.Rows.Count - 1; i++)
                    {
                        if (sgv1.Rows[i].Cells[1].Text.Trim() == "&nbsp;" && sgv1.Rows[i].Cells[0].Text != sgv1.Rows[i + 1].Cells[0].Text)
                        {
                            sgv1.Rows[i].Cells[1].Text = "<font style='font-weight:bold'>小计</font>";
                        }
                    }
                    // The last row is the grand total; its label goes in the second column if that
                    // is empty, otherwise over the first column.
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
        #endregion

        #region 显示个数统计
        /// <summary>
        /// 显示统计条件
        /// </summary>
        public void InitTxtCon(string txt_Con)
        {
            TableRow tr = null;
            TableCell td = null;
            // The input alternates label and value items separated by commas. A string without a
            // comma renders nothing.
            if (txt_Con.Contains(","))
            {
                string[] txt_ConArr = txt_Con.Split(',');
                for (int i = 0; i < txt_ConArr.Length; i++)
                {
                    // Each table row holds six cells, that is, three label/value pairs.
                    if (i % 6 == 0)
                    {
                        tr = new TableRow();
                    }
                    if (i != txt_ConArr.Length - 1)
                    {
                        if (i % 2 == 0)   //条件项
                        {
                            td = new TableCell();
                            td.Width = Unit.Percentage(13);
                            td.Text = HttpUtility.HtmlEncode(txt_ConArr[i]) + "：";
                            td.HorizontalAlign = HorizontalAlign.Right;
                            td.Font.Bold = true;
                            tr.Cells.Add(td);
                            Table_TxtCon.Rows.Add(tr);
                        }
                        else   //条件值
                        {
                            td = new TableCell();
                            td.Width = Unit.Percentage(20);
                            td.Text = HttpUtility.HtmlEncode(txt_ConArr[i]);
                            td.HorizontalAlign = HorizontalAlign.Left;
                            tr.Cells.Add(td);
                            Table_TxtCon.Rows.Add(tr);
                        }
                    }
                    else   //单独处理最后一个条件值
                    {
                        td = new TableCell();
                        td.Width = Unit.Percentage(20);
                        td.Text = HttpUtility.HtmlEncode(txt_ConArr[i]);
                        td.HorizontalAlign = HorizontalAlign.Left;
                        tr.Cells.Add(td);
                        // An unfinished last row is padded with one empty spanning cell. For
                        // example, 8 items give 8 % 6 = 2 cells in the second row, plus a cell
                        // spanning 4.
                        if (txt_ConArr.Length % 6 != 0)
                        {
                            td = new TableCell();
                            td.ColumnSpan = 6 - (txt_ConArr.Length % 6);
                            tr.Cells.Add(td);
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
        #endregion

        #region GridView相邻行的指定列相同值合并
        /// <summary>
        /// 根据指定列的相同值进行相邻行单元格合并
        /// </summary>
        /// <param name="GridView1">名称</param>
        /// <param name="cellNum">要处理的单元格的列索引</param>
        public static void GroupRows(GridView GridView1, int cellNum)
        {
            int i = 0; //从第一行开始
            int count = 1;
            // Each pass starts a run at row i and scans forward while the cell text matches. On
            // the first mismatch it sets the run's RowSpan and leaves i at the start of the next
            // run.
            while (i < GridView1.Rows.Count - 1)
            {
                GridViewRow gvr = GridView1.Rows[i];
                i++;
                for (; i < GridView1.Rows.Count; i++)
                {
                    GridViewRow gvr1 = GridView1.Rows[i];
                    // Matching is an exact comparison of the rendered cell text.
                    if (gvr.Cells[cellNum].Text == gvr1.Cells[cellNum].Text)//判断是否在某列相同
                    {
                        gvr1.Cells[cellNum].Visible = false;//隐藏掉该列相同的单元格
                        count++; ;//合并行数量
                    }
                    else
                    {
                        gvr.Cells[cellNum].RowSpan = count;
                        count = 1;//重置合并行数量
                        break;
                    }
                    // The run that reaches the final row gets its RowSpan here, because no
                    // mismatch ends it. For A, A, B, row 0 spans 2 and B keeps its default span.
                    if (i == GridView1.Rows.Count - 1)
                    {
                        gvr.Cells[cellNum].RowSpan = count;
                    }
                }
            }
        }
        #endregion
    }
}
