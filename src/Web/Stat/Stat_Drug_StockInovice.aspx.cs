/*
 * Code-behind for the drug purchase-invoice statistics page. On first load it fills the saved
 * statistic item list and the stock department list, and sets the date range to the whole current
 * month. Page_Load copies the session hospital ID into a field on every request, and BindItem and
 * BindStockDept read that field, so it must be set before they run. Two AJAX methods let client
 * script reload the saved items and fetch the stored query rows for one item; both read the
 * hospital from the session.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using AjaxPro;
using BLL.Stat;

namespace Web.Stat
{
    public partial class Stat_Drug_StockInovice : System.Web.UI.Page
    {
        /// <summary>
        /// Filled from the session in Page_Load on every request; the binding methods rely on it
        /// already being set.
        /// </summary>
        private string HospitalID = "";
  
        protected void Page_Load(object sender, EventArgs e)
        {
            Web.HisControl.HisLogin.ChkSession("");
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Stat_Drug_StockInovice));
            HospitalID = Session["HospitalID"].ToString().Trim();
            TitleTool1.Add("采购发票统计", "");
            if (!this.Page.IsPostBack)
            {
                BindItem();
                BindStockDept();
                DateTime dtNow = DateTime.Now;
                // Example: in a 30-day month the range becomes the 1st at 00:00:00 through the
                // 30th at 23:59:59; DaysInMonth covers 28- and 31-day months and leap Februaries.
                DateTime startNow = new DateTime(dtNow.Year, dtNow.Month, 1);
                DateTime endNow = new DateTime(dtNow.Year, dtNow.Month, DateTime.DaysInMonth(dtNow.Year, dtNow.Month));
                this.txt_Start.Text = startNow.ToString("yyyy-MM-dd HH:mm:ss");
                // endNow is midnight of the last day, so the format string writes a literal
                // 23:59:59 to take in the whole final day.
                this.txt_Stop.Text = endNow.ToString("yyyy-MM-dd 23:59:59");
                h_HospitalID.Value = Session["HospitalID"].ToString().Trim(); 
            }
        }

        #region 绑定可选项
        public void BindItem()
        {
            System.Data.DataTable dt = Stat_OBill.Get_SItemIDFrom_G_S_Stat_User("Drug", "采购发票", HospitalID);
            if (dt.Rows.Count > 0)
            {
                drop_Stat.DataSource = dt;
                drop_Stat.DataTextField = "SItemID";
                drop_Stat.DataValueField = "SItemID";
                drop_Stat.DataBind();
            }
            // The prompt is inserted after DataBind so it stays first with an empty value; it is
            // added even when no items were found.
            drop_Stat.Items.Insert(0, new ListItem("请选择...", ""));
        }

        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public System.Data.DataTable GetBindItemDt()
        {
            System.Data.DataTable dt = null;
            try
            {
                dt = Stat_OBill.Get_SItemIDFrom_G_S_Stat_User("Drug", "采购发票", Session["HospitalID"].ToString().Trim());
            }
            catch (Exception error)
            {
                ErrorManager jee = new ErrorManager();
                // After the error page call the method still returns dt, which is null when the
                // query threw.
                jee.GoToErrorPage(1, error.Message);
            }
            return dt;
        }
        #endregion

        #region 绑定库房科室
        /// <summary>
        /// 绑定采购发票统计库房科室
        /// </summary>
        public void BindStockDept()
        {
            BLL.Admin.UserPower userPower = new BLL.Admin.UserPower();
            string userId = "";
            if (Session["AccountID"] != null) { userId = Session["AccountID"].ToString().Trim(); }
            string url1 = userPower.getSysRights(userId, "Drug", HospitalID);
            // Only users whose Drug rights string contains the comma-delimited 科室统计 entry get the
            // full department list; other users see just their own department.
            if (url1.IndexOf(",科室统计,") >= 0)
            {
                System.Data.DataTable dt = Stat_Drug.Get_StockDept(HospitalID);
                if (dt != null && dt.Rows.Count > 0)
                {
                    drop_StockDept.DataSource = dt;
                    drop_StockDept.DataTextField = "deptname";
                    drop_StockDept.DataValueField = "deptid";
                    drop_StockDept.DataBind();
                }

            }
            // Inserted at index 0 after any binding, so the user's own session department is the
            // first and default choice in both cases.
            drop_StockDept.Items.Insert(0, new ListItem(Session["DeptName"].ToString(), Session["DeptID"].ToString()));
        }
        #endregion

        #region 获取查询SQL语句
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public System.Data.DataTable GetItemSQL(string ItemID, string strHosptialID)
        {
            // Returns null without querying when the session holds no hospital.
            if (Session["HospitalID"] == null) { return null; }
            System.Data.DataTable dt = Stat_ORegist.GetStatUserSQL("采购发票", ItemID, Session["HospitalID"].ToString().Trim());
            // The table is renamed UserSQL before it goes back to the client.
            dt.TableName = "UserSQL";
            return dt;
        }
        #endregion
    }
}
