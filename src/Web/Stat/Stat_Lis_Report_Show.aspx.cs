/*
 * Renders lab report statistics from criteria posted to the page, split into initial and confirmed
 * reports. On the first request, BindData rebuilds the criteria summary table through InitTxtCon
 * and loads a DataTable from Stat_Exam.Get_Lis_Report, which also fills textItem by reference. It
 * then fills each row's total columns from their initial and confirmed parts. The grid is bound,
 * GroupRows merges runs of equal first-column values, and the last row is labelled as the grand
 * total. sgv1_RowCreated rebuilds the header with textItem as its first caption, so textItem must
 * be set before DataBind creates the header row.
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
using BLL.Stat;
using System.Net.Mail;
using YYControls;

namespace Web.Stat
{
    public class Stat_Lis_Report_Show : System.Web.UI.Page
    {
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected TextBox Txt_Form_HospitalID;
        protected TextBox Txt_Form_Con;
        protected TextBox Txt_Form_TxtCon;
        protected TextBox Txt_Form_SItem;
        protected TextBox Txt_Form_Group;
        protected TextBox Txt_Form_Method;
        protected Web.UserCtrl.TitleTool TitleTool1;
        protected Label Lb_Title;
        protected Table Table_TxtCon;
        protected HiddenField hid_Sql;
        protected SmartGridView sgv1;

        /// <summary>
        /// Caption for the first column. As an instance field, it starts empty on each request and
        /// is set only by the Get_Lis_Report call in BindData.
        /// </summary>
        string textItem = "";//文本栏位保存
        protected void Page_Load(object sender, EventArgs e)
        {
            HisControl.HisLogin.ChkSession("");
            TitleTool1.Add("检验报告统计结果", "");

            sgv1.Attributes.Add("style", "white-space:wrap;word-break:keep-all;word-wrap:normal");

            if (!IsPostBack)
            {
                BindData();
            }
        }

        /// <summary>
        /// 绑定数据
        /// </summary>
        public void BindData()
        {
            // All five fields must be posted; otherwise nothing is bound and the criteria table
            // stays empty.
            if (Request.Form["Txt_Form_Stitle"] != null && Request.Form["Txt_Form_HospitalID"] != null && Request.Form["Txt_Form_Con"] != null
                 && Request.Form["Txt_Form_SItem"] != null && Request.Form["Txt_Form_TxtCon"] != null)
            {
                InitTxtCon(Request.Form["Txt_Form_TxtCon"].ToString());
                string stitle = Request.Form["Txt_Form_Stitle"].ToString().Trim();
                if (stitle != "") { Lb_Title.Text = HttpUtility.HtmlEncode(stitle); }
                else { Lb_Title.Text = "检验报告统计"; }
                // The hospital ID is read from the session; the posted Txt_Form_HospitalID only
                // has to be present.
                string strHospitalID = HisControl.HisLogin.SessionHospitalID();
                string strCon = Request.Form["Txt_Form_Con"].ToString();
                string strSItem = Request.Form["Txt_Form_SItem"].ToString();
                Txt_Form_HospitalID.Text = (string)strHospitalID;
                Txt_Form_Con.Text = strCon;
                Txt_Form_SItem.Text = strSItem;
                Txt_Form_TxtCon.Text = Request.Form["Txt_Form_TxtCon"].ToString();

                // textItem is passed by reference, so the same call that loads the rows also sets
                // the caption the header uses.
                DataTable dt = Stat_Exam.Get_Lis_Report(strHospitalID, strCon, strSItem, ref textItem);
                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Each total is the parsed sum of its initial and confirmed values; for
                        // example, initial_Count 3 and Confirm_Count 5 give Count 8. Parsing goes
                        // through ToString, so an empty or non-numeric cell makes Parse throw.
                        dt.Rows[i]["Count"] = int.Parse(dt.Rows[i]["initial_Count"].ToString()) + int.Parse(dt.Rows[i]["Confirm_Count"].ToString());
                        dt.Rows[i]["Cost"] = decimal.Parse(dt.Rows[i]["initial_Cost"].ToString()) + decimal.Parse(dt.Rows[i]["Confirm_Cost"].ToString());
                        dt.Rows[i]["Fee"] = decimal.Parse(dt.Rows[i]["initial_Fee"].ToString()) + decimal.Parse(dt.Rows[i]["Confirm_Fee"].ToString());
                    }
                }
                sgv1.DataSource = dt;
                sgv1.DataBind();
                GroupRows(sgv1, 0);
                // Only the grand total is labelled here, by overwriting the first cell of the last
                // row; no subtotal rows are marked.
                if (sgv1.Rows.Count > 0)
                { sgv1.Rows[sgv1.Rows.Count - 1].Cells[0].Text = "<font style='font-weight:bold'>合计</font>"; }
            }
        }

        /// <summary>
        /// 初始化查询条件
        /// </summary>
        /// <param name="txt_Con"></param>
        public void InitTxtCon(string txt_Con)
        {
            TableRow row = null;
            TableCell cell = null;
            // Splits the comma-separated criteria into alternating label and value items, three
            // pairs per six-cell row; input without a comma renders nothing. Example:
            // "A,1,B,2,C,3,D,4" gives a full first row, then a second row with D：, 4 and a filler
            // spanning 6 - 8 % 6 = 4 columns.
            if (txt_Con.Contains(','))
            {
                string[] _sqlArray = txt_Con.Split(',');

                for (int i = 0; i < _sqlArray.Length; i++)
                {
                    if (i % 6 == 0) { row = new TableRow(); }
                    // The final item always becomes a value cell. Earlier items alternate between
                    // labels (even index, bold, right-aligned, 13%) and values (odd index, 20%).
                    if (i != _sqlArray.Length - 1)
                    {
                        if (i % 2 == 0)
                        {
                            cell = new TableCell();
                            cell.Width = Unit.Percentage(13);
                            cell.Text = HttpUtility.HtmlEncode(_sqlArray[i]) + "：";
                            cell.HorizontalAlign = HorizontalAlign.Right;
                            cell.Font.Bold = true;
                            row.Cells.Add(cell);
                            Table_TxtCon.Rows.Add(row);
                        }
                        else
                        {
                            cell = new TableCell();
                            cell.Width = Unit.Percentage(20);
                            cell.Text = HttpUtility.HtmlEncode(_sqlArray[i]);
                            cell.HorizontalAlign = HorizontalAlign.Left;
                            row.Cells.Add(cell);
                            Table_TxtCon.Rows.Add(row);
                        }
                    }
                    else
                    {
                        cell = new TableCell();
                        cell.Width = Unit.Percentage(20);
                        cell.Text = HttpUtility.HtmlEncode(_sqlArray[i]);
                        cell.HorizontalAlign = HorizontalAlign.Left;
                        row.Cells.Add(cell);
                        // A filler is added only when there is more than one row and the last one
                        // is short, so a single short row stays unpadded.
                        if (_sqlArray.Length % 6 != 0 && _sqlArray.Length > 6)
                        {
                            cell = new TableCell();
                            cell.ColumnSpan = 6 - _sqlArray.Length % 6;
                            row.Cells.Add(cell);
                            Table_TxtCon.Rows.Add(row);
                        }
                        else
                        {
                            Table_TxtCon.Rows.Add(row);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hides repeated values in column cellNum and gives the first row of each run a RowSpan
        /// equal to the run length. For values X, X, X, the first cell spans 3 and the other two
        /// are hidden.
        /// </summary>
        public static void GroupRows(GridView GridView1, int cellNum)
        {
            int i = 0;
            int intRowSpan;
            while (i < GridView1.Rows.Count - 1)
            {
                GridViewRow currentRow = GridView1.Rows[i];
                i++;
                intRowSpan = 1;
                for (; i < GridView1.Rows.Count; i++)
                {
                    GridViewRow newRow = GridView1.Rows[i];
                    if (currentRow.Cells[cellNum].Text == newRow.Cells[cellNum].Text)
                    {
                        newRow.Cells[cellNum].Visible = false;
                        intRowSpan += 1;
                    }
                    else
                    {
                        // The run ends at the first differing row; the break keeps i there, so
                        // that row starts the next run.
                        currentRow.Cells[cellNum].RowSpan = intRowSpan;
                        intRowSpan = 1;
                        break;
                    }
                    // A run that lasts to the final row never breaks, so its span is set here.
                    if (i == GridView1.Rows.Count - 1)
                    {
                        currentRow.Cells[cellNum].RowSpan = intRowSpan;
                    }

                }

            }
        }

        /// <summary>
        /// Replaces the bound header row with a two-level header. The first row holds the textItem
        /// caption, spanning both rows, and three group cells (初步报告, 确认报告, 合计) spanning three
        /// columns each. The second row holds 检验人次, 费用 and 应收费用 under each group, nine cells in
        /// all. This layout fits a grid whose columns after the first come in three groups of
        /// three.
        /// </summary>
        protected void sgv1_RowCreated(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.Header)
            {
                TableCellCollection coll = e.Row.Cells;
                coll.Clear();
                coll.Add(new TableHeaderCell());
                coll[0].Attributes.Add("rowspan", "2");
                coll[0].Attributes.Add("nowrap", "nowrap");
                coll[0].Text = textItem;
                coll.Add(new TableHeaderCell());
                coll[1].Attributes.Add("colspan", "3");
                coll[1].Attributes.Add("height", "24px");
                coll[1].Attributes.Add("nowrap", "nowrap");
                coll[1].Text = "初步报告";
                coll.Add(new TableHeaderCell());
                coll[2].Attributes.Add("colspan", "3");
                coll[2].Attributes.Add("height", "24px");
                coll[2].Attributes.Add("nowrap", "nowrap");
                coll[2].Text = "确认报告";
                coll.Add(new TableHeaderCell());
                coll[3].Attributes.Add("colspan", "3");
                coll[3].Attributes.Add("height", "24px");
                coll[3].Attributes.Add("nowrap", "nowrap");
                // The appended tags end the first header row and open the second, so cells 4 to 12
                // render beneath the group cells.
                coll[3].Text = "合计</th></tr><tr>";
                coll.Add(new TableHeaderCell());
                coll[4].Text = "检验人次";
                coll[4].Attributes.Add("nowrap", "nowrap");
                coll.Add(new TableHeaderCell());
                coll[5].Text = "费用";
                coll[5].Attributes.Add("nowrap", "nowrap");
                coll.Add(new TableHeaderCell());
                coll[6].Text = "应收费用";
                coll[6].Attributes.Add("nowrap", "nowrap");
                coll.Add(new TableHeaderCell());
                coll[7].Text = "检验人次";
                coll[7].Attributes.Add("nowrap", "nowrap");
                coll.Add(new TableHeaderCell());
                coll[8].Text = "费用";
                coll[8].Attributes.Add("nowrap", "nowrap");
                coll.Add(new TableHeaderCell());
                coll[9].Text = "应收费用";
                coll[9].Attributes.Add("nowrap", "nowrap");
                coll.Add(new TableHeaderCell());
                coll[10].Text = "检验人次";
                coll[10].Attributes.Add("nowrap", "nowrap");
                coll.Add(new TableHeaderCell());
                coll[11].Text = "费用";
                coll[11].Attributes.Add("nowrap", "nowrap");
                coll.Add(new TableHeaderCell());
                coll[12].Text = "应收费用";
                coll[12].Attributes.Add("nowrap", "nowrap");
            }
        }
    }
}
