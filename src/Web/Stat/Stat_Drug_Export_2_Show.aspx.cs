using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text.RegularExpressions;

namespace Web.Stat
{
    public partial class Stat_Drug_Export_Show2 : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The session check runs on every request, postbacks included, before any data is
            // read.
            HisControl.HisLogin.ChkSession("");            
            sgv1.Attributes.Add("style","white-space:wrap;word-break:keep-all;word-wrap:normal");
            if (!IsPostBack)
            {
                TitleTool1.Add("药品出库统计结果", "");
                BindData();
            }

        }

        private void BindData()
        {
            // The hidden fields are overwritten only when all six posted fields are present;
            // otherwise the values they already hold are used for the query.
            if (Request.Form["tb_Form_Stitle"] != null && Request.Form["tb_Form_HospitalID"] != null && Request.Form["tb_Form_Con"] != null && Request.Form["tb_Form_SItem"] != null && Request.Form["tb_Form_Group"] != null && Request.Form["tb_Form_StrCondition"] != null)
            {
                // The hospital ID is taken from the session, not from the posted
                // tb_Form_HospitalID, although that field must still be present.
                Hidden_Form_HospitalID.Value = HisControl.HisLogin.SessionHospitalID();
                Hidden_Form_Con.Value = Request.Form["tb_Form_Con"].ToString();
                Hidden_Form_SItem.Value = Request.Form["tb_Form_SItem"].ToString();
                Hidden_Form_Group.Value = Request.Form["tb_Form_Group"].ToString();
                Hidden_Form_StrCondition.Value = Request.Form["tb_Form_StrCondition"].ToString();
                Hidden_Form_Stitle.Value = Request.Form["tb_Form_Stitle"].ToString();
            }
            if (Hidden_Form_Stitle.Value == "")
            {
                Lb_Title.Text = "药品出库统计[包括返库]";
            }
            else
            {
                // The title comes from the request, so it is HTML-encoded before it is shown in
                // the label.
                Lb_Title.Text = HttpUtility.HtmlEncode(Hidden_Form_Stitle.Value);
            }
            string HospitalID = HisControl.HisLogin.SessionHospitalID();
            string Con = Hidden_Form_Con.Value;
            string SItem = Hidden_Form_SItem.Value;
            string Group = Hidden_Form_Group.Value;
            string StrCondition = Hidden_Form_StrCondition.Value;
            InitTxtCon(StrCondition);
            string SortExpression = "";
            string SortDirection = "";
            // Sort values are set by sgv1_Sorting; on the first load both stay empty strings.
            if (ViewState["SortExpression"] != null)
            {
                SortExpression = ViewState["SortExpression"].ToString();
            }
            if (ViewState["SortDirection"] != null)
            {
                SortDirection = ViewState["SortDirection"].ToString();
            }
            string HeadStr="";
            string UserSQL="";
            // HeadStr and UserSQL are filled by the call through ref; the SQL is kept in hid_Sql.
            DataTable dtExp = BLL.Stat.Stat_Drug.Get_Drug_Export_Master2(HospitalID, Con, SItem, Group, SortExpression, SortDirection, ref HeadStr, ref UserSQL);                    
            hid_Sql.Value = UserSQL;
            // A comma means HeadStr lists column names, which become bound columns with sort
            // expressions.
            if (HeadStr.Contains(','))
            {
                sgv1.AutoGenerateColumns = false;
                sgv1.AllowSorting = true;
                GridColumn_Init(HeadStr); 
                sgv1.DataSource = dtExp;
                sgv1.DataBind();
                //列表排序列选中标识
                Hidden_SortFlag.Value = "1";
                       
            }
            else
            {
                sgv1.AutoGenerateColumns = true;
                sgv1.DataSource = dtExp;
                sgv1.DataBind();
                // Column 0 is merged first; merging only hides cells, so their Text stays readable
                // by the loop below.
                GroupRows(sgv1, 0);
                if (sgv1.Rows.Count > 0)
                {
                    // The loop stops one row before the end so that j + 1 stays in range. "&nbsp;"
                    // is how an empty cell renders. For example, with rows (A, x), (A, blank), (B,
                    // y), row 1 is blank and its A differs from the next row's B, so it becomes a
                    // subtotal.
                    for (int j = 0; j < sgv1.Rows.Count - 1; j++)
                    {
                        if (sgv1.Rows[j].Cells[1].Text.Trim() == "&nbsp;" && sgv1.Rows[j].Cells[0].Text != sgv1.Rows[j + 1].Cells[0].Text)
                        {
                            sgv1.Rows[j].Cells[1].Text = "<font style='font-weight:bold'>小计</font>";
                        }
                    }
                    // The last row is the grand total; the label goes in the second cell if that
                    // is blank, or else in the first.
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
        public void GridColumn_Init(string str_Items) //添加列
        {
            sgv1.Columns.Clear();
            // Each name is used as the data field, the header and the sort key, so every name must
            // match a column of the bound DataTable.
            string[] str_ColumnName = str_Items.Split(',');
            BoundField GridBoundColumn = null;
            for (int i = 0; i < str_ColumnName.Length; i++)
            {
                GridBoundColumn = new BoundField();
                GridBoundColumn.DataField = str_ColumnName[i];
                GridBoundColumn.HeaderText = str_ColumnName[i];
                GridBoundColumn.SortExpression = str_ColumnName[i];//设置排序
                sgv1.Columns.Add(GridBoundColumn);
            }
        }

        public void InitTxtCon(string txt_Con)
        {
            TableRow r = null;
            TableCell c = null;
            // A string without a comma produces no condition table.
            if (txt_Con.Contains(','))
            {
                string[] str_ColumnName = txt_Con.Split(',');
                for (int i = 0; i < str_ColumnName.Length; i++)
                {
                    // Items are laid out six cells per row: even indexes are bold, right-aligned
                    // labels with a colon, and odd indexes are values.
                    if (i % 6 == 0)
                        r = new TableRow();
                    // The last item is always treated as a value, whatever its index, and the row
                    // is then padded.
                    if (i != str_ColumnName.Length - 1)
                    {
                        if (i % 2 == 0)
                        {
                            c = new TableCell();
                            c.Width = Unit.Percentage(13);
                            c.Text = HttpUtility.HtmlEncode(str_ColumnName[i]) + "：";
                            c.HorizontalAlign = HorizontalAlign.Right;                            
                            c.Font.Bold = true;
                            r.Cells.Add(c);
                            Table_TxtCon.Rows.Add(r);
                        }
                        else
                        {
                            c = new TableCell();
                            c.Width = Unit.Percentage(20);
                            c.Text = HttpUtility.HtmlEncode(str_ColumnName[i]);
                            c.HorizontalAlign = HorizontalAlign.Left;
                            r.Cells.Add(c);
                            Table_TxtCon.Rows.Add(r);
                        }
                    }
                    else
                    {
                        c = new TableCell();
                        c.Width = Unit.Percentage(20);
                        c.Text = HttpUtility.HtmlEncode(str_ColumnName[i]);
                        c.HorizontalAlign = HorizontalAlign.Left;
                        r.Cells.Add(c);
                        if (str_ColumnName.Length % 6 != 0)
                        {
                            c = new TableCell();
                            // For example, 8 items give a full row of 6 and a row of 2; 8 % 6 = 2,
                            // so the padding cell spans 4 columns.
                            c.ColumnSpan = 6 - str_ColumnName.Length % 6;
                            r.Cells.Add(c);
                            Table_TxtCon.Rows.Add(r);
                        }
                        else
                        {
                            Table_TxtCon.Rows.Add(r);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 修改GridView indexColumn的列合并
        /// </summary>
        /// <param name="GridView1">GridView1</param>
        /// <param name="cellNum">列号</param>
        public static void GroupRows(GridView GridView1, int cellNum)
        {
            // The method walks runs of equal text in column cellNum. gvr is the first row of a
            // run; later equal cells are hidden and rowspan grows. For texts A, A, B, row 0 gets
            // RowSpan 2 and row 1's cell is hidden. The break leaves i on row B, which then starts
            // the next run.
            int i = 0;
            int rowspan = 1;
            while (i < GridView1.Rows.Count - 1)
            {
                GridViewRow gvr = GridView1.Rows[i];
                i++;
                for (; i < GridView1.Rows.Count; i++)
                {
                    GridViewRow currentGvr = GridView1.Rows[i];
                
                    
                    if (gvr.Cells[cellNum].Text == currentGvr.Cells[cellNum].Text)
                    {
                        currentGvr.Cells[cellNum].Visible = false;
                        rowspan++;
                    }
                    else
                    {
                        gvr.Cells[cellNum].RowSpan = rowspan;
                        rowspan = 1;
                        break;
                    }
                    // A run that reaches the last row has no differing row to close it, so its
                    // span is set here.
                    if (i == GridView1.Rows.Count - 1)
                    {
                        gvr.Cells[cellNum].RowSpan = rowspan;
                    }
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
            // Hidden_Count must hold integer text, or int.Parse throws; it grows by one on each
            // sort.
            Hidden_Count.Value = (int.Parse(Hidden_Count.Value) + 1).ToString();
            ViewState["SortExpression"] = e.SortExpression;
            // The first sort is ascending. After that the direction flips on every click, even
            // when a different column is clicked.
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
            // Rebinding reads the criteria from the hidden fields, because the posted tb_Form
            // fields are needed only on the first load.
            BindData();
        }
    }
}
