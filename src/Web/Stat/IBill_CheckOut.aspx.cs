/*
 * Serves the inpatient billing checkout statistics page and its saved report configurations.
 * Page_Load checks the session, records the ConfigFlag and SItemID query values, and registers the
 * class with AjaxPro. On the first request only, BindData fills in the default dates, the hidden
 * keys and two dropdowns for the session's hospital. Browser script then calls the four AjaxMethod
 * members to delete, insert, update or read G_S_Stat_User rows through BLL.Stat.Stat_OBill. Each
 * member first passes the supplied hospital ID to IsSessionHospital and returns false or null if
 * the check rejects it.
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
using System.Web.Services;
using AjaxPro;
namespace Web.Stat
{
    public partial class Stat_IBill_CheckOut : System.Web.UI.Page
    {
        /// <summary>
        /// Page_Load replaces this with the ConfigFlag query value, so it ends up null, not "1",
        /// when the parameter is absent.
        /// </summary>
        public String ConfigFlag = "1";
        public String SItemID = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            HisControl.HisLogin.ChkSession("");
            // The hidden field defaults to "1" and is overwritten only when ConfigFlag is present;
            // for example, ?ConfigFlag=0 gives "0", and with no parameter it stays "1".
            HidConfigFlag.Value = "1";
            ConfigFlag = Request.QueryString["ConfigFlag"];
            if (ConfigFlag != null)
            {
                HidConfigFlag.Value = ConfigFlag.ToString();
            }
            // SItemID keeps its empty default unless the query string supplies one.
            if (Request.QueryString["SItemID"] != null)
            {
                SItemID = Request.QueryString["SItemID"].ToString();
            }
            // Runs on every request, postbacks included, so AjaxPro emits the client proxies for
            // the AjaxMethod members below.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Stat_IBill_CheckOut));

            TitleTool1.Add("住院收费结账统计", "");
            // Defaults and dropdowns are built only on the first GET. On postback they come back
            // from view state, and rebinding would overwrite the dates and choices the user
            // entered.
            if (!IsPostBack)
            {
                BindData();
            }
        }
        protected void BindData()
        {
            string hospitalID = Session["HospitalID"].ToString();
            DateTime dt = System.DateTime.Now;
            // Start is the first day of the current month at midnight, and stop is today with an
            // end-of-day time written into the format. For example, on the 17th at 14:05 the range
            // is day 1 00:00:00 to day 17 23:59:59.
            DateTime begin_dt = new DateTime(dt.Year, dt.Month, 1);
            Txt_StartDate.Text = begin_dt.ToString("yyyy-MM-dd HH:mm:ss");
            Txt_StopDate.Text = dt.ToString("yyyy-MM-dd 23:59:59");


            // These three hidden values are the same hospital, subsystem and statistic keys passed
            // to the lookup below, so the page holds the keys of the configs it lists.
            Hidden_HospitalID.Value = hospitalID;
            Hidden_SubSysId.Value = "iBill";
            Hidden_SStatID.Value = "住院收费结账";

            // Each saved SItemID for this subsystem and statistic is both the shown text and the
            // submitted value.
            DDL_SItemID.DataSource = BLL.Stat.Stat_OBill.Get_SItemIDFrom_G_S_Stat_User("iBill", "住院收费结账", hospitalID);
            DDL_SItemID.DataTextField = "SItemID";
            DDL_SItemID.DataValueField = "SItemID";
            DDL_SItemID.DataBind();
            // The prompt is added after DataBind because binding replaces the item list. Its value
            // "-1" marks that nothing is chosen.
            InsertDDL(DDL_SItemID, "请选择");

            Txt_HospitalID.Text = hospitalID;

            // The list is filtered by the "B2" code passed to Get_OperatorNo; it shows Name and
            // submits WorkerID.
            DDL_TallyOperator.DataSource = BLL.Stat.Stat_OBill.Get_OperatorNo(hospitalID, "B2");
            DDL_TallyOperator.DataValueField = "WorkerID";
            DDL_TallyOperator.DataTextField = "Name";
            DDL_TallyOperator.DataBind();
            InsertDDL(DDL_TallyOperator, "请选择");
        }
        /// <summary>
        /// Inserting at index 0 puts the prompt ahead of every bound item.
        /// </summary>
        protected void InsertDDL(DropDownList ddl, string text)
        {
            ddl.Items.Insert(0, new ListItem(text, "-1"));
        }
        protected void DDLAddAttr(DropDownList ddlist, DataTable dt)
        {
            // Row i is matched to item i, so the list must already be bound to dt in the same row
            // order with at least as many items as rows, or Items[i] throws
            // ArgumentOutOfRangeException.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                ddlist.Items[i].Attributes.Add("wangCode", dt.Rows[i]["wangCode"].ToString());
                ddlist.Items[i].Attributes.Add("phoneticCode", dt.Rows[i]["phoneticCode"].ToString());
            }
            // The prompt is inserted only after the loop, so it does not shift items against rows.
            // It then gets empty attributes so every item carries both keys.
            InsertDDL(ddlist, "请选择");
            ddlist.Items[0].Attributes.Add("wangCode", "");
            ddlist.Items[0].Attributes.Add("phoneticCode", "");
        }

        /// <summary>
        /// 删除报表配置
        /// </summary>
        /// <param name="subSysId"></param>
        /// <param name="sStatID"></param>
        /// <param name="sItemID"></param>
        /// <param name="hospitalID"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public Boolean Delete_G_S_Stat_User(string subSysId, String sStatID, string sItemID, string hospitalID)
        {
            // The hospital ID comes from the caller, so it is checked against the session before
            // anything is deleted.
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID))
            {
                return false;
            }
            return BLL.Stat.Stat_OBill.Delete_G_S_Stat_User(subSysId, sStatID, sItemID, hospitalID);
        }

        /// <summary>
        /// 插入G_S_Stat_User
        /// </summary>
        /// <param name="subSysId"></param>
        /// <param name="sStatID"></param>
        /// <param name="sItemID"></param>
        /// <param name="sTitle"></param>
        /// <param name="sSelect"></param>
        /// <param name="swhere"></param>
        /// <param name="sGroup"></param>
        /// <param name="stat_Item"></param>
        /// <param name="hospitalID"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public Boolean Insert_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string sTitle, string sSelect, string swhere, string sGroup, string stat_Item, string hospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return false;
            // Hashtable.Add throws ArgumentException on a repeated key, so each key may be added
            // only once.
            Hashtable ht = new Hashtable();
            ht.Add("subSysId", subSysId);
            ht.Add("sStatID", sStatID);
            ht.Add("sItemID", sItemID);
            ht.Add("sTitle", sTitle);
            ht.Add("swhere", swhere);
            ht.Add("sGroup", sGroup);
            // The stat_Item argument is stored under the SOrder key.
            ht.Add("SOrder", stat_Item);
            ht.Add("hospitalID", hospitalID);
            return BLL.Stat.Stat_OBill.Insert_G_S_Stat_User(ht);
        }

        /// <summary>
        /// 更新G_S_Stat_User
        /// </summary>
        /// <param name="subSysId"></param>
        /// <param name="sStatID"></param>
        /// <param name="sItemID"></param>
        /// <param name="sTitle"></param>
        /// <param name="sSelect"></param>
        /// <param name="swhere"></param>
        /// <param name="sGroup"></param>
        /// <param name="stat_Item"></param>
        /// <param name="hospitalID"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public Boolean Update_G_S_Stat_User(string subSysId, String sStatID, String sItemID, String sTitle, String sSelect, String swhere, String sGroup, String stat_Item, String hospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return false;
            Hashtable ht = new Hashtable();
            ht.Add("sTitle", sTitle);

            ht.Add("sWhere", swhere);
            ht.Add("sgroup", sGroup);
            ht.Add("Sorder", stat_Item);
            // Each condition is built as text, with single quotes doubled by SqlValue. A null
            // argument concatenates as empty; for example, a null sItemID gives sItemID=''.
            string[] cond = {  "subSysId='" +SqlValue(subSysId)+ "'" ,
                "sStatID='" +SqlValue(sStatID)+ "'" ,
                "sItemID='" +SqlValue(sItemID)+ "'",  
                 "hospitalID='" +SqlValue(hospitalID)+ "'" ,                            
                };
            return BLL.Stat.Stat_OBill.Update_G_S_Stat_User(ht, cond);
        }

        /// <summary>
        /// 查询G_S_Stat_User
        /// </summary>
        /// <param name="subSysId"></param>
        /// <param name="sStatID"></param>
        /// <param name="sItemID"></param>
        /// <param name="hospitalID"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public DataTable Get_G_S_Stat_User(string subSysId, String sStatID, string sItemID, string hospitalID)
        {
            // Returns null rather than an empty table when the hospital check fails, so callers
            // must test for null.
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return null;
            return BLL.Stat.Stat_OBill.Get_G_S_Stat_User(hospitalID, subSysId, sStatID, sItemID);

        }

        /// <summary>
        /// 转义条件值中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlValue(string value)
        {
            // Doubles every single quote so the value stays inside its quoted literal; for
            // example, a'b becomes a''b. Null is returned unchanged.
            return value == null ? null : value.Replace("'", "''");
        }

    }
}
