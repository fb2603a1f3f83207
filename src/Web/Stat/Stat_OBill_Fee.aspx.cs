/*
 * Drives an outpatient fee statistics page. On each request it checks the session, reads the
 * ConfigFlag, SItemID and Entrance query parameters and sets the account access flag. On first
 * load it also fills the date range, the lookup lists and the department defaults. The client
 * script then calls the registered AjaxPro methods to insert, update, read and delete saved
 * statistic definitions, each keyed by subsystem, statistic ID, item ID and hospital. Bind writes
 * those keys into hidden fields, and every AJAX method checks the hospital ID against the session
 * before reaching the data layer.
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
using System.Data.SqlClient;
using BLL.Admin;
using HisControl;

namespace Web.Stat
{
    public partial class Stat_OBill_Fee : System.Web.UI.Page
    {
        private UserPower userPowerBLL = new UserPower();

        public string ConfigFlag = "1";//配置统计项目权限标识 1：具有增删改权限 0：只能查询
        public string SItemID = "";//统计指标项
        public string Entrance = "";//进入路径  DOCT、EXAM、LIS

        protected void Page_Load(object sender, EventArgs e)
        {
            // The session check runs before any Session value below is read.
            HisControl.HisLogin.ChkSession("");
            HidConfigFlag.Value = "1";

            // The client reads the hidden field, not this field; it stays "1" unless the query
            // string supplies ConfigFlag, whose raw value is then passed through.
            ConfigFlag = Request.QueryString["ConfigFlag"];
            if (ConfigFlag != null)
            {
                HidConfigFlag.Value = ConfigFlag.ToString();
            }
            if (Request.QueryString["SItemID"] != null)//统计指标项
            {

                SItemID = Request.QueryString["SItemID"].ToString();
            }
             if (Request.QueryString["Entrance"] != null)//进入路径
            {

                // Upper-cased so the comparisons in Bind ignore case, e.g. "doct" or "Doct" both
                // select the DOCT branch.
                Entrance = Request.QueryString["Entrance"].ToString().ToUpper();
            }
            // Registered on every request so the page emits the AjaxPro client proxies for the
            // methods marked AjaxMethod below.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Stat_OBill_Fee));
            TitleTool1.Add("门诊收费统计", "");
            // Defaults to "0" and becomes "1" only when getAccess returns at least one row for
            // this account and hospital; a missing AccountID is passed as an empty string, and
            // Session HospitalID is expected to be set.
            hidAccount.Value = "0";
            string accountId = "";
            if (Session["AccountID"] != null)
            {
                accountId = System.Web.HttpContext.Current.Session["AccountID"].ToString().Trim();
            }

            DataTable dt = BLL.Stat.Stat_OBill.getAccess(accountId, Session["HospitalID"].ToString());
            if (dt.Rows.Count > 0)
            {
                hidAccount.Value = "1";
            }
            // Lists and defaults are built only on first load; on postback the controls keep their
            // view state, so user edits are not overwritten.
            if (!IsPostBack)
            {
                Bind();
            }

        }

        #region 页面绑定数据
        protected void Bind()
        {
            string hosid = Session["HospitalID"].ToString();
            DateTime now = System.DateTime.Now;
            // The range defaults to the current month so far: on the 15th it runs from the 1st at
            // 00:00:00 to the 15th at 23:59:59, with the stop time written as literal text in the
            // format.
            DateTime Fdate = new DateTime(now.Year, now.Month, 01);
            Txt_StartDate.Text = Fdate.ToString("yyyy-MM-dd HH:mm:ss");
            Txt_StopDate.Text = now.ToString("yyyy-MM-dd 23:59:59");


            Hidden_HospitalID.Value = hosid;
            // These two values and the hospital ID are the keys the client sends back to the AJAX
            // methods, and the same keys select the existing item IDs just below.
            Hidden_SubSysId.Value = "oBill";
            Hidden_SStatID.Value = "门诊收退费";

            this.DDL_SItemID.DataSource = BLL.Stat.Stat_OBill.Get_SItemIDFrom_G_S_Stat_User("oBill", "门诊收退费", hosid);
            this.DDL_SItemID.DataTextField = "SItemID";
            this.DDL_SItemID.DataValueField = "SItemID";
            this.DDL_SItemID.DataBind();
            // The placeholder is inserted after DataBind because binding clears the list; its
            // value is "-1".
            InsertDDL(this.DDL_SItemID, "请选择");

            this.Txt_HospitalID.Text = hosid;

            this.DDL_FeeType.DataSource = BLL.Stat.Stat_OBill.Get_G_S_FeeType(hosid);
            this.DDL_FeeType.DataTextField = "FeeType";
            this.DDL_FeeType.DataValueField = "FeeType";
            this.DDL_FeeType.DataBind();
            InsertDDL(this.DDL_FeeType, "请选择");

            ddlPayment.DataSource = BLL.Stat.Stat_OBill.Get_G_B_payment_type(hosid);
            ddlPayment.DataTextField = "PaymentType";
            ddlPayment.DataValueField = "PaymentType";
            ddlPayment.DataBind();
            InsertDDL(this.ddlPayment, "请选择");

            // DOCT locks the ordering department to the user's own and pre-fills the ordering
            // doctor, which stays editable; EXAM and LIS lock the performing department instead,
            // and any other Entrance value leaves these fields empty.
            if (this.Entrance == "DOCT")
            {
                this.Txt_OrderDept.Text = Session["DeptName"].ToString();
                this.Hidden_OrderDept.Value = Session["DeptID"].ToString();
                this.Txt_OrderDept.ReadOnly = true;

                this.Txt_OrderDoctor.Text = Session["WorkerName"].ToString();
                this.Hidden_OrderDoctor.Value = Session["WorkerID"].ToString();
            }
            else if (this.Entrance == "EXAM" || Entrance == "LIS")
            {
                this.Txt_PerformDept.Text = Session["DeptName"].ToString();
                this.Hidden_PerformDept.Value = Session["DeptID"].ToString();
                this.Txt_PerformDept.ReadOnly = true;
            }
        }

        /// <summary>
        /// Index 0 puts the placeholder above all bound items.
        /// </summary>
        protected void InsertDDL(DropDownList ddl, string text)
        {
            ddl.Items.Insert(0, new ListItem(text, "-1"));

        }

        /// <summary>
        /// Rows map to items by index, so the list must be bound from dt with no item ahead of the
        /// data; the placeholder is inserted only afterwards and gets empty code attributes.
        /// </summary>
        protected void DDLAddAttr(DropDownList ddlist, DataTable dt)
        {
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                ddlist.Items[i].Attributes.Add("wangCode", dt.Rows[i]["wangCode"].ToString());
                ddlist.Items[i].Attributes.Add("phoneticCode", dt.Rows[i]["phoneticCode"].ToString());
            }
            InsertDDL(ddlist, "请选择");
            ddlist.Items[0].Attributes.Add("wangCode", "");
            ddlist.Items[0].Attributes.Add("phoneticCode", "");

        }
        #endregion

        #region 表单配置方法
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Insert_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string sTitle, string sSelect, string swhere, string sGroup, string stat_Item, string hospitalID)
        {
            // A hospital ID that differs from the session's returns false before anything is
            // written.
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID))
            {
                return false;
            }
            Hashtable table = new Hashtable();
            table.Add("subSysId", subSysId);
            table.Add("sStatID", sStatID);
            table.Add("sItemID", sItemID);
            table.Add("sTitle", sTitle);
            table.Add("swhere", swhere);
            table.Add("sGroup", sGroup);
            // The stat item value is stored under the SOrder key.
            table.Add("SOrder", stat_Item);
            table.Add("hospitalID", hospitalID);
            return BLL.Stat.Stat_OBill.Insert_G_S_Stat_User(table);
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Update_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string sTitle, string sSelect, string swhere, string sGroup, string stat_Item, string hospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID))
            {
                return false;
            }

            Hashtable table = new Hashtable();
            table.Add("sTitle", sTitle);
            table.Add("sWhere", swhere);
            table.Add("sgroup", sGroup);
            table.Add("Sorder", stat_Item);
            // Key values are placed inside quoted where clauses after EscapeSql doubles single
            // quotes, so an item ID a'b becomes sItemID='a''b'.
            string[] wherestring = { "subSysId='" + EscapeSql(subSysId) + "'", "sStatID='" + EscapeSql(sStatID) + "'", "sItemID='" + EscapeSql(sItemID) + "'", "hospitalID='" + EscapeSql(hospitalID) + "'" };
            return BLL.Stat.Stat_OBill.Update_G_S_Stat_User(table, wherestring);
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public DataTable Get_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string hospitalID)
        {
            // Returns null, not an empty table, when the hospital check fails, so the client must
            // handle null.
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return null;
            return BLL.Stat.Stat_OBill.Get_G_S_Stat_User(hospitalID, subSysId, sStatID, sItemID);

        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Delete_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string hospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID))
            {
                return false;
            }
            return BLL.Stat.Stat_OBill.Delete_G_S_Stat_User(subSysId, sStatID, sItemID, hospitalID);
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal; null stays
        /// null, and string concatenation then turns it into an empty literal such as subSysId=''.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        #endregion
    }
}
