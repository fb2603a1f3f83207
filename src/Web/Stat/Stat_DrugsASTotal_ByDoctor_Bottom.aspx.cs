/*
 * Shows drug-cost figures per ordering department and doctor in a grid whose department cells are
 * merged across rows, under a two-row header whose labels call a client SortField function.
 * GetData turns query-string filters into one call to Stat_Drug.DrugAsTotalByDoctor. A sort click
 * arrives through Submit_SortFlag_Click, which picks a direction from the session-held SortCount,
 * stores column and direction on the grid and calls BindGridView. Paging calls the same method, so
 * every rebind fetches the data again, reapplies the stored order and merges rows again.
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

namespace Web.Stat
{
    public partial class Stat_DrugsASTotal_ByDoctor_Bottom : System.Web.UI.Page
    {
        /// <summary>
        /// Click counter kept in session under a key specific to this page, so it survives
        /// postbacks; a missing entry reads as 0.
        /// </summary>
        public static int SortCount
        {
            get
            {
                object value = HttpContext.Current.Session["Stat_DrugsASTotal_ByDoctor_Bottom_SortCount"];
                return value == null ? 0 : (int)value;
            }
            set { HttpContext.Current.Session["Stat_DrugsASTotal_ByDoctor_Bottom_SortCount"] = value; }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            HisLogin.ChkSession("");
            HisLogin.SetHeaderNoCache();

            #region 绑定数据
            // Binding happens on every request that carries Flag, postbacks included; a sort or
            // paging handler later in the same request binds again with the stored order.
            if (Request.QueryString["Flag"] != null)
            {
                //初始化数据
                grv.DataSource = GetData();
                grv.DataBind();
                // Merging must come after DataBind, because GroupRows compares the text of the
                // bound cells; column 0 is the department.
                GroupRows(grv, 0);
            }
            #endregion

            #region 点击排序时，"排序次数"赋初值为1
            // Reset only on the first load, so the first sort click sees an odd count and sorts
            // descending.
            if (!this.Page.IsPostBack)
            {
                SortCount = 1;
            }
            #endregion
        }

        protected DataTable GetData()
        {
            // A filter whose parameter is missing, or whose value is the text "null", stays an
            // empty string.
            String hospitalID = "";
            Boolean InOutFlag = false;
            String StartDate = "";
            String EndDate = "";
            String DeptID = "";
            String DoctorID = "";
            String CbxFlag = "";
            #region 获取参数

            // Only the presence of HospitalID matters; the value used comes from the logged-in
            // session.
            if (Request.QueryString["HospitalID"] != null)
            {
                hospitalID = HisControl.HisLogin.SessionHospitalID();
            }
            // Only the exact lowercase "true" sets the flag; "True" or "1" leave it false.
            if (Request.QueryString["InOutFlag"] != null && Request.QueryString["InOutFlag"].ToString() == "true")
            {
                InOutFlag = true;
            }
            if (Request.QueryString["StartDate"] != null)
            {
                StartDate = Request.QueryString["StartDate"].ToString();
            }
            if (Request.QueryString["EndDate"] != null)
            {
                EndDate = Request.QueryString["EndDate"].ToString();
            }
            if (Request.QueryString["DeptID"] != null && Request.QueryString["DeptID"] != "null")
            {
                DeptID = Request.QueryString["DeptID"].ToString();
            }
            if (Request.QueryString["OrderDoctorID"] != null && Request.QueryString["OrderDoctorID"] != "null")
            {
                DoctorID = Request.QueryString["OrderDoctorID"].ToString();
            }
            if (Request.QueryString["CbxFlag"] != null && Request.QueryString["CbxFlag"] != "null")
            {
                CbxFlag = Request.QueryString["CbxFlag"].ToString();
            }
            #endregion

            #region 查询
            DataTable Table_Detail = Stat_Drug.DrugAsTotalByDoctor(InOutFlag, StartDate, EndDate, DeptID, DoctorID, CbxFlag, hospitalID);
            #endregion

            return Table_Detail;
        }
        #region 排序
       
        protected void grv_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            //设置控件的页号                 
            grv.PageIndex = e.NewPageIndex;

            //重新绑定数据，否则点击"下一页"时无数据。
            BindGridView();
        }

        /// <summary>
        /// 重新绑定数据的方法（分两种情况：①点击排序；②点击"下一页"）
        /// </summary>
        private void BindGridView()
        {
            // Both attributes are set by Submit_SortFlag_Click; before the first sort they are
            // empty and the rows keep the order of the query.
            string SortExpression = "", SortDirection = "";

            SortExpression = this.grv.Attributes["SortExpression"];
            SortDirection = this.grv.Attributes["SortDirection"];

            DataTable dt = GetData();

            if (!string.IsNullOrEmpty(SortExpression) && !string.IsNullOrEmpty(SortDirection))
            {
                // The grid binds through the table's DefaultView, so setting its Sort reorders the
                // displayed rows.
                dt.DefaultView.Sort = string.Format("{0} {1}", SortExpression, SortDirection);
            }

            this.grv.DataSource = dt;
            this.grv.DataBind();
            GroupRows(grv, 0);
        }
        #endregion

        #region 分组
        /// <summary>
        /// 合并GridView中的相同行
        /// </summary>
        /// <param name="GridView1"></param>
        /// <param name="cellNum"></param>
        public void GroupRows(GridView GridView1, int cellNum)
        {
            // j counts the consecutive rows that share the cell text. The first cell of each run
            // gets RowSpan j and the later cells are hidden. For example, A,A,B,B gives both A and
            // B a span of 2, with rows 1 and 3 hidden.
            int i = 0, j = 1;
            while (i < GridView1.Rows.Count - 1)
            {
                GridViewRow gvr = GridView1.Rows[i];
                for (i += 1; i < GridView1.Rows.Count; i++)
                {
                    GridViewRow gvrNext = GridView1.Rows[i];
                    if (gvr.Cells[cellNum].Text == gvrNext.Cells[cellNum].Text)
                    {
                        //将相同列的当前列取消显示  
                        gvrNext.Cells[cellNum].Visible = false;
                        //统计相同列记录+1  
                        j++;
                    }
                    else//循环停止条件  
                    {
                        //当存在相同列，则改变显示出的列，跨行显示  
                        gvr.Cells[cellNum].RowSpan = j;
                        j = 1;
                        // i is left on the first row of the next run, which the while loop takes
                        // as the new gvr.
                        break;
                    }
                    // The final run has no differing row after it, so its span is set here.
                    if (i == GridView1.Rows.Count - 1)
                    {
                        gvr.Cells[cellNum].RowSpan = j;
                    }
                }
            }

            // j is reset at every run break, so the flag is "1" only when the last run spans
            // several rows; zero or one row gives "0".
            if (j == 1)
            {
                Hid_GroupFlag.Value = "0";
            }
            else
            {
                Hid_GroupFlag.Value = "1";
            }
        }
        #endregion

        #region 创建表头
        protected void grv_RowCreated(object sender, GridViewRowEventArgs e)
        {
            //创建表头
            if (e.Row.RowType == DataControlRowType.Header)
            {

                // The default header cells are replaced so the header renders as two rows:
                // department and doctor span both rows, and each group title spans three columns.
                TableCellCollection tcHeader = e.Row.Cells; tcHeader.Clear();
                tcHeader.Add(new TableHeaderCell());
                tcHeader[0].RowSpan = 2;
                tcHeader[0].Text = "<label class='lableOver' onclick='SortField(0)'>开单科室</label>";
                tcHeader.Add(new TableHeaderCell()); tcHeader[1].RowSpan = 2; tcHeader[1].Text = "<label class='lableOver' onclick='SortField(1)'>开单医生</label>";
                tcHeader.Add(new TableHeaderCell()); tcHeader[2].ColumnSpan = 3; tcHeader[2].Text = "药占比";
                // This text closes its own th and the first tr, then opens a second tr with the
                // six sub-headers; the last th is left for the cell's own closing tag.
                tcHeader.Add(new TableHeaderCell()); tcHeader[3].ColumnSpan = 3; tcHeader[3].Text = "药品类别比</th></tr><tr><th><label class='lableOver' onclick='SortField(2)'>药品费用</label></th><th><label class='lableOver' onclick='SortField(3)'>全部费用</label></th><th><label class='lableOver' onclick='SortField(4)'>比例(%)</label></th>";
                tcHeader[3].Text += "<th><label class='lableOver' onclick='SortField(5)'>西药</label></th><th><label class='lableOver' onclick='SortField(6)'>中成药</label></th><th><label class='lableOver' onclick='SortField(7)'>草药</label>";
            }
        }
        #endregion

        protected void Submit_SortFlag_Click(object sender, EventArgs e)
        {
            #region 排序相关

            String sortDirection = "";
            String sortExpression = Hid_SortFlag.Value;

            #region 如果排序次数为偶数，按照升序排序；否则，按照降序排序。
            // Directions alternate DESC, ASC and so on across all clicks, whichever column is
            // clicked.
            if (SortCount % 2 == 0)
            {
                sortDirection = "ASC";
            }
            else
            {
                sortDirection = "DESC";
            }
            #endregion
            this.grv.Attributes["SortExpression"] = sortExpression;
            this.grv.Attributes["SortDirection"] = sortDirection;

            BindGridView();
            SortCount++;//排序后变为下次的排序次数
            #endregion
        }
    }
}
