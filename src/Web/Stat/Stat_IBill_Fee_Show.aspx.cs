/*
 * Builds the inpatient billing statistics page. A criteria page posts the hospital, condition,
 * item, group and date-type fields, and Page_Load copies them into server-side text boxes so that
 * later postbacks can read them from view state. BindData passes those values and the SQL field
 * expression from getdataField to Stat_OBill.Get_IBillInfo, shows the result in sgv1 and then
 * merges cells and labels subtotal and total rows. Each query's table and SQL text are kept in
 * session. The print handler fills an RDLC report from that table, the chart link transfers to a
 * chart page, and the Ajax method SaveToExcel writes a tab-separated file only for SQL that
 * matches the stored text.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Caching;
using System.Security.Principal;
using System.IO;
using System.Collections.Generic;
using BLL.Stat;
using DAL;
using BLL.Admin;
using YYControls;
using AjaxPro;
using System.Text;
using Microsoft.Reporting.WebForms;
using HisControl;

namespace Web.Stat
{
    /// <summary>
    /// Its state lives in the hidden Txt_Form_* text boxes and hidden fields, plus session keys
    /// "dt" and "Stat_IBill_Fee_Sql", so postback handlers can rebuild the query without the
    /// original form post.
    /// </summary>
    public class Stat_IBill_Fee_Show : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected TextBox Txt_Form_HospitalID;
        protected TextBox Txt_Form_TxtCon;
        protected TextBox Txt_Form_Con;
        protected TextBox Txt_Form_SItem;
        protected TextBox Txt_Form_Group;
        protected TextBox Txt_Form_Method;
        protected TextBox Txt_Form_DateType;
        protected HiddenField hid_Url;
        protected HiddenField hid_Sql;
        protected HiddenField h_groupName;
        protected HiddenField h_ItemName;
        protected HiddenField h_groupVlaue;
        protected HiddenField h_ItemValue;
        protected LinkButton LbtnPrint;
        protected LinkButton lb_Chart;
        protected Label Lb_Title;
        protected Table Table_TxtCon;
        protected ReportViewer ReportViewer1;
        protected SmartGridView sgv1;
        protected RadioButtonList ck_Data;
        private DataSet ds;
        /// <summary>
        /// Holds the statistics table for the current request. It is filled from Session["dt"] by
        /// BindData and LbtnPrint_Click before it is used.
        /// </summary>
        private DataTable dt;
        protected Web.UserCtrl.TitleTool TitleTool1;
        /// <summary>
        /// Checks the session, registers the Ajax type and sets the page title on every request.
        /// The query runs only on a first load that carries the criteria form post.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            HisLogin.ChkSession("");
            // Registering the page type lets client script call SaveToExcel, the method marked
            // AjaxMethod.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Stat_IBill_Fee_Show));
            TitleTool1.Add("住院收费统计", "");
            sgv1.Attributes.Add("style", "white-space:wrap;word-break:keep-all;word-wrap:normal");
            // On postbacks the criteria come from the text boxes restored by view state, so the
            // Request.Form path runs only on the first load.
            if (!IsPostBack)
            {
                BindGroup();
                // The page binds only when it arrives from the criteria form with these fields
                // posted. A direct visit shows an empty grid.
                if (Request.Form["Txt_Form_Stitle"] != null && Request.Form["Txt_Form_HospitalID"] != null && Request.Form["Txt_Form_Con"] != null && Request.Form["Txt_Form_SItem"] != null && Request.Form["Txt_Form_Group"] != null && Request.Form["Txt_Form_TxtCon"] != null && Request.Form["Txt_Form_TxtCon"] != null)
                {
                    // The hospital comes from the login session and not from the posted
                    // Txt_Form_HospitalID value.
                    string HospitalID = HisControl.HisLogin.SessionHospitalID();//医院
                    string Con = Request.Form["Txt_Form_Con"].ToString();
                    string SItem = Request.Form["Txt_Form_SItem"].ToString();
                    string Group = Request.Form["Txt_Form_Group"].ToString();
                    string COL = "col";
                    string titleName = Request.Form["Txt_Form_Stitle"].ToString().Trim();
                    string dataType = Request.Form["Txt_Form_DateType"].ToString().Trim();
                    // The posted title is HTML-encoded for display. LbtnPrint_Click and
                    // lb_Chart_Click decode it again before passing it on.
                    if (titleName != "")
                    {
                        Lb_Title.Text = HttpUtility.HtmlEncode(titleName);
                    }
                    else
                    {
                        Lb_Title.Text = "住院收费统计";
                    }
                    // The condition text is a comma-separated list of label/value pairs.
                    // InitTxtCon renders it as a table, and the print handler parses it into the
                    // report header.
                    Txt_Form_TxtCon.Text = Request.Form["Txt_Form_TxtCon"].ToString();//条件－文本

                    Txt_Form_HospitalID.Text = HospitalID;
                    Txt_Form_Con.Text = Con;
                    Txt_Form_SItem.Text = SItem;
                    Txt_Form_Group.Text = Group;
                    // The layout method is always "col" here, and Getrdlc is also called with
                    // "col", so only the column templates are reached from this page.
                    Txt_Form_Method.Text = COL;
                    Txt_Form_DateType.Text = dataType;
                    BindData();
                }
            }
        }

        /// <summary>
        ///  分行列克统计　数据报表
        /// </summary>
        public void BindData()
        {
            #region 参数
            // Reads every parameter back from the server text boxes, which lets this method serve
            // both the first load and the ck_Data postback.
            string HospitalID = HisControl.HisLogin.SessionHospitalID();
            string Con = Txt_Form_Con.Text;
            string rowcol = Txt_Form_Method.Text;
            string SItem = Txt_Form_SItem.Text;
            string Group = Txt_Form_Group.Text;
            string dataType = Txt_Form_DateType.Text;
            // The condition table is rebuilt on every bind because controls added at run time are
            // not kept across postbacks.
            InitTxtCon(Txt_Form_TxtCon.Text);
            // The measured column depends on the date type and on the ck_Data selection, so a
            // change in ck_Data changes the query.
            string dataField = getdataField();//取得数据字段
            #endregion
            string strSql = "";
            // Removing the cached table first makes the null check pass, so every call runs
            // Get_IBillInfo again with the current settings.
            Session.Remove("dt");
            if (Session["dt"] == null)
            {
                //1　取得 分行列 统计结果 数据集
                Session["dt"] = Stat_OBill.Get_IBillInfo(HospitalID, Con, SItem, Group, rowcol, ref strSql, dataField, dataType);
            }
            this.dt = (System.Data.DataTable)Session["dt"];
            // Get_IBillInfo returns the SQL it built through the ref parameter. That text goes to
            // the hidden field and to the session key that SaveToExcel compares against.
            hid_Sql.Value = strSql;
            Session["Stat_IBill_Fee_Sql"] = strSql;

            sgv1.DataSource = dt;
            sgv1.DataBind();
            // Column 0 is merged before the alignment and label pass. Later cell-0 comparisons
            // read the merged text, which GroupRows leaves unchanged, so they still work.
            GroupRows(sgv1, 0);
            if (sgv1.Rows.Count > 0)
            {
                // Walks each grid row. This assumes each row has at least as many cells as dt has
                // columns, since the inner loop indexes cells by the table's column count.
                for (int r = 0; r < sgv1.Rows.Count; r++)
                {
                    #region 右对齐
                    for (int c = 0; c < dt.Columns.Count; c++)
                    {
                        double dTemp = 0;
                        // Cells that parse as numbers or dates are right-aligned and all others
                        // are left-aligned. For example "12.50" and "2021-03-01" go right, and a
                        // department name goes left.
                        if (double.TryParse(sgv1.Rows[r].Cells[c].Text, out dTemp))
                        {
                            sgv1.Rows[r].Cells[c].HorizontalAlign = HorizontalAlign.Right;
                        }
                        else
                        {
                            DateTime dtDate; ;
                            if (DateTime.TryParse(sgv1.Rows[r].Cells[c].Text, out dtDate))
                            {
                                sgv1.Rows[r].Cells[c].HorizontalAlign = HorizontalAlign.Right;
                            }
                            else
                            {
                                sgv1.Rows[r].Cells[c].HorizontalAlign = HorizontalAlign.Left;
                            }
                        }
                    }
                    #endregion
                    //设置小计格式
                    if (r < sgv1.Rows.Count - 1 && sgv1.Rows[r].Cells[1].Text.Trim() == "&nbsp;" && sgv1.Rows[r].Cells[0].Text != sgv1.Rows[r + 1].Cells[0].Text)
                    {
                        // A row gets the subtotal label when its second cell renders empty and the
                        // next row starts a new first-column group. For example, rows (A, x), (A,
                        // empty), (B, y) mark the middle row. The last row is left to the total
                        // step below.
                        sgv1.Rows[r].Cells[1].Text = "<font style='font-weight:bold'>小计</font>";
                        sgv1.Rows[r].Cells[1].HorizontalAlign = HorizontalAlign.Right;
                    }
                }
                //合计列
                if (sgv1.Rows[sgv1.Rows.Count - 1].Cells[1].Text.Trim() == "&nbsp;")
                {
                    // When the final row's second cell is empty, the total label goes there and
                    // the first column keeps its value.
                    sgv1.Rows[sgv1.Rows.Count - 1].Cells[1].Text = "<font style='font-weight:bold'>合计</font>";
                    sgv1.Rows[sgv1.Rows.Count - 1].Cells[1].HorizontalAlign = HorizontalAlign.Right;
                }
                else
                {
                    // Otherwise the total label replaces the first cell's text.
                    sgv1.Rows[sgv1.Rows.Count - 1].Cells[0].Text = "<font style='font-weight:bold'>合计</font>";
                    sgv1.Rows[sgv1.Rows.Count - 1].Cells[0].HorizontalAlign = HorizontalAlign.Right;
                }
            }
        }

        /// <summary>
        /// 初始化　统计条件显示
        /// </summary>
        /// <param name="txt_Con">条件</param>
        public void InitTxtCon(string txt_Con)
        {
            // Lays out the label/value pairs three to a row, so a row holds up to six cells: label
            // 13% wide, bold and right-aligned, and value 20% wide and left-aligned. Input without
            // a comma renders nothing.
            TableRow tr = null;
            TableCell tc = null;
            // A single value with no comma is not shown at all.
            if (txt_Con.Contains(','))
            {
                string[] templstTxt = txt_Con.Split(',');
                for (int i = 0; i < templstTxt.Length; i++)
                {
                    // Every sixth element starts a new row. Index 0 always creates one, so tr is
                    // set before any cell is added.
                    if (i % 6 == 0)
                    {
                        tr = new TableRow();
                    }
                    // Whatever its index, the last element is always written as a value cell.
                    if (i != (templstTxt.Length - 1))
                    {
                        // Even indexes are labels and odd indexes are values. For "A,1,B,2" the
                        // cells are "A：", "1", "B：", "2".
                        if (i % 2 == 0)
                        {
                            tc = new TableCell();
                            tc.Width = Unit.Percentage(13);
                            tc.Text = HttpUtility.HtmlEncode(templstTxt[i]) + "：";
                            tc.HorizontalAlign = HorizontalAlign.Right;
                            tc.Font.Bold = true;
                            tr.Cells.Add(tc);
                            Table_TxtCon.Rows.Add(tr);
                        }
                        else
                        {
                            tc = new TableCell();
                            tc.Width = Unit.Percentage(20);
                            tc.Text = HttpUtility.HtmlEncode(templstTxt[i]);
                            tc.HorizontalAlign = HorizontalAlign.Left;
                            tr.Cells.Add(tc);
                            Table_TxtCon.Rows.Add(tr);
                        }
                    }
                    else
                    {
                        // The last element closes the current row, which may be padded below.
                        tc = new TableCell();
                        tc.Width = Unit.Percentage(20);
                        tc.Text = HttpUtility.HtmlEncode(templstTxt[i]);
                        tc.HorizontalAlign = HorizontalAlign.Left;
                        tr.Cells.Add(tc);
                        // Rows after the first are padded so their columns line up with the full
                        // first row. A short single-row list gets no padding.
                        if (templstTxt.Length % 6 != 0 && templstTxt.Length > 6)
                        {
                            tc = new TableCell();
                            // Example: with 8 elements, the second row holds elements 6 and 7, and
                            // the spacer spans 6 − 8 % 6 = 4 columns.
                            tc.ColumnSpan = 6 - templstTxt.Length % 6;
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
        /// <param name="cellNum">第一个单元格开始列</param>
        public static void GroupRows(GridView GridView1, int cellNum)
        {
            //定义要合并的开始列 
            //取得GridView的总行数 
            int rowsNum = GridView1.Rows.Count;
            //循环每一行 
            //临时变量i用来保存循环中的行数 
            int i = 0;
            //相同行数 
            int cellRowSpan = 1;
            // Each outer pass takes the first row of a run of equal values in column cellNum and
            // scans forward. Every following equal cell is hidden and the first one's RowSpan
            // grows.
            while (i < (rowsNum - 1))
            {
                //取出当前的行 
                GridViewRow row = GridView1.Rows[i];
                // i now points at the row after the run's start, and the inner loop moves it
                // forward, so the outer loop resumes at the first row that differs.
                i++;
                //对i循的查找每一行 
                while (i < rowsNum)
                {
                    // Example with column values A, A, B: row 0 is the anchor, row 1 matches and
                    // is hidden with span 2, and row 2 differs, so row 0 gets RowSpan 2 and the
                    // scan restarts at row 2.
                    GridViewRow nextRow = GridView1.Rows[i];
                    //取出下一行 
                    if (row.Cells[cellNum].Text == nextRow.Cells[cellNum].Text)
                    {
                        //如果相同，则在下一行记录该单元格[不显示] 
                        nextRow.Cells[cellNum].Visible = false;
                        //统计行数，该行占用多少行 
                        cellRowSpan++;
                    }
                    else
                    {
                        //不相同，则跳出循环，开始对下一行进行匹配 
                        //在相应的单元格上设置该单元格所要占用的行数 
                        row.Cells[cellNum].RowSpan = cellRowSpan;
                        //重设循环行数 
                        cellRowSpan = 1;
                        // Leaving the loop here keeps i at the differing row, which becomes the
                        // next anchor.
                        break;
                    }

                    // A run that reaches the last row never hits the break, so its span is written
                    // here. For example, A, A gives row 0 RowSpan 2.
                    if (i == (rowsNum - 1))
                    {
                        row.Cells[cellNum].RowSpan = cellRowSpan;
                    }
                    i++;
                }
            }
        }

        /// <summary>
        /// Serves both print buttons. The sender's ID decides between the plain template and the
        /// "_icon" template.
        /// </summary>
        protected void LbtnPrint_Click(object sender, EventArgs e)//保单，　打印
        {
            // Any button other than LbtnPrint, such as the icon variant, gets the "_icon"
            // template.
            LinkButton lbtn = (LinkButton)sender;

            #region 区域设置参数HospitalID, DateType, Con, Method, SItem, Group
            // Clearing earlier data sources stops data sources from a previous print from piling
            // up across postbacks.
            ReportViewer1.LocalReport.DataSources.Clear();

            string HospitalID = HisControl.HisLogin.SessionHospitalID();//医院
            string Con = Txt_Form_Con.Text;
            string rowcol = Txt_Form_Method.Text;
            string SItem = Txt_Form_SItem.Text;
            string Group = Txt_Form_Group.Text;
            string dataType = Txt_Form_DateType.Text;
            string sql_condition = "";
            string dataField = getdataField();//取得数据字段
            #endregion

            // Reuses the table stored by the last BindData. It re-queries only if the session
            // entry is gone, and then also refreshes the stored SQL.
            if (Session["dt"] == null)
            {
                //1　取得 分行列 统计结果 数据集
                Session["dt"] = Stat_OBill.Get_IBillInfo(HospitalID, Con, SItem, Group, rowcol, ref sql_condition, dataField, dataType);
            }
            this.dt = (System.Data.DataTable)Session["dt"];
            hid_Sql.Value = sql_condition;
            Session["Stat_IBill_Fee_Sql"] = sql_condition;

            // Getrdlc returns "report path|data source name|condition source name", or an empty
            // string when the item/group pair has no template.
            string model = "";//选择模板
            if (lbtn.ID == "LbtnPrint")
            {
                model = Getrdlc(SItem, Group, "col", "");
            }
            else
            {
                model = Getrdlc(SItem, Group, "col", "_icon");
            }

            // An empty model means no template fits the current item and group, so the user is
            // told to print from the browser or Excel.
            if (model.Length > 1)
            {
                // Every non-empty string Getrdlc builds has three parts, so rdlc[1] and rdlc[2]
                // exist.
                string[] rdlc = model.Split('|');
                if (rdlc.Length > 0)
                {
                    ReportViewer1.LocalReport.ReportPath = Server.MapPath(rdlc[0]);
                    // An empty table is not bound, and the user gets the no-template alert
                    // instead.
                    if (dt.Rows.Count != 0)//防止会丢掉表名，导致打印失败
                    {
                        ReportViewer1.LocalReport.DataSources.Clear();
                        // The data table is registered under the name the RDLC file expects. The
                        // name comes from the second part of the model string.
                        ReportDataSource rds = new ReportDataSource(rdlc[1], dt);
                        ReportViewer1.LocalReport.DataSources.Add(rds);
                        if (rdlc.Length > 1)
                        {
                            #region 统计标题 数据表Con

                            // Builds a one-row header table, named "Con", holding the hospital,
                            // title, period, author and the filter values shown on the printed
                            // report.
                            DataTable table = new DataTable();
                            table.TableName = "Con";

                            table.Columns.Add("医院");
                            table.Columns.Add("统计标题");
                            table.Columns.Add("统计时间");
                            table.Columns.Add("制表人");
                            table.Columns.Add("开单科室");
                            table.Columns.Add("开单医生");
                            table.Columns.Add("执行科室");
                            table.Columns.Add("收款员");
                            table.Columns.Add("费别");
                            DataRow dr = table.NewRow();

                            string txt_con = Txt_Form_TxtCon.Text;
                            // The fields default to empty strings and are filled from the
                            // comma-separated condition pairs. Without a comma, the hospital,
                            // title and author are left unset too.
                            if (txt_con.Contains(','))
                            {
                                string[] templstTxt = txt_con.Split(',');

                                // Reads HospitalName and WorkerName from the session, so both must
                                // have been set at login.
                                dr["医院"] = Session["HospitalName"].ToString();
                                dr["统计标题"] = HttpUtility.HtmlDecode(Lb_Title.Text);
                                dr["统计时间"] = "";
                                dr["制表人"] = Session["WorkerName"].ToString();
                                dr["开单科室"] = "";
                                dr["开单医生"] = "";
                                dr["执行科室"] = "";
                                dr["收款员"] = "";
                                dr["费别"] = "";
                                for (int i = 0; i < templstTxt.Length; i++)
                                {
                                    // Only even indexes that have a following value are treated as
                                    // labels. The value is then at i + 1, so the index never runs
                                    // past the end.
                                    if (i != (templstTxt.Length - 1) && i % 2 == 0)
                                    {
                                        //找出日期
                                        if (templstTxt[i].ToString().Trim().IndexOf("日期") >= 0)
                                        {
                                            // Any label containing "日期" sets the period. If more
                                            // than one matches, the last one wins. For example,
                                            // the pair "开始日期,2021-01-01" gives 统计时间 =
                                            // "2021-01-01".
                                            dr["统计时间"] = templstTxt[i + 1].ToString().Trim();
                                        }

                                        //找出表头
                                        if (templstTxt[i].ToString().Trim() == "开单科室")
                                        {
                                            dr["开单科室"] = templstTxt[i + 1].ToString().Trim();
                                        }
                                        if (templstTxt[i].ToString().Trim() == "开单医生")
                                        {
                                            dr["开单医生"] = templstTxt[i + 1].ToString().Trim();
                                        }
                                        if (templstTxt[i].ToString().Trim() == "执行科室")
                                        {
                                            dr["执行科室"] = templstTxt[i + 1].ToString().Trim();
                                        }
                                        if (templstTxt[i].ToString().Trim() == "收款员")
                                        {
                                            dr["收款员"] = templstTxt[i + 1].ToString().Trim();
                                        }
                                        if (templstTxt[i].ToString().Trim() == "费别")
                                        {
                                            dr["费别"] = templstTxt[i + 1].ToString().Trim();
                                        }
                                    }
                                }

                            }
                            table.Rows.Add(dr);
                            // The header table is registered under the third part of the model
                            // string.
                            ReportDataSource rds1 = new ReportDataSource(rdlc[2], table);
                            ReportViewer1.LocalReport.DataSources.Add(rds1);

                            #endregion
                        }

                        ReportViewer1.LocalReport.Refresh();
                        ReportViewer1.Visible = true;
                    }
                    else
                    {
                        // An empty result set is reported with the same message as a missing
                        // template.
                        Response.Write("<script>alert('没有打印模板！如需打印,可点击鼠标右键弹出菜单打印或全选复制到Excel进行打印！');</script>");
                    }
                    // Once a template was chosen, the grid is hidden so only the report viewer
                    // shows, even when the alert was written.
                    sgv1.Visible = false;
                }
            }
            else
            {
                // Written straight into the response, so the alert runs when the page reloads.
                Response.Write("<script>alert('没有打印模板！如需打印,可点击鼠标右键弹出菜单打印或全选复制到Excel进行打印！');</script>");
            }

        }

        /// <summary>
        /// Maps the item/group pair to a template. Only ORDERDEPT, ORDERDOCTOR or PERFORMDEPT
        /// grouped by RECKONCLASS produce one, and every other pair returns an empty string.
        /// </summary>
        protected string Getrdlc(string sItem, string sGroup, string ListMethod, string strIcon)
        {
            // Starts empty so that a pair with no template gives the empty result the print
            // handler tests for.
            string d = "";
            // The template folder is looked up per hospital from Session["HospitalID"].
            string d1 = Print_Model.get_ReportPath(Session["HospitalID"].ToString());
            // "row" selects the *Row templates and any other value selects the *Col templates.
            // strIcon adds a suffix, so "_icon" turns Template_oBillDeptCol.rdlc into
            // Template_oBillDeptCol_icon.rdlc.
            if (ListMethod == "row")
            {
                if (sItem.ToUpper() == "ORDERDEPT" && sGroup.ToUpper() == "RECKONCLASS")//门诊开单科室
                {
                    //医师开单科室统计表
                    d = d1 + "/Template_oBillDeptRow" + strIcon + ".rdlc|门诊开单科室_数据表|统计条件数据表";
                }
                if (sItem.ToUpper() == "ORDERDOCTOR" && sGroup.ToUpper() == "RECKONCLASS")
                {
                    d = d1 + "/Template_oBillDoctorRow" + strIcon + ".rdlc|门诊开单医生_数据表|统计条件数据表";
                }
                if (sItem.ToUpper() == "PERFORMDEPT" && sGroup.ToUpper() == "RECKONCLASS")
                {
                    d = d1 + "/PerformDeptRow" + strIcon + ".rdlc|门诊执行科室_数据表|统计条件数据表";
                }
            }
            else
            {
                if (sItem.ToUpper() == "ORDERDEPT" && sGroup.ToUpper() == "RECKONCLASS")//门诊开单科室
                {
                    //医师开单科室统计表
                    d = d1 + "/Template_oBillDeptCol" + strIcon + ".rdlc|门诊开单科室_数据表|统计条件数据表";
                }
                if (sItem.ToUpper() == "ORDERDOCTOR" && sGroup.ToUpper() == "RECKONCLASS")
                {
                    d = d1 + "/Template_oBillDoctorCol" + strIcon + ".rdlc|门诊开单医生_数据表|统计条件数据表";
                }
                if (sItem.ToUpper() == "PERFORMDEPT" && sGroup.ToUpper() == "RECKONCLASS")
                {
                    d = d1 + "/PerformDeptCol" + strIcon + ".rdlc|执行科室_数据表|统计条件数据表";
                }
            }
            // The checks test different sItem values, so at most one assignment matches.
            return d;
        }

        /// <summary>
        /// 生成excel文件
        /// </summary>
        /// <param name="url">当前网站物理路径</param>
        /// <param name="strSql">要导成excel文件的数据查询SQL语句</param>
        /// <returns>excel文件路径</returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string SaveToExcel(string url, string strSql)
        {
            // Runs only SQL identical to the text the last query stored in session. A mismatch, or
            // no stored text, returns an empty string and writes no file.
            object allowedSql = HttpContext.Current.Session["Stat_IBill_Fee_Sql"];
            if (allowedSql == null || strSql != allowedSql.ToString())
            {
                return "";
            }
            // The url argument is replaced by the application's physical root, so the caller's
            // value is not used.
            url = HttpRuntime.AppDomainAppPath;
            DataTable tables = CBase.myDataTable(strSql);
            // With zero rows the name stays empty and the file is written as "QueryExcel/.xls".
            string fileName = "";
            if (tables.Rows.Count > 0)
            {
                fileName = "住院收费统计结果";//目标excle表名		 
            }
            // Every export goes to the same path, so each new export overwrites the previous file.
            string cressent = "QueryExcel/" + fileName + ".xls";//类似生成该文件
            if (!Directory.Exists(url + "\\QueryExcel"))
            {
                Directory.CreateDirectory(url + "\\QueryExcel");
            }

            // The file is created in the application folder, and the returned relative path lets
            // the browser fetch it.
            DataTable2Excel(tables, url + cressent);
            // Returns a path one level up, since the caller is expected to be a page inside a
            // subfolder of the application root.
            return "../" + cressent;
        }

        /// <summary>
        /// Writes the text from BuildExportHTML to the given path, overwriting any existing file,
        /// in GB2312 so that spreadsheet programs read the Chinese headers correctly.
        /// </summary>
        public void DataTable2Excel(DataTable dt, string url)
        {
            // The false argument means overwrite rather than append.
            StreamWriter sw = new StreamWriter(url, false, Encoding.GetEncoding("GB2312"));
            sw.WriteLine(BuildExportHTML(dt));
            sw.Close();
        }


        /// <summary>
        /// Produces tab-separated text: a header line of column names, then one line per row with
        /// each value followed by a tab.
        /// </summary>
        private static string BuildExportHTML(DataTable dt)
        {
            string result = string.Empty;
            int RowTotle = dt.Rows.Count;
            int CellTotle = dt.Columns.Count;
            // Rows collect in a StringBuilder that is moved into result in batches, which keeps
            // the builder small.
            int COUNT = 5000;//每5000行合并一次,防止一次为导出大量的数据造成缓冲区崩溃

            // Column names are written as they are, so the spreadsheet headers match the query's
            // column aliases.
            string head = "";
            //导出HTML头;
            for (int i = 0; i < CellTotle; i++)
            {
                head = head + dt.Columns[i].ColumnName + "\t";
            }
            head += "\r\n";

            StringBuilder sb = new StringBuilder();
            // Because count starts at 1 and increases after each row, the first flush happens
            // after 4,999 rows and then every 4,999 rows.
            int count = 1;
            for (int i = 0; i < RowTotle; i++)
            {
                for (int j = 0; j < CellTotle; j++)
                {
                    // Date-typed columns are written as "yyyy年MM月dd日" and empty dates as a bare
                    // tab. Other values are trimmed.
                    if (dt.Columns[j].DataType.Name == "DateTime" || dt.Columns[j].DataType.Name == "SmallDateTime")
                    {
                        if (dt.Rows[i][j].ToString() != string.Empty)
                        {
                            sb.Append(Convert.ToDateTime(dt.Rows[i][j].ToString()).ToString("yyyy年MM月dd日") + "\t");
                        }
                        else
                        {
                            sb.Append("\t");
                        }
                    }
                    else
                    {
                        sb.Append(dt.Rows[i][j].ToString().Trim() + "\t");
                    }
                }

                sb.Append("\r\n");
                count++;
                // Moves the finished batch into result and empties the builder for the next batch.
                if (count >= COUNT)//5000
                {
                    result += sb.ToString();
                    sb.Remove(0, sb.Length);
                    count = 1;
                }
            }
            // The header goes first, then the flushed batches, then any rows left in the builder.
            result = head + result + sb.ToString();
            return result;
        }

        /// <summary>
        /// 绑定统计条件
        /// </summary>
        private void BindGroup()
        {
            // Copies the names and values of the item and group chosen on the criteria page into
            // hidden fields. Missing posts become empty strings, and the values stay available for
            // the chart link on later postbacks.
            string itemName = Request.Form["h_itemName"] ?? "";
            string groupName = Request.Form["h_groupName"] ?? "";
            h_groupName.Value = groupName;
            h_ItemName.Value = itemName;
            // The values come from the same posted Txt_Form_SItem and Txt_Form_Group fields that
            // Page_Load copies into the text boxes.
            string itemvalue = Request.Form["Txt_Form_SItem"] ?? "";
            string groupvalue = Request.Form["Txt_Form_Group"] ?? "";
            h_ItemValue.Value = itemvalue;
            h_groupVlaue.Value = groupvalue;

        }
        /// <summary>
        /// Passes the title, the measure name and the group and item names and values to the chart
        /// page as query-string parameters.
        /// </summary>
        protected void lb_Chart_Click(object sender, EventArgs e)
        {
            string filedName;//要显示的记录值
            // When the measure selector is shown, its selected text names the charted value.
            // Otherwise the chart uses "费用".
            if (ck_Data.Visible == true)
            {
                filedName = ck_Data.SelectedItem.Text.ToString() + "";
            }
            else
            {
                filedName = "费用";
            }
            // Server.Transfer runs the chart page within this request, and the title is
            // HTML-decoded so the chart gets the raw text.
            Server.Transfer("./chart_getchartImage.aspx?titleName=" + HttpUtility.HtmlDecode(Lb_Title.Text) + "&DataName=" + filedName + "&groupName="
               + h_groupName.Value.ToString() + "&groupValue=" + h_groupVlaue.Value.ToString() + "&itemName=" + h_ItemName.Value.ToString() + "&itemValue=" + h_ItemValue.Value.ToString());
        }
        /// <summary>
        /// 取得数据字段
        /// </summary>
        /// <returns></returns>
        private string getdataField()
        {
            // Builds the SQL expression that is summed by the query in Stat_OBill.Get_IBillInfo.
            // It is inserted as it stands, with surrounding spaces.
            string stype = Txt_Form_DateType.Text;
            // The default is the detail fee, which is kept when BillDate is combined with an
            // unknown ck_Data value.
            string dataField = " pat_cost_detail.Fee ";
            // Billing-date statistics read the cost detail table, and every other date type reads
            // the settlement-linked table.
            if (stype == "BillDate")
            {
                if (ck_Data.SelectedValue.ToLower() == "cost")
                {
                    dataField = " pat_cost_detail.Cost ";
                }
                else if (ck_Data.SelectedValue.ToLower() == "fee")
                {
                    dataField = " pat_cost_detail.Fee ";
                }
                else if (ck_Data.SelectedValue.ToLower() == "checkfee")
                {
                    // "checkfee" counts a fee only when the settlement has a non-empty
                    // CheckoutDate. Other rows give NULL, which SQL sums skip.
                    dataField = " case when len(Pat_Cost_Settle_Master.CheckoutDate)>0  then  pat_cost_detail.fee  end ";
                }
                else if (ck_Data.SelectedValue.ToLower() == "uncheckfee")
                {
                    // "uncheckfee" is the reverse: it counts the fee only when CheckoutDate is
                    // NULL or empty.
                    dataField = " case when isnull(Pat_Cost_Settle_Master.CheckoutDate,'')=''  then  pat_cost_detail.fee  end";
                }
                else if (ck_Data.SelectedValue.ToLower() == "amount")
                {
                    dataField = " pat_cost_detail.amount ";
                }
            }
            else
            {
                // Grouping by payment type always uses the payment fee, whatever is selected in
                // ck_Data.
                if (Txt_Form_SItem.Text.ToUpper() == "PAYMENTTYPE")//结算方式
                {
                    dataField = " Pat_Cost_Settle_Payment.Fee ";
                }
                else
                {
                    // Same choices as the billing-date branch, but on the settlement-linked table,
                    // with Fee as the fallback.
                    dataField = " PatCost_Vs_SettleMaster.Fee ";
                    if (ck_Data.SelectedValue.ToLower() == "cost")
                    {
                        dataField = " PatCost_Vs_SettleMaster.Cost ";
                    }
                    else if (ck_Data.SelectedValue.ToLower() == "fee")
                    {
                        dataField = " PatCost_Vs_SettleMaster.Fee ";
                    }
                    else if (ck_Data.SelectedValue.ToLower() == "checkfee")
                    {
                        dataField = " case when len(PatCost_Vs_SettleMaster.CheckoutDate)>0  then  PatCost_Vs_SettleMaster.fee  end ";
                    }
                    else if (ck_Data.SelectedValue.ToLower() == "uncheckfee")
                    {
                        dataField = " case when isnull(PatCost_Vs_SettleMaster.CheckoutDate,'')=''  then  PatCost_Vs_SettleMaster.fee  end";
                    }
                    else if (ck_Data.SelectedValue.ToLower() == "amount")
                    {
                        dataField = " PatCost_Vs_SettleMaster.amount ";
                    }
                }
            }

            return dataField;
        }
        /// <summary>
        /// A change of measure rebinds the grid. BindData clears the cached table, so the new field
        /// is queried at once.
        /// </summary>
        protected void ck_Data_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();
        }
    }
}
