/*
 * Shows a drug intake statistics grid that can be sorted by column. The first load copies the
 * posted query parameters into hidden fields. BindData reads its parameters from those hidden
 * fields on every call, so a sorting postback reruns the same query with the sort column and
 * direction kept in ViewState. If the business layer reports a comma-separated column list, the
 * grid gets explicit sortable BoundFields from GridColumn_Init. Otherwise the grid auto-generates
 * its columns, and GroupRows merges first-column values before subtotal and total rows are
 * labelled.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;

using HisControl;
using System.Drawing;
using dotnetCHARTING;
using Font = System.Drawing.Font;
namespace Web.Stat
{
    public partial class Stat_Drug_Import_Show2 : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The grid's wrap style is set on every request, while the first bind happens only
            // when the page is not a postback; after that, the sorting handler drives rebinds.
            HisLogin.ChkSession("");
            sgv1.Attributes.Add("style", "white-space:wrap;word-break:keep-all;word-wrap:normal"); 
            if (!IsPostBack)
            {
                TitleTool1.Add("药品入库统计结果", "");
                BindData();
            }
        }
        /// <summary>
        /// 加载数据
        /// </summary>
        private void BindData()
        {
            // The posted fields are copied only when all six are present. A sorting postback does
            // not carry them, so the hidden fields filled on the first request keep supplying the
            // same parameters.
            if (Request.Form["tb_Form_Stitle"] != null
               && Request.Form["tb_Form_HospitalID"] != null
               && Request.Form["tb_Form_Con"] != null
               && Request.Form["tb_Form_SItem"] != null
               && Request.Form["tb_Form_Group"] != null
               && Request.Form["tb_Form_StrCondition"] != null)
            {
                Hidden_Form_HospitalID.Value = HisControl.HisLogin.SessionHospitalID();
                Hidden_Form_Con.Value = Request.Form["tb_Form_Con"].ToString();
                Hidden_Form_SItem.Value = Request.Form["tb_Form_SItem"].ToString();
                Hidden_Form_Group.Value = Request.Form["tb_Form_Group"].ToString();
                Hidden_Form_StrCondition.Value = Request.Form["tb_Form_StrCondition"].ToString();
                Hidden_Form_Stitle.Value = Request.Form["tb_Form_Stitle"].ToString();
            }
            // An empty title falls back to the fixed default, and any other title is HTML-encoded
            // before display.
            if (Hidden_Form_Stitle.Value == "")
            {
                Lb_Title.Text = "药品入库统计[包括返厂]";
            }
            else
            {
                Lb_Title.Text = HttpUtility.HtmlEncode(Hidden_Form_Stitle.Value);
            }
           
            // The hospital ID comes from the session on every bind, not from the stored form
            // value.
            string strHospitalID = HisControl.HisLogin.SessionHospitalID();
            string strCon = Hidden_Form_Con.Value;
            string strItem = Hidden_Form_SItem.Value;
            string strGroup = Hidden_Form_Group.Value;
            string strWhere = Hidden_Form_StrCondition.Value;
            // The condition table is rebuilt on every bind because rows added to a Table in code
            // are not kept across postbacks.
            InitTxtCon(strWhere);                       
            string strSortExp = "";
            string strSortType = "";
            // Both sort values stay empty until the first sort click stores them, so the initial
            // query runs without a sort.
            if (this.ViewState["SortExpression"] != null)
            {
                strSortExp = this.ViewState["SortExpression"].ToString();
            }
            if (this.ViewState["SortDirection"] != null)
            {
                strSortType = this.ViewState["SortDirection"].ToString();
            }
            string GridColItems="";
            string strSql="";
            DataTable dt = BLL.Stat.Stat_Drug.Get_Drug_Import_Master2(strHospitalID, strCon, strItem, strGroup, strSortExp, strSortType, ref GridColItems, ref strSql);//调用以返回列新
            hid_Sql.Value =strSql;
            if (GridColItems.Contains(','))
            {
                sgv1.AutoGenerateColumns = false; //自动产生列为false;
                sgv1.AllowSorting = true; //设置为允许排序
                GridColumn_Init(GridColItems);
                sgv1.DataSource = dt;
                sgv1.DataBind();
                // The flag is set to 1 only in this sortable branch.
                Hidden_SortFlag.Value = "1";
            }
            else
            {
                sgv1.AutoGenerateColumns = true; //自动产生列为true;
                sgv1.DataSource = dt;
                sgv1.DataBind();
                GroupRows(sgv1, 0);
                if (sgv1.Rows.Count > 0)
                {
                    for (int i = 0; i < sgv1.Rows.Count - 1; i++)
                    {
                        // A row whose second cell is empty (rendered as &nbsp;) and whose
                        // first-column value differs from the next row's closes a group and is
                        // labelled 小计. Hidden merged cells still hold their Text, so this
                        // comparison still works after GroupRows.
                        if (sgv1.Rows[i].Cells[1].Text.Trim()=="&nbsp;" && sgv1.Rows[i].Cells[0].Text!=sgv1.Rows[i + 1].Cells[0].Text)
                        {
                            sgv1.Rows[i].Cells[1].Text = "<font style='font-weight:bold'>" + "小计" + "</font>";
                        }                        
                    }
                    // The final row is labelled 合计 in its second cell if that cell is empty,
                    // otherwise in its first cell.
                    if (sgv1.Rows[sgv1.Rows.Count - 1].Cells[1].Text.Trim() == "&nbsp;")
                    {
                        sgv1.Rows[sgv1.Rows.Count - 1].Cells[1].Text = "<font style='font-weight:bold'>" + "合计" + "</font>";
                    }
                    else
                    {
                        sgv1.Rows[sgv1.Rows.Count - 1].Cells[0].Text = "<font style='font-weight:bold'>" + "合计" + "</font>";
                    }

                }
            }
        }
        /// <summary>
        /// 数据表标题加载方法
        /// </summary>
        /// <param name="str_Items"></param>
        public void GridColumn_Init(string str_Items)
        {
            // Clearing first keeps a rebind after sorting from adding a second set of columns to
            // those already in the collection.
            sgv1.Columns.Clear();
            string[] Items= str_Items.Split(',');
            BoundField bf = null;
            // Each name serves as data field, header and sort expression; "a,b" gives columns a
            // and b, and clicking a header passes that name back as e.SortExpression.
            for (int i = 0; i < Items.Length; i++)
            {
                bf = new BoundField();
                bf.DataField = Items[i];
                bf.HeaderText = Items[i];
                bf.SortExpression = Items[i];
                sgv1.Columns.Add(bf); 
            }                
        }
        /// <summary>
        /// 前端查询条件展现方法
        /// </summary>
        /// <param name="txt_Con"></param>
        public void InitTxtCon(string txt_Con)
        {
            // Renders the comma-separated condition string as label/value cell pairs, six cells
            // per row, and adds nothing if the string has no comma.
            TableRow tr = null;
            TableCell tc = null;
            if (txt_Con.Contains(','))
            {
                string[] Temp = txt_Con.Split(',');
                for (int i = 0; i < Temp.Length; i++)
                {
                    #region
                    // A new row starts at every sixth item; 8 items fill one row with items 0–5
                    // and start a second row at item 6.
                    if (i % 6 == 0)
                    {
                        tr = new TableRow();
                    }
                    // Every item except the last alternates by index: even items are bold,
                    // right-aligned labels ending in a full-width colon, and odd items are
                    // left-aligned values.
                    if (i != Temp.Length - 1)
                    {
                        if (i % 2 == 0)
                        {
                            tc = new TableCell();
                            tc.Width = Unit.Percentage(13.0); ;
                            tc.Text = HttpUtility.HtmlEncode(Temp[i]) + "：";
                            tc.HorizontalAlign = HorizontalAlign.Right;
                            tc.Font.Bold = true;
                            tr.Cells.Add(tc);
                            this.Table_TxtCon.Rows.Add(tr);
                        }
                        else
                        {
                            tc = new TableCell();
                            tc.Width = Unit.Percentage(20.0); ;
                            tc.Text = HttpUtility.HtmlEncode(Temp[i]);
                            tc.HorizontalAlign = HorizontalAlign.Left;
                            tr.Cells.Add(tc);
                            this.Table_TxtCon.Rows.Add(tr);
                        }
                    }
                    else
                    {
                        // The last item is always a value cell, and a blank filler spans any
                        // columns left in its row: 8 items leave 8 % 6 = 2 cells, so the filler
                        // spans 4.
                        tc = new TableCell();
                        tc.Width = Unit.Percentage(20.0); ;
                        tc.Text = HttpUtility.HtmlEncode(Temp[i]);
                        tc.HorizontalAlign = HorizontalAlign.Left;
                        tr.Cells.Add(tc);

                        if (Temp.Length % 6 != 0)
                        {
                            tc = new TableCell();
                            tc.ColumnSpan = 6 - Temp.Length % 6;
                            tr.Cells.Add(tc);
                            this.Table_TxtCon.Rows.Add(tr);
                        }
                        else
                        {
                            this.Table_TxtCon.Rows.Add(tr);
                        }

                    }
                    #endregion
                }

            }
        }
        /// <summary>
        /// 合并表格单元格的方法
        /// </summary>
        /// <param name="GridView1"></param>
        /// <param name="cellNum"></param>
        public static void GroupRows(GridView GridView1, int cellNum)
        {
            // Merges consecutive equal texts in column cellNum: the first cell of a run gets
            // RowSpan equal to the run's length, and the cells after it are hidden. For A, A, B,
            // row 0 spans 2 and row 1 is hidden. Fewer than two rows changes nothing.
            int i = 0;
            int j = 1;
            while (i < GridView1.Rows.Count - 1)
            {
                GridViewRow gvr = GridView1.Rows[i];
                i++;
                for (; i < GridView1.Rows.Count; i++)
                {
                    GridViewRow gvrNext = GridView1.Rows[i];
                    if (gvr.Cells[cellNum].Text == gvrNext.Cells[cellNum].Text)
                    {
                        gvrNext.Cells[cellNum].Visible = false;
                        ++j;
                    }
                    else
                    {
                        gvr.Cells[cellNum].RowSpan = j;
                        j = 1;
                        // Leaving with break skips the increment, so the outer loop restarts at
                        // the row that broke the run.
                        break;
                    }
                    // A run that ends at the last row never reaches the else branch, so its span
                    // is set here; A, A, A gives row 0 RowSpan 3.
                    if (i == GridView1.Rows.Count - 1)
                    {
                        gvr.Cells[cellNum].RowSpan = j;
                    }
                }
            }
        }
        protected void sgv1_RowDataBound(object sender, GridViewRowEventArgs e)
        { 
            for (int i = 0; i < sgv1.Rows.Count;i++ )
            {
            }
            
        }
        protected void sgv1_Sorting(object sender, GridViewSortEventArgs e)
        {
            // Counts sort clicks in a hidden field, which must hold an integer string.
            Hidden_Count.Value = (int.Parse(Hidden_Count.Value) + 1).ToString();
            this.ViewState["SortExpression"] = e.SortExpression;
            // The first click sorts ascending, and each later click flips the direction whether or
            // not the column changed: sorting column A gives asc, and then sorting column B gives
            // desc.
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
            // Rebinding reruns the query with the new ViewState sort values and the parameters
            // held in the hidden fields.
            BindData();
        }
    }
}
