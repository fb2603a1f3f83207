/*
 * Shows surgery statistics from criteria posted by a preceding page. On the first, non-postback
 * load BindData reads the posted fields directly, builds the criteria table, binds the result of
 * Stat_Surgry.Get_Surgry_Operation_Master to sgv1, keeps the generated SQL in hid_Sql, merges
 * repeated first-column cells with GroupRows and labels subtotal and total rows.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Linq;
using BLL.Stat;
using YYControls;

namespace Web.Stat 
{
    public class Stat_Surgry_Operation_Show : System.Web.UI.Page
    {
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected Web.UserCtrl.TitleTool TitleTool1;
        protected Label Lb_Title;
        protected Table Table_TxtCon;
        protected HiddenField hid_Sql;
        protected SmartGridView sgv1;

        protected void Page_Load(object sender, EventArgs e)
        {
            HisControl.HisLogin.ChkSession("");
            this.sgv1.Attributes.Add("style", "white-space:wrap;word-break:keep-all;word-wrap:normal");
            if (!IsPostBack)
            {
                this.TitleTool1.Add("手术统计结果", "");
                BindData();
            }
        }

        /// <summary>
        /// Reads the criteria straight from Request.Form, so it only works on the load that
        /// receives the posting page's fields; if any of the six is missing nothing is bound.
        /// </summary>
        private void BindData()
        {
            if (Request.Form["tb_Form_Stitle"] != null && Request.Form["tb_Form_HospitalID"] != null && Request.Form["tb_Form_Con"] != null && Request.Form["tb_Form_SItem"] != null && Request.Form["tb_Form_Group"] != null && Request.Form["tb_Form_StrCondition"] != null)
            {
                if (Request.Form["tb_Form_Stitle"].ToString() == "")
                {
                    this.Lb_Title.Text = "手术统计";
                }
                else
                {
                    this.Lb_Title.Text = HttpUtility.HtmlEncode(Request.Form["tb_Form_Stitle"].ToString());
                }
                // The hospital ID comes from the session; the posted tb_Form_HospitalID only has
                // to be present.
                string hospitalID = HisControl.HisLogin.SessionHospitalID();
                string con = Request.Form["tb_Form_Con"].ToString();
                string sitem = Request.Form["tb_Form_SItem"].ToString();
                string group = Request.Form["tb_Form_Group"].ToString();
                string txt_Con = Request.Form["tb_Form_StrCondition"].ToString();
                InitTxtCon(txt_Con);
                string strSql = "";
                // strSql is filled by reference with the SQL the query generated.
                sgv1.DataSource = Stat_Surgry.Get_Surgry_Operation_Master(hospitalID, con, sitem, group, ref strSql);
                //获取生成sql
                hid_Sql.Value = strSql;

                sgv1.DataBind();
                // GroupRows hides repeated column-0 cells but keeps their Text, so the checks
                // below can still compare column 0 across rows.
                GroupRows(sgv1, 0);
                //对小计和总计的处理
                if (sgv1.Rows.Count > 0)
                {
                    for (int i = 0; i < sgv1.Rows.Count-1;i++ )
                    {
                        // A row with an empty ("&nbsp;") second column whose column-0 value
                        // differs from the next row ends a group and is labelled 小计; stopping at
                        // Count - 1 keeps i + 1 in range.
                        if (sgv1.Rows[i].Cells[1].Text.Trim() == "&nbsp;" && sgv1.Rows[i].Cells[0].Text != sgv1.Rows[i + 1].Cells[0].Text)
                        {
                            sgv1.Rows[i].Cells[1].Text = "<font style='font-weight:bold'>小计</font>";
                        }
                    }
                    // The last row is the grand total; its label replaces column 0 when column 1
                    // is not empty.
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
        /// Lays the comma-separated criteria out as alternating label and value cells, six per
        /// table row, each HTML-encoded; text without a comma builds nothing.
        /// </summary>
        public void InitTxtCon(string txt_Con)
        {
            //初始化输入框
            TableRow tr = null;
            TableCell td = null;
            if (txt_Con.Contains(','))
            {
                string[] strs = txt_Con.Split(',');
                for (int i = 0; i < strs.Length; i++)
                {
                    if (i % 6 == 0)
                        tr = new TableRow();
                    if (i != strs.Length - 1)
                    {
                        if (i % 2 == 0)
                        {
                            td = new TableCell();
                            td.Width = Unit.Percentage(13);
                            td.Text = HttpUtility.HtmlEncode(strs[i]) + "：";
                            td.HorizontalAlign = HorizontalAlign.Right;
                            td.Font.Bold = true;
                            tr.Cells.Add(td);
                            Table_TxtCon.Rows.Add(tr);
                        }
                        else
                        {
                            td = new TableCell();
                            td.Width = Unit.Percentage(20);
                            td.Text = HttpUtility.HtmlEncode(strs[i]);
                            td.HorizontalAlign = HorizontalAlign.Left;
                            tr.Cells.Add(td);
                            Table_TxtCon.Rows.Add(tr);
                        }
                    }
                    else
                    {
                        td = new TableCell();
                        td.Width = Unit.Percentage(20);
                        td.Text = HttpUtility.HtmlEncode(strs[i]);
                        td.HorizontalAlign = HorizontalAlign.Left;
                        tr.Cells.Add(td);
                        // Unlike the checkout page, any short last row is padded, even when there
                        // is only one row: for 4 elements, 4 % 6 = 4, so a filler spanning 6 - 4 =
                        // 2 columns.
                        if (strs.Length % 6 != 0)
                        {
                            td = new TableCell();
                            td.ColumnSpan = 6 - strs.Length % 6;
                            tr.Cells.Add(td);
                            Table_TxtCon.Rows.Add(tr);
                        }
                        else
                            Table_TxtCon.Rows.Add(tr);
                    }
                }
            }
        }

        //分组
        public static void GroupRows(GridView GridView1, int cellNum)
        {
            // Merges each run of equal Text in column cellNum into the run's first cell via
            // RowSpan and hides the rest; j counts the run. For B, C, C the run C, C ends on the
            // last row, so row 1 gets RowSpan 2 from the check below.
            int i = 0;
            int j = 1;
            while (i < GridView1.Rows.Count - 1)
            {
                var r = GridView1.Rows[i];
                i++;
                for (; i < GridView1.Rows.Count; i++)
                {
                    var r2 = GridView1.Rows[i];
                    if (r.Cells[cellNum].Text == r2.Cells[cellNum].Text)
                    {
                        r2.Cells[cellNum].Visible = false;
                        j++;
                    }
                    else
                    {
                        r.Cells[cellNum].RowSpan = j;
                        j = 1;
                        break;
                    }
                    if (i == GridView1.Rows.Count - 1)
                    {
                        r.Cells[cellNum].RowSpan = j;
                    }
                }
            }
        }
    }
}
