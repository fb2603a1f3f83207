/*
 * Sets up the medical record quality statistics page and offers AjaxPro methods for the
 * second-level class lookup and for saving, changing, reading and deleting user-defined statistic
 * items under subsystem EMRQC. Page_Load reads ConfigFlag and SItemID from the query string on
 * every request, but binds the hospital and the saved-item list on first load only. The item
 * methods check hospitalID with HisLogin.IsSessionHospital before calling Stat_OBill, and return
 * false or null when that check fails.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using BLL.Stat;

namespace Web.Stat
{
    public partial class Stat_EMRQC_MrQuality : System.Web.UI.Page
    {
        public string ConfigFlag = "1";
        public string SItemID = "";
        public string strHospitalID = "";

        #region Page_Load
        /// <summary>
        /// 页面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            HisControl.HisLogin.ChkSession();
            // HidConfigFlag defaults to 1 and takes the query-string ConfigFlag only when it is
            // present. The ConfigFlag field itself becomes null when the parameter is absent,
            // since it is overwritten before the check.
            HidConfigFlag.Value = "1";
            ConfigFlag = Request.QueryString["ConfigFlag"];
            if (ConfigFlag != null)
                HidConfigFlag.Value = ConfigFlag.ToString();

            // SItemID stays empty unless the query string carries it; it is read before the
            // postback check, so it is also set on postbacks.
            if (Request.QueryString["SItemID"] != null)
            {
                SItemID = Request.QueryString["SItemID"].ToString();
            }
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Stat_EMRQC_MrQuality));

            TitleTool1.Add("病历质量统计");
            if (!IsPostBack)
            {
                //医疗机构
                strHospitalID = Session["HospitalID"].ToString();
                Txt_HospitalID.Text = strHospitalID;

                Hidden_HospitalID.Value = Session["HospitalID"].ToString();
                Hidden_SubSysId.Value = "EMRQC";
                Hidden_SStatID.Value = "病历质量";

                // Only items saved for this hospital under EMRQC with the same stat ID as the
                // hidden field are listed. The -1 placeholder goes in after DataBind so that
                // binding does not remove it.
                DDL_SItemID.DataSource = Stat_OBill.Get_SItemIDFrom_G_S_Stat_User("EMRQC", "病历质量", strHospitalID);
                DDL_SItemID.DataTextField = "SItemID";
                DDL_SItemID.DataValueField = "SItemID";
                DDL_SItemID.DataBind();
                InsertDDL(DDL_SItemID, "请选择");
            }
        }
        #endregion

        #region GetMrThemeClass(string MrClass, string HospitalID)
        /// <summary>
        /// 根据病历类型类型获得二级分类
        /// </summary>
        /// <param name="MrClass">病历类型类别</param>
        /// <param name="HospitalID">医疗机构编码</param>
        /// <returns>二级分类</returns>
        [AjaxPro.AjaxMethod]
        public DataTable GetMrThemeClass(string MrClass, string HospitalID)
        {
            // Passes both arguments straight to Stat_EmrQC.GetMrThemeClassByMrClass and returns
            // its table.
            return Stat_EmrQC.GetMrThemeClassByMrClass(MrClass, HospitalID);
        }
        #endregion

        #region 插入下拉框
        protected void InsertDDL(DropDownList ddl, string text)
        {
            ddl.Items.Insert(0, new ListItem(text, "-1"));
        }
        #endregion

        #region 统计项配置

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Insert_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string sTitle, string sSelect, string swhere, string sGroup, string stat_Item, string hospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return false;
            // Only the key columns, title, where, group and order are stored, with no select, join
            // or from text added, and stat_Item goes under SOrder.
            System.Collections.Hashtable ht = new System.Collections.Hashtable();
            ht.Add("subSysId", subSysId);
            ht.Add("sStatID", sStatID);
            ht.Add("sItemID", sItemID);
            ht.Add("sTitle", sTitle);
            ht.Add("swhere", swhere);
            ht.Add("sGroup", sGroup);
            ht.Add("SOrder", stat_Item);
            ht.Add("hospitalID", hospitalID);

            return Stat_OBill.Insert_G_S_Stat_User(ht);
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Update_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string sTitle, string sSelect, string swhere, string sGroup, string stat_Item, string hospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return false;
            // Sets title, where, group and order, using the keys sWhere, sgroup and Sorder, which
            // are cased differently from Insert. Rows are matched on the four quoted key columns.
            System.Collections.Hashtable ht = new System.Collections.Hashtable();
            ht.Add("sTitle", sTitle);
            ht.Add("sWhere", swhere);
            ht.Add("sgroup", sGroup);
            ht.Add("Sorder", stat_Item);
            string[] sWher = new string[] { "subSysId='" + SqlText(subSysId) + "'", "sStatID='" + SqlText(sStatID) + "'", "sItemID='" + SqlText(sItemID) + "'", "hospitalID='" + SqlText(hospitalID) + "'" };

            return Stat_OBill.Update_G_S_Stat_User(ht, sWher);
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public DataTable Get_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string hospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return null;
            return Stat_OBill.Get_G_S_Stat_User(hospitalID, subSysId, sStatID, sItemID);
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Delete_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string hospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return false;
            return Stat_OBill.Delete_G_S_Stat_User(subSysId, sStatID, sItemID, hospitalID);
        }
        #endregion

        /// <summary>
        /// Null becomes an empty string and each single quote is doubled, so a'b becomes a''b.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }
    }
}
