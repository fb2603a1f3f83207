/*
 * Shows a drug statistics result grid and exports it to a spreadsheet file. On the first request,
 * Page_Load copies the posted search fields into hidden fields, draws the condition table and
 * calls BindData. BindData fetches a DataTable, its header list and its SQL from the business
 * layer. It then either builds sortable columns from the header list or auto-generates columns,
 * merging repeated first-column values and labelling subtotal and total rows. Sorting stores the
 * column and a toggled direction in ViewState and rebinds. SaveToExcel, callable through AjaxPro,
 * reruns the SQL kept in Session and saves the result under QueryExcel.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using YYControls;
using System.Drawing;
using System.Data.SqlClient;
using Microsoft.Office.Interop.Owc11;

namespace Web.Stat
{
    public class Stat_Drug_Export_Show : System.Web.UI.Page
    {
        #region Member Variables

        protected System.Web.UI.HtmlControls.HtmlForm form1;
        /// <summary>
        /// The Hidden_Form_* fields keep the posted search inputs in the page, so a sorting
        /// postback can rebuild the same query without the original form post.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField Hidden_Form_HospitalID;
        protected System.Web.UI.WebControls.HiddenField Hidden_Form_Con;
        protected System.Web.UI.WebControls.HiddenField Hidden_Form_SItem;
        protected System.Web.UI.WebControls.HiddenField Hidden_Form_Group;
        protected System.Web.UI.WebControls.HiddenField Hidden_Form_StrCondition;
        protected System.Web.UI.WebControls.HiddenField Hidden_Form_Stitle;
        protected System.Web.UI.WebControls.HiddenField Hidden_SortFlag;
        protected System.Web.UI.WebControls.HiddenField Hidden_Count;
        protected System.Web.UI.WebControls.HiddenField hid_Url;

        /// <summary>
        /// hid_Header collects header cell texts in sgv1_RowDataBound, and hid_Sql keeps the SQL of
        /// the last bind.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField hid_Header;
        protected System.Web.UI.WebControls.HiddenField hid_Sql;

        protected Web.UserCtrl.TitleTool TitleTool1;
        protected System.Web.UI.WebControls.Label Lb_Title;
        protected System.Web.UI.WebControls.Table Table_TxtCon;
        protected YYControls.SmartGridView sgv1;

        #endregion
        #region Protected Method
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Registration lets client script call the AjaxMethod SaveToExcel on this page type.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Stat_Drug_Export_Show));
            // The session check runs on every request, postbacks included, before any data is
            // read.
            HisControl.HisLogin.ChkSession("");
            this.sgv1.Attributes.Add("style", "white-space:wrap;word-break:keep-all;word-wrap:normal");
            // Data is bound only on the first request; on later postbacks the grid comes from view
            // state unless sgv1_Sorting calls BindData.
            if (!IsPostBack)
            {
                string ApplicationPath = this.Page.Request.ApplicationPath;
                string url = System.Web.HttpContext.Current.Server.MapPath(ApplicationPath);
                this.hid_Url.Value = url;
                this.TitleTool1.Add("药品出库统计结果", "");
                BindData();
            }
           
        }
        #endregion
        #region Private Method
        /// <summary>
        /// 为GridView控件绑定数据
        /// </summary>
        private void BindData()
        {
            // The posted fields are copied only when all six are present; otherwise the hidden
            // fields keep the values they already hold. The hospital id is always taken from the
            // session, even though tb_Form_HospitalID must be posted.
            if (Request.Form["tb_Form_Stitle"] != null && Request.Form["tb_Form_HospitalID"] != null && Request.Form["tb_Form_Con"] != null && Request.Form["tb_Form_SItem"] != null && Request.Form["tb_Form_Group"] != null && Request.Form["tb_Form_StrCondition"] != null)
            {
                Hidden_Form_HospitalID.Value = HisControl.HisLogin.SessionHospitalID();
                Hidden_Form_Con.Value = Request.Form["tb_Form_Con"].ToString();
                Hidden_Form_SItem.Value = Request.Form["tb_Form_SItem"].ToString();
                Hidden_Form_Group.Value = Request.Form["tb_Form_Group"].ToString();
                Hidden_Form_StrCondition.Value = Request.Form["tb_Form_StrCondition"].ToString();
                Hidden_Form_Stitle.Value = Request.Form["tb_Form_Stitle"].ToString();
            }

            // An empty posted title falls back to a fixed heading; any other title is HTML-encoded
            // before display.
            if (Hidden_Form_Stitle.Value == "")
            {
                Lb_Title.Text = "药品出库统计";
            }
            else
            {
                Lb_Title.Text = HttpUtility.HtmlEncode(Hidden_Form_Stitle.Value);
            }
            // The hospital id passed to the query is read from the session again, not from
            // Hidden_Form_HospitalID.
            string str_HospitalID = HisControl.HisLogin.SessionHospitalID();
            string str_CON = Hidden_Form_Con.Value;
            string str_ITEM = Hidden_Form_SItem.Value;
            string str_GROUP = Hidden_Form_Group.Value;
            string str_StrCondition = Hidden_Form_StrCondition.Value;

            InitTxtCon(str_StrCondition);

            string SortExpression = "";
            string SortDirection = "";
            // Both sort values stay empty until sgv1_Sorting has stored them in ViewState.
            if (this.ViewState["SortExpression"] != null)
            {
                SortExpression = this.ViewState["SortExpression"].ToString();
            }
            if (this.ViewState["SortDirection"] != null)
            {
                SortDirection = this.ViewState["SortDirection"].ToString();
            }
            string header = "";
            string sql = "";
            // header and sql are filled through ref alongside the returned table.
            DataTable dt = BLL.Stat.Stat_Drug.Get_Drug_Export_Master(str_HospitalID, str_CON, str_ITEM, str_GROUP, SortExpression, SortDirection, ref header, ref sql);
            this.hid_Sql.Value = sql;
            // SaveToExcel reruns the query from this Session copy, so the export follows the
            // latest bind, including its sort.
            Session["Stat_Drug_Export_Sql"] = sql;
            if (header.Contains(','))
            {
                this.sgv1.AutoGenerateColumns = false;//自动的列的生成关闭
                this.sgv1.AllowSorting = true;//允许排序
                // The columns must exist before DataBind, because AutoGenerateColumns is off on
                // this path.
                GridColumn_Init(header);
                this.sgv1.DataSource = dt;
                this.sgv1.DataBind();
                Hidden_SortFlag.Value = "1";
            }
            else
            {
                this.sgv1.AutoGenerateColumns = true;//自动的列的生成打开
                this.sgv1.DataSource = dt;
                this.sgv1.DataBind();
                // Merging hides duplicate cells but keeps their Text, so the comparisons in the
                // loop below still see every row's first-column value.
                GroupRows(this.sgv1, 0);
                if (this.sgv1.Rows.Count > 0)
                {
                    // The last row is left out of this loop and labelled separately below. Empty
                    // cells render as "&nbsp;". A row with a blank second cell is marked as a
                    // subtotal only when the next row's first cell differs. Example: for rows
                    // (A,x), (A,blank), (B,y), the second row ends group A and gets the label.
                    for (int i = 0; i < this.sgv1.Rows.Count - 1; i++)
                    {
                        if (this.sgv1.Rows[i].Cells[1].Text.Trim() == "&nbsp;")
                        {
                            if (this.sgv1.Rows[i].Cells[0].Text != this.sgv1.Rows[i + 1].Cells[0].Text)
                            {
                                this.sgv1.Rows[i].Cells[1].Text = "<font style='font-weight:bold'>小计</font>";
                            }
                        }
                    }
                    // The final row is the grand total: the label goes into the second cell when
                    // it is blank, otherwise it overwrites the first cell.
                    if (this.sgv1.Rows[this.sgv1.Rows.Count - 1].Cells[1].Text.Trim() == "&nbsp;")
                    {
                        this.sgv1.Rows[this.sgv1.Rows.Count - 1].Cells[1].Text = "<font style='font-weight:bold'>合计</font>";
                    }
                    else
                    {
                        this.sgv1.Rows[this.sgv1.Rows.Count - 1].Cells[0].Text = "<font style='font-weight:bold'>合计</font>";
                    }
                }
            }
        }

        public void GridColumn_Init(string str_Items)
        {
            // Clearing first stops columns from piling up when sorting rebinds. Each name serves
            // as data field, header text and sort expression. For example, "Name,Qty" gives two
            // columns.
            this.sgv1.Columns.Clear();
            string[] arr_Items = str_Items.Split(',');
            BoundField colText = null;
            for (int i = 0; i < arr_Items.Length; i++)
            {
                colText = new BoundField();
                colText.DataField = arr_Items[i];
                colText.HeaderText = arr_Items[i];
                colText.SortExpression = arr_Items[i];
                this.sgv1.Columns.Add(colText);
            }
        }

        /// <summary>
        /// 显示查询条件
        /// </summary>
        /// <param name="txt_Con"></param>
        public void InitTxtCon(string txt_Con)
        {
            TableRow row = null;
            TableCell cell = null;
            // Text without a comma draws no table at all.
            if (txt_Con.Contains(','))
            {
                string[] arr_TxtCon = txt_Con.Split(',');
                for (int i = 0; i < arr_TxtCon.Length; i++)
                {

                    // Items alternate label and value, and every six items (three pairs) start a
                    // new row.
                    if (i % 6 == 0)
                    {
                        row = new TableRow();
                    }
                    // Any item but the last is drawn by index parity: even indices are bold,
                    // right-aligned labels 13% wide with a colon appended; odd indices are values
                    // 20% wide.
                    if (i != arr_TxtCon.Length - 1)
                    {
                        if (i % 2 == 0)
                        {
                            cell = new TableCell();
                            cell.Width = Unit.Percentage(13);
                            cell.Text = HttpUtility.HtmlEncode(arr_TxtCon[i]) + "：";
                            cell.HorizontalAlign = HorizontalAlign.Right;
                            cell.Font.Bold = true;
                            row.Cells.Add(cell);
                            Table_TxtCon.Rows.Add(row);
                        }
                        else
                        {
                            cell = new TableCell();
                            cell.Width = Unit.Percentage(20);
                            cell.Text = HttpUtility.HtmlEncode(arr_TxtCon[i]);
                            cell.HorizontalAlign = HorizontalAlign.Left;
                            row.Cells.Add(cell);
                            Table_TxtCon.Rows.Add(row);
                        }
                    }
                    else
                    {
                        // The last item is always drawn as a value cell, even at an even index.
                        cell = new TableCell();
                        cell.Width = Unit.Percentage(20);
                        cell.Text = HttpUtility.HtmlEncode(arr_TxtCon[i]);
                        cell.HorizontalAlign = HorizontalAlign.Left;
                        row.Cells.Add(cell);
                        // A count that is not a multiple of six is padded with one spanning cell.
                        // Example: "A,1,B,2" gives four cells plus a pad spanning 6 - 4 = 2
                        // columns; five items give a pad spanning 1.
                        if (arr_TxtCon.Length % 6 != 0)
                        {
                            cell = new TableCell();
                            cell.ColumnSpan = 6 - arr_TxtCon.Length % 6;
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
        /// 分组
        /// </summary>
        /// <param name="GridView1"></param>
        /// <param name="cellNum"></param>
        public static void GroupRows(GridView GridView1, int cellNum)
        {
            // Only adjacent rows are compared, so equal values separated by other rows form
            // separate groups.
            int i = 0;
            int rowSpanNum = 1;
            // With fewer than two rows the loop never runs and no spans change.
            while (i < GridView1.Rows.Count - 1)
            {

                GridViewRow gvr = GridView1.Rows[i];
                i++;
                // The inner loop continues from the row after the anchor. Matching rows are hidden
                // and counted; at the first different row the anchor gets its span, and the outer
                // loop resumes with that row as the new anchor. Example: texts A, A, B give row 0
                // a RowSpan of 2, hide row 1, and stop, since row 2 is the last row.
                for (; i < GridView1.Rows.Count; i++)
                {
                    GridViewRow gvrNext = GridView1.Rows[i];

                    if (gvr.Cells[cellNum].Text == gvrNext.Cells[cellNum].Text)
                    {
                        gvrNext.Cells[cellNum].Visible = false;
                        rowSpanNum++;
                    }
                    else
                    {
                        gvr.Cells[cellNum].RowSpan = rowSpanNum;
                        rowSpanNum = 1;
                        break;
                    }
                    // A run that reaches the last row never meets a differing row, so its span is
                    // set here.
                    if (i == GridView1.Rows.Count - 1)
                    {
                        gvr.Cells[cellNum].RowSpan = rowSpanNum;
                    }
                }               
            }
        }
        #endregion
        #region 事件

        protected void sgv1_Sorting(object sender, System.Web.UI.WebControls.GridViewSortEventArgs e)
        {
            // Hidden_Count counts sort clicks and must hold an integer for int.Parse.
            this.Hidden_Count.Value = (int.Parse(this.Hidden_Count.Value) + 1).ToString();
            this.ViewState["SortExpression"] = e.SortExpression;
            // The direction starts at asc and flips on every click, even when a different column
            // is clicked. Example: click Qty gives asc, then click Name gives desc.
            if (this.ViewState["SortDirection"] == null)
            {
                this.ViewState["SortDirection"] = "asc";
                
            }
            else
            {
                if (this.ViewState["SortDirection"].ToString() == "asc")
                {
                    this.ViewState["SortDirection"] = "desc";
                }
                else
                {
                    this.ViewState["SortDirection"] = "asc";
                }
            }
            BindData();
        }

        protected void sgv1_RowDataBound(object sender, System.Web.UI.WebControls.GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.Header)
            {
                TableCellCollection cells = e.Row.Cells;
                for (int i = 0; i < cells.Count; i++)
                {
                    // Each header text is appended after a comma, so headers Name and Qty add
                    // ",Name,Qty" to whatever the field already holds.
                    this.hid_Header.Value = this.hid_Header.Value + "," + cells[i].Text;
                }
            }
        }

        /// <summary>
        /// Read access to session state is needed because the SQL to export comes from Session.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string SaveToExcel(string strHeader, string strSql, string url)
        {
            // The url argument is replaced by the physical application root, so the value passed
            // in has no effect.
            url = HttpContext.Current.Server.MapPath("~/");
            //将内容写入EXCEL
            Spreadsheet sheet = new SpreadsheetClass();
            //写标题
            string[] colHeader = strHeader.Split(',');
            string filename = "";
            if (colHeader.Length > 0)
            {
                // The first header plus the date in yyyy.MM.dd form the file name, and each
                // character invalid in file names becomes "_". Split always returns at least one
                // element, so colHeader[0] exists even for an empty header.
                filename = string.Join("_", (colHeader[0] + DateTime.Now.ToString("yyyy.MM.dd")).Split(System.IO.Path.GetInvalidFileNameChars()));
            }
            // The first header is written as a title in row 1, column 5; the remaining headers go
            // into row 2 starting at column 1.
            sheet.ActiveCell.Cells[1, 5] = colHeader[0];
            for (int i = 1; i < colHeader.Length; i++)
            {
                sheet.ActiveCell.Cells[2, i] = colHeader[i];
            }

            // The strSql argument is not used; the query text comes from the Session value set in
            // BindData.
            DataTable dt = DAL.CBase.myDataTable(Convert.ToString(HttpContext.Current.Session["Stat_Drug_Export_Sql"]));
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                for (int j = 1; j <= dt.Columns.Count; j++)
                {
                    // Data begins at row 3, and spreadsheet columns are 1-based, so column j
                    // receives table column j - 1.
                    sheet.ActiveCell.Cells[i + 3, j] = dt.Rows[i][j - 1].ToString().Trim();
                }
            }

            string returnFile = "QueryExcel/" + filename + ".xls";
            // The sheet is written as an XML spreadsheet into QueryExcel under the application
            // root, and an existing file with the same name is replaced.
            sheet.Export(url + returnFile, SheetExportActionEnum.ssExportActionNone, SheetExportFormat.ssExportXMLSpreadsheet);

            // The caller receives a relative path starting with "../" rather than the physical
            // path used for saving.
            return "../" + returnFile;
        }
        #endregion
    }
}
