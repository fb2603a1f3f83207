/*
 * Builds the filter form for the drug payment statistic and gives client script two AjaxPro calls
 * to read statistic definitions. On every request Page_Load checks the session, registers the
 * class with AjaxPro and copies the session hospital into HospitalID. Only on the first load does
 * it fill the item, stock-department and payment-type lists and preset the date range. BindItem
 * reads HospitalID, so that field must be set before binding runs. The Ajax methods read the
 * session themselves, because they do not go through Page_Load's binding.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using AjaxPro;
using BLL;
using BLL.Stat;

namespace Web.Stat
{
    public partial class Stat_Drug_Pay : System.Web.UI.Page
    {
        /// <summary>
        /// Set from the session at the start of every Page_Load; BindItem reads it, so binding must
        /// come after that assignment.
        /// </summary>
        private string HospitalID = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            HisControl.HisLogin.ChkSession("");
            // Lets client script call the AjaxMethod members below; it runs on postbacks too.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Web.Stat.Stat_Drug_Pay));
            // Indexing a missing session key gives null, and ToString on it throws, so a session
            // without HospitalID stops the page here.
            HospitalID = Session["HospitalID"].ToString().Trim();
            TitleTool1.Add("药品付款统计", "");
            if (!Page.IsPostBack)
            {
                BindItem();//绑定项目
                BindStockDept();//绑定科室
                BindPayType();//绑定付款方式
                // The range covers the current month: in a 30-day month, start is day 1 at
                // 00:00:00 and stop is day 30. The stop format writes the literal 23:59:59, so
                // dtStop's midnight time is never shown.
                DateTime dtNow = System.DateTime.Now;
                DateTime dtStart = new DateTime(dtNow.Year, dtNow.Month, 1);
                DateTime dtStop = new DateTime(dtNow.Year, dtNow.Month, DateTime.DaysInMonth(dtNow.Year, dtNow.Month));
                txt_Start.Text = dtStart.ToString("yyyy-MM-dd HH:mm:ss");
                txt_Stop.Text = dtStop.ToString("yyyy-MM-dd 23:59:59");
                // Puts the hospital id on the page so client script can pass it to GetItemSQL,
                // which checks it against the session.
                h_HospitalID.Value = Session["HospitalID"].ToString().Trim();
            }
        }
        /// <summary>
        /// 绑定项目
        /// </summary>
        public void BindItem()
        {
            DataTable dt = BLL.Stat.Stat_OBill.Get_SItemIDFrom_G_S_Stat_User("Drug", "药品付款", HospitalID);
            // With no rows nothing is bound, and the list ends up holding only the placeholder.
            if (dt.Rows.Count > 0)
            {
                drop_Stat.DataTextField = "SItemID";
                drop_Stat.DataValueField = "SItemID";
                drop_Stat.DataSource = dt;
                drop_Stat.DataBind();

            }
            // Inserted after DataBind so binding cannot clear it, and at index 0 so an empty value
            // is the default.
            drop_Stat.Items.Insert(0, new ListItem("请选择...", ""));
        }
        /// <summary>
        /// 绑定科室 临时加入
        /// </summary>
        public void BindStockDept()
        {
            BLL.Admin.UserPower UserPower = new BLL.Admin.UserPower();
            string AccountID = "";
            if (Session["AccountID"] != null)
            {
                AccountID = Session["AccountID"].ToString().Trim();
            }
            // The rights string is searched for the token with commas on both sides, so the check
            // only matches a whole comma-bounded entry.
            string strActionid = UserPower.getSysRights(AccountID, "Drug", HospitalID);
            // Without the right, the department list stays empty and has no placeholder.
            if (strActionid.IndexOf(",科室统计,") >= 0)//有科室统计角色
            {
                DataTable dtStockDept = BLL.Stat.Stat_Drug.Get_StockDept(HospitalID);
                if (dtStockDept != null && dtStockDept.Rows.Count > 0)
                {
                    drop_StockDept.DataTextField = "deptname";
                    drop_StockDept.DataValueField = "deptid";
                    drop_StockDept.DataSource = dtStockDept;
                    drop_StockDept.DataBind();
                }
            }
        }
        /// <summary>
        /// 绑定付款方式
        /// </summary>
        public void BindPayType()
        {
            ArrayList lg_al = new ArrayList();
            lg_al.Add("HospitalID='" + Session["HospitalID"].ToString().Trim() + "'");
            DataTable dtPayType = BLL.BLL.GetPayType(lg_al, 2);
            drop_SettlePayMent.DataTextField = "PaymentType";
            drop_SettlePayMent.DataValueField = "PaymentType";
            drop_SettlePayMent.DataSource = dtPayType;
            drop_SettlePayMent.DataBind();
            // The placeholder with an empty value is selected, so no payment type is picked by
            // default.
            drop_SettlePayMent.Items.Insert(0, new ListItem("请选择...", ""));
            drop_SettlePayMent.Items[0].Selected = true;
        }

        #region "Ajax调用"
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public DataTable GetBindItemDt()
        {
            DataTable dt = null;
            try
            {
                // If the lookup throws, the error page is requested and dt is returned as null.
                dt = BLL.Stat.Stat_OBill.Get_SItemIDFrom_G_S_Stat_User("Drug", "药品付款", Session["HospitalID"].ToString().Trim());
            }
            catch (Exception ex)
            {
                ErrorManager errMsgPage = new ErrorManager();
                errMsgPage.GoToErrorPage(1, ex.Message);
            }
            return dt;
        }
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public DataTable GetItemSQL(string ItemID, string strHosptialID)
        {
            // Rejects any hospital id other than the session's and returns null instead of a
            // table.
            if (!HisControl.HisLogin.IsSessionHospital(strHosptialID)) return null;
            DataTable dt = BLL.Stat.Stat_ORegist.GetStatUserSQL("药品付款", ItemID,strHosptialID);
            dt.TableName = "UserSQL";
            return dt;
        }
        #endregion
    }
}
