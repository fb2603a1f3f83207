/*
 * Shows the outpatient consultation statistics result page, built from criteria posted by another
 * form. On the first load, BindData reads the tb_Form_* fields and sets the title. It lays out the
 * condition list through InitTxtCon, binds the result of Stat_ODoct.Get_ODoct_Consultation_Master
 * to sgv1 and keeps the returned SQL text in hid_Sql. GroupRows then merges equal first-column
 * cells, and BindData labels subtotal and total rows by looking for empty second cells.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using BLL.Stat;
using HisControl;
using YYControls;

namespace Web.Stat
{
    public partial class Stat_ODoct_Consultation_Show : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            HisLogin.ChkSession("");
            sgv1.Attributes.Add("style", "white-space:wrap;word-break:keep-all;word-wrap:normal");
            // Binding runs only on the first request, when the criteria arrive as posted form
            // fields.
            if (!IsPostBack)
            {
                TitleTool1.Add("门诊会诊统计结果", "");
                BindData();
            }
        }

        private void BindData()
        {
            // All six posted fields must be present or nothing is bound; tb_Form_HospitalID only
            // takes part in this check, since the hospital comes from the session below.
            if (Request.Form["tb_Form_Stitle"] != null && Request.Form["tb_Form_HospitalID"] != null && Request.Form["tb_Form_Con"] != null && Request.Form["tb_Form_SItem"] != null && Request.Form["tb_Form_Group"] != null && Request.Form["tb_Form_StrCondition"] != null)
            {
                if (Request.Form["tb_Form_Stitle"].ToString() == "")
                {
                    Lb_Title.Text = "门诊会诊统计";
                }
                else
                {
                    Lb_Title.Text = HttpUtility.HtmlEncode(Request.Form["tb_Form_Stitle"].ToString());
                }
               
                string hospitalID =HisControl.HisLogin.SessionHospitalID();
                string timeType = Request.Form["tb_Form_Con"].ToString();
                string sItemValue = Request.Form["tb_Form_SItem"].ToString();
                string sGroupValue = Request.Form["tb_Form_Group"].ToString();
                string txtCon = Request.Form["tb_Form_StrCondition"].ToString();
                InitTxtCon(txtCon);
                string sqlStr = "";
                // The call fills sqlStr through ref, and the page keeps it in the hid_Sql hidden
                // field.
                sgv1.DataSource = BLL.Stat.Stat_ODoct.Get_ODoct_Consultation_Master(hospitalID, timeType, sItemValue, sGroupValue, ref sqlStr);
                hid_Sql.Value = sqlStr;
                sgv1.DataBind();

                //分组合并
                GroupRows(sgv1, 0);
                // This runs after GroupRows. Hiding a merged cell leaves its Text unchanged, so
                // the first-column comparisons below still see every row's value.
                if (sgv1.Rows.Count > 0)
                {
                    //小计合并
                    for (int i = 0; i < sgv1.Rows.Count - 1; i++)
                    {
                        // An empty second cell (rendered as &nbsp;) on a row that ends a run of
                        // equal first-column values marks a subtotal row; for rows
                        // (A,x),(A,&nbsp;),(B,y) the second row gets 小计.
                        if ((sgv1.Rows[i].Cells[1].Text.Trim() == "&nbsp;") & (sgv1.Rows[i].Cells[0].Text != sgv1.Rows[i + 1].Cells[0].Text))
                        {
                            sgv1.Rows[i].Cells[1].Text = "<font style='font-weight:bold'>小计</font>";
                        }
                    }
                    //合计
                    if (sgv1.Rows[sgv1.Rows.Count - 1].Cells[1].Text.Trim() == "&nbsp;")
                    {
                        // The last row is the grand total: the label goes into the empty second
                        // cell, otherwise it replaces the first-column text.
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
        /// Lays comma-separated condition text out as label/value cells, six per table row; text
        /// without a comma adds nothing. For example, "A,1,B,2,C,3,D,4" gives A：|1|B：|2|C：|3, then
        /// D：|4 plus a filler cell spanning 4 columns.
        /// </summary>
        public void InitTxtCon(string txt_Con)
        {
            TableRow tr = null;
            TableCell td = null;
            if (txt_Con.Contains(','))
            {
                string[] str = txt_Con.Split(',');
                for (int i = 0; i < str.Length; i++)
                {
                    if (i % 6 == 0)
                    {
                        tr = new TableRow();
                    }
                    // Items at even positions are bold right-aligned labels with a colon; odd ones
                    // are values. The last item is always drawn as a value, so in "A,1,B" B gets
                    // no colon.
                    if (i != str.Length - 1)
                    {
                        if (i % 2 == 0)
                        {
                            td = new TableCell();
                            td.Width = Unit.Percentage(13);
                            td.Text = HttpUtility.HtmlEncode(str[i]) + "：";
                            td.HorizontalAlign = HorizontalAlign.Right;
                            td.Font.Bold = true;
                            tr.Cells.Add(td);
                            Table_TxtCon.Rows.Add(tr);
                        }
                        else
                        {
                            td = new TableCell();
                            td.Width = Unit.Percentage(20);
                            td.Text = HttpUtility.HtmlEncode(str[i]);
                            td.HorizontalAlign = HorizontalAlign.Left;
                            tr.Cells.Add(td);
                            Table_TxtCon.Rows.Add(tr);
                        }
                    }
                    else
                    {
                        td = new TableCell();
                        td.Width = Unit.Percentage(20);
                        td.Text = HttpUtility.HtmlEncode(str[i]);
                        td.HorizontalAlign = HorizontalAlign.Left;
                        tr.Cells.Add(td);
                        if (str.Length % 6 != 0)
                        {
                            td = new TableCell();
                            td.ColumnSpan = 6 - str.Length % 6;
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
        /// <summary>
        /// 单元格合并
        /// </summary>
        /// <param name="GridView1"></param>
        /// <param name="cellNum">第几列开始合并</param>
        public static void GroupRows(GridView GridView1, int cellNum)
        {
            //单元格合并
            int iCurrent = 0;
            // iCount is the length of the current run of equal values in column cellNum. For
            // X,X,Y, row 1 is hidden, row 0 gets RowSpan 2 when Y differs, and row 2 starts the
            // next run. Grids with fewer than two rows are untouched.
            int iCount = 1;
            while (iCurrent < GridView1.Rows.Count - 1)
            {
                GridViewRow current_row = GridView1.Rows[iCurrent];
                iCurrent++;
                for (; iCurrent < GridView1.Rows.Count; iCurrent++)
                {
                    GridViewRow NextRow = GridView1.Rows[iCurrent];
                    if (current_row.Cells[cellNum].Text == NextRow.Cells[cellNum].Text)
                    {
                        NextRow.Cells[cellNum].Visible = false;
                        iCount++;
                    }
                    else
                    {
                        current_row.Cells[cellNum].RowSpan = iCount;
                        iCount = 1;
                        break;
                    }
                    // A run that reaches the last row has no differing row to end it, so its span
                    // is set here; for X,X, row 0 gets RowSpan 2.
                    if (iCurrent == GridView1.Rows.Count - 1)
                    {
                        current_row.Cells[cellNum].RowSpan = iCount;
                    }
                }
            }
        }
    }
}
