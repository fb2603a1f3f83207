/*
 * Shows a sortable statistics grid filled by Stat_Drug.Get_Drug_Import_Master. On the first load
 * BindData copies the posted tb_Form_* filter values into hidden fields, draws the condition
 * summary table and binds sgv1. On sorting postbacks the posted fields are absent, so BindData
 * reuses the hidden fields and adds the sort column and direction kept in view state. When the
 * query reports a comma-separated column list, the grid gets explicit sortable columns; otherwise
 * it gets generated columns with merged first-column cells and subtotal and total labels.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using HisControl;
using BLL.Stat;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using DAL;

namespace Web.Stat
{
    public partial class Stat_Drug_Import_Show : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The session check runs before any request data is read.
            HisLogin.ChkSession("");
            //控制文本为一行显示
            sgv1.Attributes.Add("style", "white-space:wrap;word-break:keep-all;word-wrap:normal");
            // Only the first request binds here; later binds come from sgv1_Sorting.
            if (!IsPostBack)
            {
                TitleTool1.Add("药品入库统计结果", "");
                BindData();
            }
        }

        private void BindData()
        {
            // The posted values are copied only when all six fields are present; otherwise, as on
            // a sorting postback, the hidden fields keep their earlier values from view state.
            if (Request.Form["tb_Form_Stitle"] != null
                && Request.Form["tb_Form_HospitalID"] != null 
                && Request.Form["tb_Form_Con"] != null 
                && Request.Form["tb_Form_SItem"] != null 
                && Request.Form["tb_Form_Group"] != null 
                && Request.Form["tb_Form_StrCondition"] != null)
            {
                // The hospital ID is taken from the session, both here and again when the query
                // runs.
                Hidden_Form_HospitalID.Value = HisControl.HisLogin.SessionHospitalID();
                Hidden_Form_Con.Value = Request.Form["tb_Form_Con"].ToString();
                Hidden_Form_SItem.Value = Request.Form["tb_Form_SItem"].ToString();
                Hidden_Form_Group.Value = Request.Form["tb_Form_Group"].ToString();
                Hidden_Form_StrCondition.Value = Request.Form["tb_Form_StrCondition"].ToString();
                Hidden_Form_Stitle.Value = Request.Form["tb_Form_Stitle"].ToString();
            }
            // An empty title falls back to the fixed default, and any other title is HTML-encoded
            // for display.
            if (Hidden_Form_Stitle.Value == "")
            {
                Lb_Title.Text = "药品入库统计";
            }
            else
            {
                Lb_Title.Text = HttpUtility.HtmlEncode(Hidden_Form_Stitle.Value);
            }
            string txt_HospitalID = HisControl.HisLogin.SessionHospitalID();
            string txt_Con = Hidden_Form_Con.Value;
            string txt_SItem = Hidden_Form_SItem.Value;
            string txt_Group = Hidden_Form_Group.Value;
            string Condition = Hidden_Form_StrCondition.Value;
            InitTxtCon(Condition);

            string SortExpression = "";
            string SortDirection = "";
            // The sort settings are written by sgv1_Sorting, so on the first load both stay empty.
            if (ViewState["SortExpression"] != null)
            {
                SortExpression = ViewState["SortExpression"].ToString();
            }
            if (ViewState["SortDirection"] != null)
            {
                SortDirection = ViewState["SortDirection"].ToString();
            }

            string Items = "";
            string strSql = "";
            // Besides the table, the query returns Items, a column list, and the SQL text it used,
            // which is kept in hid_Sql.
            DataTable dt = Stat_Drug.Get_Drug_Import_Master(txt_HospitalID, txt_Con, txt_SItem, txt_Group, SortExpression, SortDirection, out Items, out strSql);
            hid_Sql.Value = strSql;
            // A comma in Items switches the grid to explicit bound columns whose headers can be
            // clicked to sort, and Hidden_SortFlag records that this mode was used.
            if (Items.Contains(","))
            {
                sgv1.AutoGenerateColumns = false;
                //设置列可以排序
                sgv1.AllowSorting = true;
                GridColumn_Init(Items);
                sgv1.DataSource = dt;
                sgv1.DataBind();
                
                Hidden_SortFlag.Value = "1";
                
            }
            else
            {
                // Otherwise columns are generated from the table, runs of equal first-column text
                // are merged, a blank second column before a group change gets the subtotal label,
                // and the last row gets the total label.
                sgv1.AutoGenerateColumns = true;
                sgv1.DataSource = dt;
                sgv1.DataBind();
                GroupRows(sgv1, 0);
                if (sgv1.Rows.Count > 0)
                {
                    for (int i = 0; i < sgv1.Rows.Count - 1; i++)
                    {
                        // GridView renders an empty value as &nbsp;, and the first column still
                        // holds its text after merging, so neighbouring rows can be compared to
                        // find group boundaries.
                        if (sgv1.Rows[i].Cells[1].Text.Trim() == "&nbsp;")
                        {
                            if (sgv1.Rows[i].Cells[0].Text != sgv1.Rows[i + 1].Cells[0].Text)
                            {
                                sgv1.Rows[i].Cells[1].Text = "<font style='font-weight:bold'>小计</font>";
                            }
                        }
                    }
                    //调整合计标示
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

        public void GridColumn_Init(string str_Items)
        {
            BoundField bf = null;
            // Existing columns are cleared first so that a rebind after sorting does not repeat
            // them; each name then becomes the field, header and sort expression, so Drug,Qty
            // gives two columns whose header clicks pass Drug or Qty to sgv1_Sorting.
            string[] arrColumn = str_Items.Split(',');
            sgv1.Columns.Clear();
            for (int i = 0; i < arrColumn.Length; i++)
            {
                bf = new System.Web.UI.WebControls.BoundField();
                bf.DataField = arrColumn[i];
                bf.HeaderText = arrColumn[i];
                bf.SortExpression = arrColumn[i];
                sgv1.Columns.Add(bf);
            }
        }

        //***************************************************
        //生成动态条件
        //***************************************************
        public void InitTxtCon(string txt_Con)
        {
            TableRow tblRow_i = null;
            TableCell tblCalendar_cell_i = null;
            // The input alternates label and value, separated by commas, with six items per table
            // row; an empty or single-item string draws nothing.
            if (txt_Con.Contains(","))
            {
                string[] Buffer_Con = txt_Con.Split(',');
                for (int i = 0; i < Buffer_Con.Length; i++)
                {
                    if (i % 6 == 0)
                    {
                        tblRow_i = new TableRow();
                    }
                    if (i == Buffer_Con.Length - 1)
                    {
                        tblCalendar_cell_i = new TableCell();
                        tblCalendar_cell_i.Width = Unit.Percentage(20);
                        tblCalendar_cell_i.Text = HttpUtility.HtmlEncode(Buffer_Con[i]);
                        tblCalendar_cell_i.HorizontalAlign = HorizontalAlign.Left;
                        tblRow_i.Cells.Add(tblCalendar_cell_i);
                        // Any short last row gets a spacer cell, even in a list of six or fewer
                        // items; four items fill four cells, so the spacer spans 6 - 4 = 2
                        // columns.
                        if ((Buffer_Con.Length % 6) != 0)
                        {
                            tblCalendar_cell_i = new TableCell();
                            tblCalendar_cell_i.ColumnSpan = 6 - (Buffer_Con.Length % 6);
                            tblRow_i.Cells.Add(tblCalendar_cell_i);
                            Table_TxtCon.Rows.Add(tblRow_i);
                        }
                        else
                        {
                            Table_TxtCon.Rows.Add(tblRow_i);
                        }
                    }
                    else
                    {
                        // Even indexes are bold, right-aligned labels with a colon, and odd
                        // indexes are left-aligned values.
                        if (i % 2 == 0)
                        {
                            tblCalendar_cell_i = new TableCell();
                            tblCalendar_cell_i.Width = Unit.Percentage(13);

                            tblCalendar_cell_i.Text = HttpUtility.HtmlEncode(Buffer_Con[i]) + "：";
                            tblCalendar_cell_i.HorizontalAlign = HorizontalAlign.Right;
                            tblCalendar_cell_i.Font.Bold = true;
                            tblRow_i.Cells.Add(tblCalendar_cell_i);
                            Table_TxtCon.Rows.Add(tblRow_i);
                        }
                        else
                        {
                            tblCalendar_cell_i = new TableCell();
                            tblCalendar_cell_i.Width = Unit.Percentage(20);
                            tblCalendar_cell_i.Text = HttpUtility.HtmlEncode(Buffer_Con[i]);
                            tblCalendar_cell_i.HorizontalAlign = HorizontalAlign.Left;
                            tblRow_i.Cells.Add(tblCalendar_cell_i);
                            Table_TxtCon.Rows.Add(tblRow_i);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 合并单元格
        /// </summary>
        /// <param name="GridView1">GirdView控件的ID</param>
        /// <param name="cellNum">需要合并的单元格的列索引</param>
        public static void GroupRows(GridView GridView1, int cellNum)
        {
            int recordNum = 0;    //要比较的行索引
            int intSpan = 1;      //需要合并的行数
            // Merges runs of equal text in column cellNum by giving the first cell the run length
            // as its RowSpan and hiding the cells after it; texts X, X, Y merge rows 0 and 1 only.
            while (recordNum < GridView1.Rows.Count - 1)
            {
                GridViewRow gvr = GridView1.Rows[recordNum];
                recordNum = recordNum + 1;
                while (recordNum < GridView1.Rows.Count)
                {
                    GridViewRow gvrNext = GridView1.Rows[recordNum];
                    if (gvr.Cells[cellNum].Text == gvrNext.Cells[cellNum].Text)
                    {
                        gvrNext.Cells[cellNum].Visible = false;
                        intSpan = intSpan + 1;
                    }
                    else
                    {
                        gvr.Cells[cellNum].RowSpan = intSpan;
                        intSpan = 1;
                        break;
                    }
                    // A run that reaches the last row never hits the else branch, so its span is
                    // set here.
                    if (recordNum == GridView1.Rows.Count - 1)
                    {
                        gvr.Cells[cellNum].RowSpan = intSpan;
                    }
                    recordNum = recordNum + 1;
                }
            }
        }

        protected void sgv1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            for (int i = 0; i < sgv1.Rows.Count; i++)
            {
            }
        }
        protected void sgv1_Sorting(object sender, GridViewSortEventArgs e)
        {
            // Counts sort clicks in Hidden_Count, which must already hold an integer.
            Hidden_Count.Value = (int.Parse(Hidden_Count.Value) + 1).ToString();
            ViewState["SortExpression"] = e.SortExpression;
            // One direction is kept for the whole grid rather than per column: the first click
            // sorts ascending and every later click flips it, so clicking a different column after
            // an ascending sort sorts that column descending.
            if (ViewState["SortDirection"] == null)
            {
                ViewState["SortDirection"] = "asc";
            }
            else
            {
                if (ViewState["SortDirection"].ToString() == "asc")
                {
                    ViewState["SortDirection"] = "desc";
                }
                else
                {
                    ViewState["SortDirection"] = "asc";
                }
            }
            // Rebinding reads the new expression and direction back from view state.
            BindData();
        }
    }
}
