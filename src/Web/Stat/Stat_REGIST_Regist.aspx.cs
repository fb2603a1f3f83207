/*
 * Builds the query-condition page for outpatient registration statistics, with AjaxPro methods to
 * save, change, load and delete named stat items. Page_Load validates the session and reads
 * ConfigFlag and SItemID from the query string. On the first request it fills the date range, the
 * hospital and stat-key fields, and the registration ID, time slice, fee type and registration
 * type lists. The hidden REGIST subsystem ID and the stat ID, together with the hospital ID, key
 * the saved items that BindSItemID lists and that the Ajax methods handle. Each Ajax method first
 * checks the hospital ID against the session.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Microsoft.Reporting.WebForms;
using HisControl;
using AjaxPro;
using System.Web.Services;
namespace Web.Stat
{
    public partial class Stat_REGIST_Regist : System.Web.UI.Page
    {
        /// <summary>
        /// Page_Load replaces this with the raw ConfigFlag query value, so it is null when the
        /// parameter is absent, while HidConfigFlag stays "1".
        /// </summary>
        public string ConfigFlag = "1";
        public string SItemID = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Stat_REGIST_Regist));

            HisLogin.ChkSession("");
            HidConfigFlag.Value = "1";
            ConfigFlag = Request.QueryString["ConfigFlag"];

            if (ConfigFlag != null)
            {
                HidConfigFlag.Value = ConfigFlag.ToString();
            }

            if (Request.QueryString["SItemID"] != null)
            {
                SItemID = Request.QueryString["SItemID"].ToString();
            }

            string strHospitalID = "";
            // The session must hold HospitalID; if it is missing, ToString throws here.
            strHospitalID = Session["HospitalID"].ToString();

            // Lists are bound only on the first request, because the binders append items and
            // would repeat them on postback.
            if (!IsPostBack)
            {
                // The hospital ID goes both into this visible text box and into Hidden_HospitalID
                // below.
                TB_HospitalID.Text = strHospitalID;

                TitleTool1.Add("门诊挂号统计", "");

                // The default range runs from the first of the current month at 00:00:00 to today
                // at 23:59:59.
                DateTime startDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                TB_StartDate.Text = startDate.ToString("yyyy-MM-dd HH:mm:ss");
                TB_StopDate.Text = DateTime.Now.ToString("yyyy-MM-dd 23:59:59");

                Hidden_HospitalID.Value = strHospitalID;
                Hidden_SubSysId.Value = "REGIST";
                Hidden_SStatID.Value = "门诊挂号";

                BindSItemID(Hidden_SubSysId.Value, Hidden_SStatID.Value, strHospitalID);

                BindRegistID(strHospitalID);
                BindTimeSlice(strHospitalID);
                BindG_S_FeeType(strHospitalID);
                BindRegistType(strHospitalID);
            }
        }

        /// <summary>
        /// The registtype column is both the text and the value; a null or empty table leaves the
        /// list unchanged.
        /// </summary>
        private void BindRegistType(string strHospitalID)
        {
            DataTable dt_REGIST_TYPE = BLL.Stat.Stat_ORegist.Get_RegistType(strHospitalID);
            if (dt_REGIST_TYPE != null && dt_REGIST_TYPE.Rows.Count > 0)
            {
                for (int i = 0; i < dt_REGIST_TYPE.Rows.Count; i++)
                {
                    DDL_RegistType.Items.Insert(DDL_RegistType.Items.Count, new ListItem(dt_REGIST_TYPE.Rows[i]["registtype"].ToString(), dt_REGIST_TYPE.Rows[i]["registtype"].ToString()));
                }
            }
        }

        /// <summary>
        /// Reads the first table of the returned DataSet and uses the FeeType column as both text
        /// and value.
        /// </summary>
        private void BindG_S_FeeType(string strHospitalID)
        {
            DataSet ds_G_B_Fee_Type = BLL.Admin.Person.Get_G_B_Fee_Type(strHospitalID);
            if (ds_G_B_Fee_Type.Tables[0] != null && ds_G_B_Fee_Type.Tables[0].Rows.Count > 0)
            {
                for (int i = 0; i < ds_G_B_Fee_Type.Tables[0].Rows.Count; i++)
                {
                    DDL_Conditions_FeeType.Items.Insert(DDL_Conditions_FeeType.Items.Count, new ListItem(ds_G_B_Fee_Type.Tables[0].Rows[i]["FeeType"].ToString(), ds_G_B_Fee_Type.Tables[0].Rows[i]["FeeType"].ToString()));
                }
            }
        }

        /// <summary>
        /// The timename column is both the text and the value of each time slice item.
        /// </summary>
        private void BindTimeSlice(string strHospitalID)
        {
            DataTable dt_REGIST_TIMESLICE = BLL.Stat.Stat_ORegist.Get_TimeSlice(strHospitalID);
            if (dt_REGIST_TIMESLICE != null && dt_REGIST_TIMESLICE.Rows.Count > 0)
            {
                for (int i = 0; i < dt_REGIST_TIMESLICE.Rows.Count; i++)
                {
                    DDL_Conditions_TimeSlice.Items.Insert(DDL_Conditions_TimeSlice.Items.Count, new ListItem(dt_REGIST_TIMESLICE.Rows[i]["timename"].ToString(), dt_REGIST_TIMESLICE.Rows[i]["timename"].ToString()));
                }
            }
        }
        /// <summary>
        /// Lists saved stat items for the REGIST key; each item ID is both text and value.
        /// </summary>
        private void BindSItemID(string strSubSysId, string strSStatID, string strHospitalID)
        {
            DataTable dt_SItemID = BLL.Stat.Stat_OBill.Get_SItemIDFrom_G_S_Stat_User(strSubSysId, strSStatID, strHospitalID);
            if (dt_SItemID != null && dt_SItemID.Rows.Count > 0)
            {
                for (int i = 0; i < dt_SItemID.Rows.Count; i++)
                {
                    DDL_SItemID.Items.Insert(DDL_SItemID.Items.Count, new ListItem(dt_SItemID.Rows[i]["SItemID"].ToString(), dt_SItemID.Rows[i]["SItemID"].ToString()));
                }
            }
        }

        /// <summary>
        /// Registration IDs are listed with registid as both text and value, in row order.
        /// </summary>
        private void BindRegistID(string strHospitalID)
        {
            DataTable dt_RegistID = BLL.Stat.Stat_ORegist.Get_RegistID(strHospitalID);
            if (dt_RegistID != null && dt_RegistID.Rows.Count > 0)
            {
                for (int i = 0; i < dt_RegistID.Rows.Count; i++)
                {
                    DDL_Conditions_RegistID.Items.Insert(DDL_Conditions_RegistID.Items.Count, new ListItem(dt_RegistID.Rows[i]["registid"].ToString(), dt_RegistID.Rows[i]["registid"].ToString()));
                }
            }
        }
        /// <summary>
        /// Copies each row's wangCode and phoneticCode onto the list item at the same index as HTML
        /// attributes. The list must therefore have at least as many items as the table has rows,
        /// in the same order. Afterwards item 0 is given empty values for both attributes.
        /// </summary>
        protected void DDLAddAttr(DropDownList ddlist, DataTable dt)
        {
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                ddlist.Items[i].Attributes.Add("wangCode", dt.Rows[i]["wangCode"].ToString());
                ddlist.Items[i].Attributes.Add("phoneticCode", dt.Rows[i]["phoneticCode"].ToString());
            }
            ddlist.Items[0].Attributes.Add("wangCode", "");
            ddlist.Items[0].Attributes.Add("phoneticCode", "");
        }
        /// <summary>
        /// Returns false without deleting when the hospital ID does not match the session.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Delete_G_S_Stat_User(string strSubSysId, string strStatID, string strItemID, string strHospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return false;
            return BLL.Stat.Stat_OBill.Delete_G_S_Stat_User(strSubSysId, strStatID, strItemID, strHospitalID);
        }

        /// <summary>
        /// strStatItem is stored under SOrder. Here strGroup precedes strStatItem in the argument
        /// order, which is the reverse of Update_G_S_Stat_User.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Insert_G_S_Stat_User(string strSubSysID, string strSStatID, string strSItemID, string strSTitle, string strSelect, string strWhere, string strGroup, string strStatItem, string strHospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return false;
            Hashtable _hashtable = new Hashtable();
            _hashtable.Add("subSysId", strSubSysID);
            _hashtable.Add("sStatID", strSStatID);
            _hashtable.Add("sItemID", strSItemID);
            _hashtable.Add("sTitle", strSTitle);
            _hashtable.Add("swhere", strWhere);
            _hashtable.Add("sGroup", strGroup);
            _hashtable.Add("SOrder", strStatItem);
            _hashtable.Add("hospitalID", strHospitalID);
            return BLL.Stat.Stat_OBill.Insert_G_S_Stat_User(_hashtable);
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Update_G_S_Stat_User(string strSubSysID, string strSStatID, string strSItemID, string strSTitle, string strSelect, string strWhere, string strStatItem, string strGroup, string strHospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return false;
            Hashtable _hashtable = new Hashtable();
            _hashtable.Add("sTitle", strSTitle);
            _hashtable.Add("sWhere", strWhere);
            _hashtable.Add("sgroup", strGroup);
            _hashtable.Add("Sorder", strStatItem);
            // Single quotes are doubled before each value is wrapped in quotes, so a'b becomes
            // 'a''b', and a null value yields ''.
            string[] str = new string[] { "subSysId='" + EscapeSql(strSubSysID) + "'", "sStatID='" + EscapeSql(strSStatID) + "'", "sItemID='" + EscapeSql(strSItemID) + "'", "hospitalID='" + EscapeSql(strHospitalID) + "'" };
            return BLL.Stat.Stat_OBill.Update_G_S_Stat_User(_hashtable, str);
        }

        private static string EscapeSql(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns null on a hospital mismatch. The BLL call takes the hospital ID as its first
        /// argument.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public DataTable Get_G_S_Stat_User(string strSubSysId, string strStatID, string strItemID, string strHospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return null;
            return BLL.Stat.Stat_OBill.Get_G_S_Stat_User(strHospitalID, strSubSysId, strStatID, strItemID);
        }
    }
}
