/*
 * Shows a statistics result page built from fields posted by a search form. On the first request
 * BindData reads those fields and draws the condition table through InitTxtCon. It then fetches a
 * DataTable from the business layer, stores it in Session["dt"] and binds it to the grid.
 * GroupRows merges repeated first-column cells, and BindData then labels subtotal and total rows.
 * The hidden text boxes and the session table carry the parameters and data into the print
 * postback, where LbtnPrint_Click asks Getrdlc for an RDLC template and renders the same table in
 * the report viewer.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Linq;
using YYControls;
namespace Web.Stat
{
    public class Stat_IDoct_Patients_Show : System.Web.UI.Page
    {
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected TextBox Txt_Form_HospitalID;
        protected TextBox Txt_Form_Con;
        protected TextBox Txt_Form_SItem;
        protected TextBox Txt_Form_Group;
        protected TextBox Txt_Form_Method;
        protected Web.UserCtrl.TitleTool TitleTool1;
        protected LinkButton LbtnPrint;
        protected Label Lb_Title;
        protected Table Table_TxtCon;
        protected HiddenField hid_Sql;
        protected SmartGridView sgv1;
        protected Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;

        DataSet ds;
        /// <summary>
        /// Holds the table for the current request only, so LbtnPrint_Click reads it again from
        /// Session["dt"].
        /// </summary>
        DataTable dt;
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every request, postbacks included, before any data is read.
            HisControl.HisLogin.ChkSession("");
            TitleTool1.Add("住院史统计结果", "");
            
            //让表格自动产生滚滚动态条
            sgv1.Attributes.Add("style", "white-space:wrap;word-break:keep-all;word-wrap:normal");
            // Request.Form search fields are only read here, so the print postback depends on the
            // text boxes kept in view state.
            if (!IsPostBack)// 如果网页不是重新加载，相应Page_Load事件
            {
                BindData();//绑定数据
            }
            
        }
        /// <summary>
        /// 绑定数据
        /// </summary>
        public void BindData()
        {
            // All six posted fields must be present, or nothing is bound and the grid stays empty.
            // Txt_Form_HospitalID is required even though the hospital ID itself is taken from the
            // session.
            if ((Request.Form["Txt_Form_Stitle"] != null) && (Request.Form["Txt_Form_HospitalID"] != null) && (Request.Form["Txt_Form_Con"] != null) && (Request.Form["Txt_Form_SItem"] != null)
                && (Request.Form["Txt_Form_Group"] != null) && (Request.Form["Txt_Form_TxtCon"] != null))
            {
		        InitTxtCon(Request.Form["Txt_Form_TxtCon"].ToString());
                string stitle = Request.Form["Txt_Form_Stitle"].ToString().Trim();
                if (stitle != "")
                {
                    // The title comes from posted input, so it is HTML-encoded before display; a
                    // blank title falls back to the default text.
                    Lb_Title.Text = HttpUtility.HtmlEncode(stitle);
                }
                else
                {
                    Lb_Title.Text = "住院史统计";
                }
                string HospitalID = HisControl.HisLogin.SessionHospitalID();
                string sCon = Request.Form["Txt_Form_Con"].ToString();
                string sItem = Request.Form["Txt_Form_SItem"].ToString();
                string sGroup = Request.Form["Txt_Form_Group"].ToString();

                string sql = "";
                // Fixed to "row", so the sMethod check below always passes and merging depends
                // only on sGroup.
                string sMethod = "row";
                // These values are copied into server text boxes so view state brings them back on
                // the print postback, where the search form's fields are no longer posted.
                Txt_Form_HospitalID.Text = HospitalID;
                Txt_Form_Con.Text = sCon;
                Txt_Form_SItem.Text = sItem;
                Txt_Form_Group.Text = sGroup;
                Txt_Form_Method.Text = sMethod;

                // Removing the entry first makes the null check always true, so the query runs on
                // every first load and the cached table only serves the print postback.
                Session.Remove("dt");
                if (Session["dt"] == null)
                {
                    // sql is filled through ref by the business call and then kept in hid_Sql.
                    Session["dt"] = BLL.Stat.Stat_IDoct.Get_IDoct_Patients(HospitalID, sCon, sItem, sGroup, ref sql);
                }

                hid_Sql.Value = sql;

                dt = (DataTable)Session["dt"];
                
                sgv1.DataSource = dt;
                sgv1.DataBind();

                // For a RECKONCLASS grouping (any letter case) the rows are shown as returned,
                // with no merging or labels.
                if (sMethod != "col" && sGroup.ToUpper() != "RECKONCLASS")
                {
                    GroupRows(sgv1, 0);
                    if (sgv1.Rows.Count > 0)
                    {
                        for (int i = 0; i < sgv1.Rows.Count - 1; i++)
                        {
                            // A blank second cell renders as "&nbsp;". A blank row whose
                            // first-column text differs from the next row's ends a group, so it
                            // becomes the subtotal. GroupRows only hides cells and leaves Text
                            // unchanged, so this comparison still sees every value. The loop stops
                            // one row early so i + 1 stays in range. Example: A/x, A/blank, B/y
                            // gives a subtotal label on the second row.
                            if (sgv1.Rows[i].Cells[1].Text.Trim() == "&nbsp;" && sgv1.Rows[i].Cells[0].Text != sgv1.Rows[i + 1].Cells[0].Text)
                            {
                                sgv1.Rows[i].Cells[1].Text = "<font style='font-weight:bold'>小计</font>";
                            }
                        }
                        // The last row is treated as the grand total: its label goes into the
                        // second cell when that cell is blank, otherwise it overwrites the first
                        // cell.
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
        }

        /// <summary>
        /// 查询条件表格添加相应行
        /// </summary>
        public void InitTxtCon(string txt_Con)
        {
            TableRow tr = null;
            TableCell tc = null;
            // Input is a comma-separated list of alternating labels and values; a string without a
            // comma adds nothing. Every six items (three label/value pairs) start a new table row.
            if (txt_Con.Contains(','))
            {
                string[] item;
                item = txt_Con.Split(',');
                for (int i = 0; i < item.Length; i++)
                {
                    if (i % 6 == 0)
                    {
                        tr = new TableRow();
                    }

                    // The last item is always drawn as a value cell, whatever its position.
                    if (i != (item.Length - 1))
                    {
                        // Even positions are labels (bold, right-aligned, 13% wide, followed by a
                        // full-width colon) and odd positions are values (20% wide).
                        if (i % 2 == 0)
                        {
                            tc = new TableCell();
                            tc.Width = Unit.Percentage(13);                            
                            tc.Text = HttpUtility.HtmlEncode(item[i]) + "：";
                            tc.HorizontalAlign = HorizontalAlign.Right;
                            tc.Font.Bold = true;
                            tr.Cells.Add(tc);

                            Table_TxtCon.Rows.Add(tr);
                        }
                        else
                        {
                            tc = new TableCell();
                            tc.Width = Unit.Percentage(20);
                            tc.Text = HttpUtility.HtmlEncode(item[i]);
                            tc.HorizontalAlign = HorizontalAlign.Left;
                            tr.Cells.Add(tc);

                            Table_TxtCon.Rows.Add(tr);
                        }
                    }
                    else
                    {
                        tc = new TableCell();
                        tc.Width = Unit.Percentage(20);
                        tc.Text = HttpUtility.HtmlEncode(item[i]);
                        tc.HorizontalAlign = HorizontalAlign.Left;
                        tr.Cells.Add(tc);

                        // Pads the final row so it fills six columns. Example: 8 items leave 2
                        // cells in the second row, so a spacer with ColumnSpan 6 − 2 = 4 is added.
                        // Lists of six or fewer items get no spacer.
                        if ((item.Length) % 6 != 0 && item.Length>6)
                        {
                            tc = new TableCell();
                            tc.ColumnSpan = (6-item.Length % 6);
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
        public static void GroupRows(GridView GridView1, int cellNum)
        {
            // Walks the rows, taking each row as an anchor, hiding the cellNum cell of the
            // following rows whose text equals the anchor's, and setting the anchor's RowSpan to
            // the run length. Example: A, A, B gives row 0 RowSpan 2 and hides row 1; row 2, the
            // last row, is never an anchor and keeps its default span.
            int i = 0;
            int rowspanNum = 1;
            while (i < GridView1.Rows.Count - 1)
            {
                GridViewRow gvr = GridView1.Rows[i];
                i++;
                for (; i < GridView1.Rows.Count; i++)
                {
                    GridViewRow nextgvr = GridView1.Rows[i];
                    if (gvr.Cells[cellNum].Text == nextgvr.Cells[cellNum].Text)
                    {
                        nextgvr.Cells[cellNum].Visible = false;
                        rowspanNum += 1;
                    }
                    else
                    {
                        // A different value ends the run; i is left on that row, so it becomes the
                        // next anchor.
                        gvr.Cells[cellNum].RowSpan = rowspanNum;
                        rowspanNum = 1;
                        break;
                    }
                    // A run that reaches the final row never hits the else branch, so its span is
                    // set here.
                    if (i == GridView1.Rows.Count - 1)
                    {
                        gvr.Cells[cellNum].RowSpan = rowspanNum;
                    }
                }
            }
        }

        protected void LbtnPrint_Click(object sender, EventArgs e)
        {
            ReportViewer1.LocalReport.DataSources.Clear();
            string HospitalID = HisControl.HisLogin.SessionHospitalID();
            // The parameters come from the text boxes restored by view state, not from the search
            // form.
            string sCon = Txt_Form_Con.Text;
            string sMethod = Txt_Form_Method.Text;
            string sItem = Txt_Form_SItem.Text;
            string sGroup = Txt_Form_Group.Text;
            string sql = "";
            // The query runs again only when the session no longer holds the table.
            if (Session["dt"] == null)
            {
                Session["dt"] = BLL.Stat.Stat_IDoct.Get_IDoct_Patients(HospitalID, sCon, sItem, sGroup, ref sql);

                hid_Sql.Value = sql;
            }

            dt = (DataTable)Session["dt"];

            // Always asks for the "col" layout, so the "row" branch of Getrdlc is not used from
            // here. The result has the form "templatePath|dataSetName".
            string m_report_template = Getrdlc(sItem, sGroup, "col");

            // An empty result means no template exists for this item/group pair; only the three
            // RECKONCLASS combinations in Getrdlc produce one.
            if (m_report_template.Length > 1)
            {
                string[] item = m_report_template.Split('|');
                if (item.Length > 0)
                {
                    ReportViewer1.LocalReport.ReportPath = Server.MapPath(item[0]);
                    if (dt.Rows.Count != 0)
                    {
                        // item[1] must match the data set name defined inside the RDLC file for
                        // the report to find its data.
                        Microsoft.Reporting.WebForms.ReportDataSource rds = new Microsoft.Reporting.WebForms.ReportDataSource(item[1], dt);
                        this.ReportViewer1.LocalReport.DataSources.Clear();
                        this.ReportViewer1.LocalReport.DataSources.Add(rds);
                        //刷新报表
                        ReportViewer1.LocalReport.Refresh();
                        //显示
                        ReportViewer1.Visible = true;
                    }
                    else
                    {
                        Response.Write("<script>alert('没有打印数据的信息！');</script>");
                    }
                    // The grid is hidden whether or not any data was found.
                    sgv1.Visible = false;
               }
            }
            else
            {
                Response.Write("<script>alert('没有打印数据模板！');</script>");
            }

        }

        protected string Getrdlc(string sItem, string sGroup, string ListMethod)
        {
            string sValue = "";
            // Requires Session["HospitalID"] to be set; the per-hospital report folder is placed
            // before every template name.
            string sPath = BLL.Admin.Print_Model.get_ReportPath(Session["HospitalID"].ToString());
            if (ListMethod == "row")
            {
                // The checks are independent, but at most one can match because sItem takes one
                // value. ORDERDEPT and PERFORMDEPT share a template file but use different data
                // set names.
                if (sItem.ToUpper() == "ORDERDEPT" && sGroup.ToUpper() == "RECKONCLASS")
                {
                    sValue = sPath + @"/Template_oBillDeptRow.rdlc" + "|" + "门诊开单科室_数据表";
                }
                if (sItem.ToUpper() == "ORDERDOCTOR" && sGroup.ToUpper() == "RECKONCLASS")
                {
                    sValue = sPath + @"/Template_oBillDoctorRow.rdlc" + "|" + "门诊开单医生_数据表";
                }
                 if (sItem.ToUpper() == "PERFORMDEPT" && sGroup.ToUpper() == "RECKONCLASS")
                {
                   sValue = sPath + @"/Template_oBillDeptRow.rdlc" + "|" + "门诊执行科室_数据表";
                }

                
            }
            else
            { 
                if (sItem.ToUpper() == "ORDERDEPT" && sGroup.ToUpper() == "RECKONCLASS")
                {
                    sValue = sPath + @"/Template_oBillDeptCol.rdlc" + "|" + "门诊开单科室_数据表";
                }
                if (sItem.ToUpper() == "ORDERDOCTOR" && sGroup.ToUpper() == "RECKONCLASS")
                {
                    sValue = sPath + @"/Template_oBillDoctorCol.rdlc" + "|" + "门诊开单医生_数据表";
                }
                 if (sItem.ToUpper() == "PERFORMDEPT" && sGroup.ToUpper() == "RECKONCLASS")
                {
                   sValue = sPath + @"/Template_oBillDeptCol.rdlc" + "|" + "门诊执行科室_数据表";
                }
            }
            // Returns an empty string when no combination matches.
            return sValue;
        }
    }
}
