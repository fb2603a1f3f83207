/*
 * Shows the result of a prescription-fee statistic that an earlier form posts in, and can print it
 * through an RDLC local report. On the first request BindData reads the posted fields, builds the
 * condition table with InitTxtCon, runs the query through the BLL, caches the DataTable in
 * Session["dt"], binds the grid, merges repeated first-column cells with GroupRows and labels the
 * subtotal and total rows. The posted values are also copied into text boxes, so that on a
 * postback LbtnPrint_Click can run the query again when the session cache is gone. LbtnPrint_Click
 * then picks a template path and data set names through Getrdlc.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Microsoft.Reporting.WebForms;
using System.Linq;

namespace Web.Stat
{
    public partial class Stat_oDoct_Fee_Show : System.Web.UI.Page
    {
        /// <summary>
        /// Holds the table last read from Session["dt"]; each request sets it again before use.
        /// </summary>
        DataTable dt;
        protected void Page_Load(object sender, EventArgs e)
        {
            // The session check runs on every request, postbacks included, before the title or
            // grid are touched.
            HisControl.HisLogin.ChkSession("");
            TitleTool1.Add("开方费用统计结果", "");
            this.sgv1.Attributes.Add("style", "white-space:wrap;word-break:keep-all;word-wrap:normal");
            // Data is bound only on the first request; on postbacks the grid keeps its rows
            // through view state and printing reads the copied text boxes.
            if (!IsPostBack)
            {
                BindData();
            }
        }

        //绑定数据
        public void BindData()
        {

            // All six posted fields must be present, or nothing is bound and the page stays empty.
            // tb_Form_HospitalID is only checked here; the hospital actually used comes from the
            // session below.
            if (Request.Form["tb_Form_Stitle"] != null && Request.Form["tb_Form_HospitalID"] != null && Request.Form["tb_Form_Con"] != null && Request.Form["tb_Form_SItem"] != null && Request.Form["tb_Form_Group"] != null && Request.Form["tb_Form_StrCondition"] != null)
            {
                //控制查询条件显示
                InitTxtCon(Request.Form["tb_Form_StrCondition"].ToString());
                string stitle = Request.Form["tb_Form_Stitle"].ToString().Trim();
                if (stitle != "")
                {
                    // The posted title is HTML-encoded before it goes into the label, and the
                    // print handler decodes it again for the report header.
                    Lb_Title.Text = HttpUtility.HtmlEncode(stitle);
                }
                else
                {
                    Lb_Title.Text = "开方费用统计";
                }
                string HospitalID = HisControl.HisLogin.SessionHospitalID();
                
                string Con = Request.Form["tb_Form_Con"].ToString();
                string SItem = Request.Form["tb_Form_SItem"].ToString();
                string Group = Request.Form["tb_Form_Group"].ToString();
                // The grid always uses the "row" layout, while printing always asks Getrdlc for
                // the "col" templates.
                string ListMethod = "row";
                // These text boxes keep the query inputs in view state, because Request.Form no
                // longer carries the tb_Form_ fields when a print button posts back.
                Txt_Form_HospitalID.Text = HospitalID;
                Txt_Form_Con.Text = Con;
                Txt_Form_SItem.Text = SItem;
                Txt_Form_Group.Text = Group;
                Txt_Form_Method.Text = ListMethod;
                Txt_Form_TxtCon.Text = Request.Form["tb_Form_StrCondition"].ToString();
                // Removing the cached table first means the null check below always passes, so
                // each first load queries again instead of showing an earlier result.
                Session.Remove("dt");
                if (Session["dt"] == null)
                {
                    string sql = "";
                    Session["dt"] = BLL.Stat.Stat_ODoct.Get_oDoctFeeInfo(HospitalID, Con, SItem, Group, ListMethod, 1, out sql);
                    // The SQL text that comes back through the out parameter is kept in a hidden
                    // field on the page.
                    hid_Sql.Value = sql;
                }
                dt = (DataTable)Session["dt"];
                this.sgv1.DataSource = dt;
                this.sgv1.DataBind();
                // Merging only hides the cells and sets RowSpan, and hidden cells keep their Text,
                // so the comparison of column 0 across neighbouring rows below still sees every
                // row's value.
                GroupRows(this.sgv1, 0);
                if (sgv1.Rows.Count > 0)
                {
                    // The loop stops one row early so that i + 1 is always a valid row. A row with
                    // an empty second cell (rendered as "&nbsp;") whose first column differs from
                    // the next row's is the last row of its group, so it is labelled as a
                    // subtotal. Example: rows (A, x), (A, &nbsp;), (B, y) give the label to row 1.
                    for (int i = 0; i < sgv1.Rows.Count - 1; i++)
                    {
                        if (sgv1.Rows[i].Cells[1].Text.Trim() == "&nbsp;")
                        {
                            if (sgv1.Rows[i].Cells[0].Text != sgv1.Rows[i + 1].Cells[0].Text)
                            { sgv1.Rows[i].Cells[1].Text = "<font style='font-weight:bold'>小计</font>"; }
                        }
                    }
                    // The last row is treated as the grand total. Its label goes into column 1
                    // when that cell is empty; otherwise it overwrites the value in column 0.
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
        /// The condition string alternates label and value items separated by commas, and each
        /// table row holds six items, that is three pairs. Even indexes become bold, right-aligned
        /// labels with a colon at 13% width, and odd indexes become values at 20% width. A string
        /// without a comma builds no rows.
        /// </summary>
        public void InitTxtCon(string txt_Con)
        {
            TableRow Row = null;
            TableCell Cell = null;
            if (txt_Con.Contains(','))
            {
                string[] cons = txt_Con.Split(',');
                for (int i = 0; i < cons.Length; i++)
                {
                    // A new row starts at indexes 0, 6, 12 and so on; for example, item 6 opens
                    // the second row.
                    if (i % 6 == 0)
                    {
                        Row = new TableRow();
                    }
                    if (i != cons.Length - 1)
                    {
                        if (i % 2 == 0)
                        {
                            Cell = new TableCell();
                            Cell.Width = Unit.Percentage(13);
                            Cell.Text = HttpUtility.HtmlEncode(cons[i]) + "：";
                            Cell.HorizontalAlign = HorizontalAlign.Right;
                            Cell.Font.Bold = true;
                            Row.Cells.Add(Cell);
                            Table_TxtCon.Rows.Add(Row);
                        }
                        else
                        {
                            Cell = new TableCell();
                            Cell.Width = Unit.Percentage(20);
                            Cell.Text = HttpUtility.HtmlEncode(cons[i]);
                            Cell.HorizontalAlign = HorizontalAlign.Left;
                            Row.Cells.Add(Cell);
                            Table_TxtCon.Rows.Add(Row);
                        }
                    }
                    else
                    {
                        Cell = new TableCell();
                        Cell.Width = Unit.Percentage(20);
                        Cell.Text = HttpUtility.HtmlEncode(cons[i]);
                        Cell.HorizontalAlign = HorizontalAlign.Left;
                        Row.Cells.Add(Cell);
                        // When there are more than six items and the count is not a multiple of
                        // six, an empty cell fills out the last row. Example: 8 items leave 2
                        // cells in row two, so the padding cell spans 6 - 2 = 4 columns. With six
                        // items or fewer no padding is added.
                        if (cons.Length % 6 != 0 && cons.Length > 6)
                        {
                            Cell = new TableCell();
                            Cell.ColumnSpan = 6 - cons.Length % 6;
                            Row.Cells.Add(Cell);
                            Table_TxtCon.Rows.Add(Row);
                        }
                        else
                        {
                            Table_TxtCon.Rows.Add(Row);
                        }
                    }
                }
            }
        }


        /// <summary> 
        /// 合并相邻的重复的列,合并GRIDVIEW中参数Column指定要检查的列中内容相邻且相同的列 
        /// </summary> 
        /// <param name="GridView1"> 
        /// GRIDVIEW控件的引用 
        /// </param> 
        /// <param name="cellNum">
        /// 指定要检查的列
        /// </param>
        public static void GroupRows(GridView GridView1, int cellNum)
        {
            //行循环当前索引 
            int i = 0;
            //已经相同的行数 
            int j = 1;
            // currRow is the first row of a run. Each following row with the same text in the cell
            // has that cell hidden, and j counts the run length. At the first differing row the
            // run's RowSpan is set and the outer loop starts again from that row, because break
            // skips the increment. Grids with zero or one row are left as they are.
            while (i < GridView1.Rows.Count - 1)
            {
                GridViewRow currRow = GridView1.Rows[i];
                i++;
                for (; i < GridView1.Rows.Count; i++)
                {
                    GridViewRow nextRow = GridView1.Rows[i];
                    if (currRow.Cells[cellNum].Text == nextRow.Cells[cellNum].Text)
                    {
                        nextRow.Cells[cellNum].Visible = false;
                        j++;
                    }
                    else
                    {
                        currRow.Cells[cellNum].RowSpan = j;
                        j = 1;
                        break;
                    }
                    // A run that reaches the last row has no differing row to close it, so its
                    // RowSpan is set here. Example: A, A, B gives row 0 RowSpan 2, hides row 1's
                    // cell, and leaves row 2 with its default span.
                    if (i == GridView1.Rows.Count - 1)
                    {
                        currRow.Cells[cellNum].RowSpan = j;
                    }
                }
            }
        }

        /// <summary>
        /// More than one button can use this handler: the sender with ID "LbtnPrint" gets the plain
        /// template, and any other sender gets the "_icon" variant.
        /// </summary>
        protected void LbtnPrint_Click(object sender, EventArgs e)
        {
            LinkButton lb = (LinkButton)sender;
            ReportViewer1.LocalReport.DataSources.Clear();
            string HospitalID = HisControl.HisLogin.SessionHospitalID();
            string Con = Txt_Form_Con.Text;
            string ListMethod = Txt_Form_Method.Text;

            // The cached table can be missing on a postback, for example after the session
            // expires, so it is rebuilt from the values saved in the text boxes.
            if (Session["dt"] == null)
            {
                string sql = "";
                Session["dt"] = BLL.Stat.Stat_ODoct.Get_oDoctFeeInfo(HospitalID, Con, Txt_Form_SItem.Text, Txt_Form_Group.Text, ListMethod, 1, out sql);
                hid_Sql.Value = sql;
            }
            dt = (DataTable)Session["dt"];
            string rdlcString = "";
            if (lb.ID.ToString() == "LbtnPrint")
            {
                rdlcString = Getrdlc(Txt_Form_SItem.Text, Txt_Form_Group.Text, "col", "");
            }
            else
            {
                rdlcString = Getrdlc(Txt_Form_SItem.Text, Txt_Form_Group.Text, "col", "_icon");
            }
            //获取正确的模板
            if (rdlcString.Length > 1)
            {
                // The template string has the form "path|main data set name|condition data set
                // name". Getrdlc returns an empty string when no combination matches, and that
                // case ends in the no-template alert below.
                string[] arrrdlc = rdlcString.Split('|');




                if (arrrdlc.Length > 0)
                {
                    // The template path is mapped to a physical file with Server.MapPath before
                    // the local report loads it.
                    ReportViewer1.LocalReport.ReportPath = Server.MapPath(arrrdlc[0]);

                    if (dt.Rows.Count != 0)
                    {
                        //赋值
                        ReportViewer1.LocalReport.DataSources.Clear();
                        ReportDataSource datasource = new ReportDataSource(arrrdlc[1], dt);
                        ReportViewer1.LocalReport.DataSources.Add(datasource);


                        if (arrrdlc.Length > 1)
                        {
                            // A single-row table supplies the report header. Each field starts
                            // blank and is then filled by scanning the label/value pairs of the
                            // condition string. A label containing 日期 sets the statistic time, and
                            // the other labels must match exactly; for example, the pair (费别, v)
                            // sets 费别 to v.
                            DataTable dtConditon = new DataTable();
                            dtConditon.TableName = "Con";

                            dtConditon.Columns.Add("医院");
                            dtConditon.Columns.Add("统计标题");
                            dtConditon.Columns.Add("统计时间");
                            dtConditon.Columns.Add("制表人");
                            dtConditon.Columns.Add("开单科室");
                            dtConditon.Columns.Add("开单医生");
                            dtConditon.Columns.Add("执行科室");
                            dtConditon.Columns.Add("收款员");
                            dtConditon.Columns.Add("费别");



                            DataRow dr = dtConditon.NewRow();
                            string orgiStr = Txt_Form_TxtCon.Text;

                            if (orgiStr.Contains(','))
                            {
                                string[] cons = orgiStr.Split(',');
                                // Session["HospitalName"] and Session["WorkerName"] must be set,
                                // or ToString throws here. Without a comma in the condition string
                                // the row is added with every column left null.
                                dr["医院"] = Session["HospitalName"].ToString();
                                dr["统计标题"] = HttpUtility.HtmlDecode(Lb_Title.Text);
                                dr["统计时间"] = "";
                                dr["制表人"] = Session["WorkerName"].ToString();
                                dr["开单科室"] = "";
                                dr["开单医生"] = "";
                                dr["执行科室"] = "";
                                dr["收款员"] = "";
                                dr["费别"] = "";

                                for (int i = 0; i < cons.Length; i++)
                                {
                                    // Only even, non-last indexes are labels, which guarantees
                                    // that cons[i + 1] exists.
                                    if (i != cons.Length - 1 && i % 2 == 0)
                                    {
                                        if (cons[i].ToString().Trim().IndexOf("日期") >= 0)
                                        {
                                            dr["统计时间"] = cons[i + 1].ToString().Trim();
                                        }
                                        if (cons[i].ToString().Trim() == "开单科室")
                                        {
                                            dr["开单科室"] = cons[i + 1].ToString().Trim();
                                        }
                                        if (cons[i].ToString().Trim() == "开单医生")
                                        {
                                            dr["开单医生"] = cons[i + 1].ToString().Trim();
                                        }
                                        if (cons[i].ToString().Trim() == "执行科室")
                                        {
                                            dr["执行科室"] = cons[i + 1].ToString().Trim();
                                        }
                                        if (cons[i].ToString().Trim() == "收款员")
                                        {
                                            dr["收款员"] = cons[i + 1].ToString().Trim();
                                        }
                                        if (cons[i].ToString().Trim() == "费别")
                                        {
                                            dr["费别"] = cons[i + 1].ToString().Trim();
                                        }
                                    }
                                }
                            }

                            dtConditon.Rows.Add(dr);

                            ReportDataSource datasourceCon = new ReportDataSource(arrrdlc[2], dtConditon);
                            ReportViewer1.LocalReport.DataSources.Add(datasourceCon);

                        }


                        ReportViewer1.LocalReport.Refresh();
                        ReportViewer1.Visible = true;

                    }
                    else
                    {
                        // The script is written into the response ahead of the page markup, so the
                        // alert shows when the page loads.
                        Response.Write("<script>alert('没有打印数据的信息！');</script>");
                    }
                    // Once a template is found the grid is hidden, even when there were no rows to
                    // print.
                    this.sgv1.Visible = false;
                }
            }
            else
            {
                Response.Write("<script>alert('没有打印模板！如需打印,可点击鼠标右键弹出菜单打印或全选复制到Excel进行打印！！');</script>");
            }



        }

        //获取Rdlc模板
        protected string Getrdlc(string sItem, string sGroup, string ListMethod, string strIcon)
        {
            // Only grouping by RECKONCLASS, combined with one of three items, has a template. The
            // comparisons use ToUpper, so case does not matter. Any other combination leaves the
            // result empty. Example: "orderdept", "ReckonClass", "col", "_icon" gives IISName +
            // "/Template_oBillDeptCol_icon.rdlc|门诊开单科室_数据表|统计条件数据表".
            string strReport = "";
            // The base path is read for Session["HospitalID"] directly, not through
            // SessionHospitalID(), so that session key must be set.
            string IISName = BLL.Admin.Print_Model.get_ReportPath(Session["HospitalID"].ToString());
            if (ListMethod == "row")
            {
                if (sItem.ToUpper() == "ORDERDEPT" && sGroup.ToUpper() == "RECKONCLASS")
                {
                    strReport = IISName + "/Template_oBillDeptRow" + strIcon + ".rdlc|门诊开单科室_数据表|统计条件数据表";
                }
                if (sItem.ToUpper() == "ORDERDOCTOR" && sGroup.ToUpper() == "RECKONCLASS")
                {
                    strReport = IISName + "/Template_oBillDoctorRow" + strIcon + ".rdlc|门诊开单医生_数据表|统计条件数据表";
                }
                if (sItem.ToUpper() == "PERFORMDEPT" && sGroup.ToUpper() == "RECKONCLASS")
                {
                    strReport = IISName + "/PerformDeptRow" + strIcon + ".rdlc|门诊执行科室_数据表|统计条件数据表";
                }
            }
            else
            {
                if (sItem.ToUpper() == "ORDERDEPT" && sGroup.ToUpper() == "RECKONCLASS")
                {
                    strReport = IISName + "/Template_oBillDeptCol" + strIcon + ".rdlc|门诊开单科室_数据表|统计条件数据表";
                }
                if (sItem.ToUpper() == "ORDERDOCTOR" && sGroup.ToUpper() == "RECKONCLASS")
                {
                    strReport = IISName + "/Template_oBillDoctorCol" + strIcon + ".rdlc|门诊开单医生_数据表|统计条件数据表";
                }
                if (sItem.ToUpper() == "PERFORMDEPT" && sGroup.ToUpper() == "RECKONCLASS")
                {
                    // The column-layout template for this item names its main data set differently
                    // from the row-layout template, so the name passed to ReportDataSource has to
                    // match the one in that template.
                    strReport = IISName + "/PerformDeptCol" + strIcon + ".rdlc|执行科室_数据表|统计条件数据表";
                }
            }
            return strReport;
        }
    }
}
