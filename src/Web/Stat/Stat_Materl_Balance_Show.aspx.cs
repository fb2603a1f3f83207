/*
 * Builds the results page for a material carry-over statistic from values posted by a previous
 * form. On the first request, Page_Load calls BindData. BindData sets the title, has InitTxtCon
 * lay out the condition text, and fetches rows from the BLL, keeping the generated SQL in a hidden
 * field. It then binds the grid, merges equal first-column cells with GroupRows, and marks
 * subtotal and total rows.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;


using System.Data.SqlClient;
using YYControls;

namespace Web.Stat
{
    public class Stat_Materl_Balance_Show : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected Web.UserCtrl.TitleTool TitleTool1;
        protected Label Lb_Title;
        protected Table Table_TxtCon;
        protected HiddenField hid_Sql;
        protected SmartGridView sgv1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // The session check runs first on every request, before any posted value is read.
            HisControl.HisLogin.ChkSession("");
            sgv1.Attributes.Add("style", "white-space:wrap;word-break:keep-all;word-wrap:normal");
            // Postbacks skip binding, so the grid is filled only on the request that arrives with
            // the posted form fields.
            if (!IsPostBack)
            {
                TitleTool1.Add("物资结转统计结果", "");
                BindData();
            }
        }
        /// <summary>
        /// 基础数据初始化及数据绑定
        /// </summary>
        private void BindData()
        {
            // All six fields must be present; if any is missing, the title, condition table and
            // grid stay empty.
            if (Request.Form["tb_Form_Stitle"] != null
                && Request.Form["tb_Form_HospitalID"] != null
                && Request.Form["tb_Form_Con"] != null && Request.Form["tb_Form_SItem"] != null
                && Request.Form["tb_Form_Group"] != null && Request.Form["tb_Form_StrCondition"] != null
                )
            { 
                //标题
                if (Request.Form["tb_Form_Stitle"].ToString() == "")
                {
                    Lb_Title.Text = "物资结转统计";
                }
                else
                {
                    // The posted title is HTML-encoded because Label text is rendered without
                    // encoding.
                    Lb_Title.Text = HttpUtility.HtmlEncode(Request.Form["tb_Form_Stitle"].ToString());
                }
                // The hospital ID comes from the session, not from the posted tb_Form_HospitalID,
                // which is only checked for presence.
                string hospitalID =  HisControl.HisLogin.SessionHospitalID();
                string con = Request.Form["tb_Form_Con"].ToString();
                string sItem = Request.Form["tb_Form_SItem"].ToString();
                string sGroup = Request.Form["tb_Form_Group"].ToString();
                string txt_Con = Request.Form["tb_Form_StrCondition"].ToString();

                InitTxtCon(txt_Con);

                string strSql = "";
                // The BLL returns the SQL it built through the out parameter, and the hidden field
                // carries it into the rendered page.
                sgv1.DataSource = BLL.Stat.Stat_Materl.Get_Drug_Balance_Master(hospitalID, con, sItem, sGroup, out strSql);
                hid_Sql.Value = strSql;
                sgv1.DataBind();
                // Merging runs before labelling; hidden cells keep their Text, so the comparison
                // below still sees every row's first-column value.
                Stat_Materl_Balance_Show.GroupRows(sgv1, 0);
                if (sgv1.Rows.Count > 0)
                {
                    for (int i = 0; i < sgv1.Rows.Count - 1; i++)
                    {
                        // An empty second cell renders as "&nbsp;"; when the next row starts a new
                        // first-column value, this row closes its group and is labelled as the
                        // subtotal.
                        if (sgv1.Rows[i].Cells[1].Text.Trim() == "&nbsp;"
                            && sgv1.Rows[i].Cells[0].Text != sgv1.Rows[i + 1].Cells[0].Text
                            )
                        {
                            sgv1.Rows[i].Cells[1].Text="<font style='font-weight:bold'>小计</font>";
                        }
                    }
                    // The last row is the grand total: it is labelled in the second column if that
                    // is empty, otherwise in the first.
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
            return;
        }

        /// <summary>
        /// 包含自定义条件表格处理
        /// </summary>
        public void InitTxtCon(string txt_Con)
        {
            TableRow tr = null;
            TableCell tc = null;

            // Text without a comma produces no condition table at all.
            if (txt_Con.Contains(','))
            {
                string[] strList = txt_Con.Split(',');
                for (int i = 0; i < strList.Length; i++)
                {
                    // Items alternate label and value, six items (three pairs) per table row.
                    if (i % 6 == 0)
                    {
                        tr = new TableRow();
                    }
                    if (i != strList.Length - 1)
                    {
                        if (i % 2 == 0)
                        {
                            tc = new TableCell();
                            tc.Width = Unit.Percentage(13.0);
                            tc.Text = HttpUtility.HtmlEncode(strList[i]) + "：";
                            tc.HorizontalAlign = HorizontalAlign.Right;
                            tc.Font.Bold = true;
                            tr.Cells.Add(tc);
                            Table_TxtCon.Rows.Add(tr);
                        }
                        else
                        {
                            tc = new TableCell();
                            tc.Width = Unit.Percentage(20.0);
                            tc.Text = HttpUtility.HtmlEncode(strList[i]);
                            tc.HorizontalAlign = HorizontalAlign.Left;
                            tr.Cells.Add(tc);
                            Table_TxtCon.Rows.Add(tr);
                        }
                    }
                    else
                    {
                        // The last item always gets value styling. For "A,1,B,2,C" (5 items), C
                        // becomes a value cell and a filler cell with ColumnSpan 6-5=1 pads the
                        // row.
                        tc = new TableCell();
                        tc.Width = Unit.Percentage(20.0);
                        tc.Text = HttpUtility.HtmlEncode(strList[i]);
                        tc.HorizontalAlign = HorizontalAlign.Left;
                        tr.Cells.Add(tc);
                        if (strList.Length % 6 != 0)
                        {
                            tc = new TableCell();
                            tc.ColumnSpan = 6 - strList.Length % 6;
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
        /// Merges runs of consecutive rows with equal text in column cellNum: the run's first cell
        /// gets RowSpan equal to the run length, and the others are hidden. For texts X,X,Y, row 0
        /// gets RowSpan 2, row 1's cell is hidden, and row 2 is left unchanged.
        /// </summary>
        public static void GroupRows(GridView GridView1, int cellNum)
        {
            int i = 0;
            int count = 1;

            while (i < GridView1.Rows.Count - 1)
            {
                GridViewRow gvr = GridView1.Rows[i];
                i++;
                for (; i < GridView1.Rows.Count; i++)
                {
                    GridViewRow nextGvr = GridView1.Rows[i];
                    if (gvr.Cells[cellNum].Text == nextGvr.Cells[cellNum].Text)
                    {
                        nextGvr.Cells[cellNum].Visible = false;
                        count++;
                    }
                    else
                    {
                        gvr.Cells[cellNum].RowSpan = count;
                        count = 1;
                        // The break leaves i on the differing row, so the outer loop starts the
                        // next run there.
                        break;
                    }
                    // A run that reaches the final row has no differing row to close it, so its
                    // span is set here.
                    if (i == GridView1.Rows.Count - 1)
                    {
                        gvr.Cells[cellNum].RowSpan = count;
                    }
                }
            }
        }
    }
}
