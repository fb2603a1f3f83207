/*
 * Backs a defect-statistics setup page for the EMRQC subsystem. On first load it fills hidden
 * fields with the session hospital and the fixed subsystem and statistic keys, and it loads the
 * statistic item drop-down. The other public methods are AjaxPro endpoints called from page
 * script. The endpoints that touch the saved-statistics table first pass the caller's hospital ID
 * to HisLogin.IsSessionHospital, and they return false or null without calling Stat_OBill when
 * that check fails. Insert and update pass column values to Stat_OBill in a Hashtable, and update
 * also passes four quoted WHERE conditions on the key columns.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using BLL.Stat;
using AjaxPro;

namespace Web.Stat
{
    public partial class Stat_EMRQC_MrDefects : System.Web.UI.Page
    {
        /// <summary>
        /// Overwritten on every load with the ConfigFlag query value, which is null when the
        /// parameter is absent; the hidden field still shows "1" in that case because it is set
        /// before the query value is read.
        /// </summary>
        public string ConfigFlag = "1";

        /// <summary>
        /// Holds the SItemID query value when one is given; otherwise it stays empty.
        /// </summary>
        public string SItemID = "";
        /// <summary>
        /// Set only on the first load, from the session, so it is empty on postbacks.
        /// </summary>
        public string strHospitalID = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every request, before the first-load code reads Session["HospitalID"].
            HisControl.HisLogin.ChkSession("");
            this.HidConfigFlag.Value = "1";
            ConfigFlag = Request.QueryString["ConfigFlag"];
            if (ConfigFlag != null)
            {
                HidConfigFlag.Value = ConfigFlag.ToString();
            }
            if (Request.QueryString["SItemID"] != null)
            {
                SItemID = Request.QueryString["SItemID"].ToString();
            }
            // Registered on every request, postbacks included, so the page's [AjaxMethod] members
            // stay callable from script after a postback too.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Web.Stat.Stat_EMRQC_MrDefects));
            TitleTool1.Add("病历缺陷统计", "");
            // Control values persist in view state across postbacks, so binding only on the first
            // load keeps the user's drop-down choice.
            if (!IsPostBack)
            {
                strHospitalID = Session["HospitalID"].ToString();
                Txt_HospitalID.Text = strHospitalID;
                Hidden_HospitalID.Value = Session["HospitalID"].ToString();
                Hidden_SubSysId.Value = "EMRQC";
                Hidden_SStatID.Value = "病历缺陷";

                // Lists the saved statistic items for this subsystem, statistic and hospital; the
                // item ID serves as both the text and the value.
                DDL_SItemID.DataSource = Stat_OBill.Get_SItemIDFrom_G_S_Stat_User("EMRQC", "病历缺陷", strHospitalID);
                DDL_SItemID.DataTextField = "SItemID";
                DDL_SItemID.DataValueField = "SItemID";
                DDL_SItemID.DataBind();
                // The placeholder goes in after DataBind, because binding replaces the item list
                // and would drop an item inserted earlier.
                InsertDDL(DDL_SItemID, "请选择");
            }
        }
        /// <summary>
        /// Forwards straight to the business layer with no session-hospital check, and its
        /// attribute requests no session state.
        /// </summary>
        [AjaxMethod]
        public DataTable GetMrThemeClass(string MrClass, string HospitalID)
        {
            return BLL.Stat.Stat_EmrQC.GetMrThemeClassByMrClass(MrClass, HospitalID);
        }

        /// <summary>
        /// Inserts at index 0 with value "-1", so the placeholder can be told apart from a real
        /// item by its value.
        /// </summary>
        protected void InsertDDL(DropDownList ddl, string text)
        {
            ddl.Items.Insert(0, new ListItem(text, "-1"));
        }

        /// <summary>
        /// 增加\修改过滤统计项目--插入统计条件表
        /// </summary>
        /// <param name="subSysId">001-管理初始化设置统计项目,</param>
        /// <param name="sStatID">统计名称</param>
        /// <param name="sItemID">统计目录</param>
        /// <param name="sTitle">统计项目名称</param>
        /// <param name="sSelect">统计字段</param>
        /// <param name="swhere">后台统计条件</param>
        /// <param name="sGroup">统计项目分组</param>
        /// <param name="stat_Item">统计类别 1-时间段严重程度住院人数 2-时间段严重程度住院人日 
        ///                       3-时间段严重程度手术人数 4-重点病种住院病人死亡率 5-治愈好转率</param>
        /// <param name="hospitalID"></param>
        /// <returns></returns>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public bool Insert_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string sTitle, string sSelect, string swhere, string sGroup, string stat_Item, string hospitalID)
        {
            // Returns false before any write when the hospital ID fails the session-hospital
            // check.
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return false;
            Hashtable hstb = new Hashtable();
            hstb.Add("subSysId", subSysId);
            hstb.Add("sStatID", sStatID);
            hstb.Add("sItemID", sItemID);
            hstb.Add("sTitle", sTitle);
            hstb.Add("swhere", swhere);
            hstb.Add("sGroup", sGroup);
            // The statistic category number is stored under the SOrder key.
            hstb.Add("SOrder", stat_Item);
            hstb.Add("hospitalID", hospitalID);
            return Stat_OBill.Insert_G_S_Stat_User(hstb);
        }

        /// <summary>
        /// 增加\修改过滤统计项目--修改统计条件表
        /// </summary>
        /// <param name="subSysId">001-管理初始化设置统计项目</param>
        /// <param name="sStatID">统计名称</param>
        /// <param name="sItemID">统计目录</param>
        /// <param name="sTitle">统计项目名称</param>
        /// <param name="sSelect">统计字段</param>
        /// <param name="swhere">后台统计条件</param>
        /// <param name="sGroup">统计项目分组</param>
        /// <param name="stat_Item">统计类别  1-时间段严重程度住院人数 2-时间段严重程度住院人日 
        ///                        3-时间段严重程度手术人数 4-重点病种住院病人死亡率 5-治愈好转率</param>
        /// <param name="hospitalID"></param>
        /// <returns></returns>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public bool Update_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string sTitle, string sSelect, string swhere, string sGroup, string stat_Item, string hospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return false;
            Hashtable hstb = new Hashtable();
            // Only the title, condition, grouping and category are updated; the four key columns
            // go into the WHERE list instead.
            hstb.Add("sTitle", sTitle);
            hstb.Add("sWhere", swhere);
            hstb.Add("sgroup", sGroup);
            hstb.Add("Sorder", stat_Item);
            // Each entry is a complete column='value' condition handed to Stat_OBill as a string,
            // so every value is passed through EscapeSql first.
            string[] strWhereField = new string[4];
            strWhereField[0] = "subSysId='" + EscapeSql(subSysId) + "'";
            strWhereField[1] = "sStatID='" + EscapeSql(sStatID) + "'";
            strWhereField[2] = "sItemID='" + EscapeSql(sItemID) + "'";
            strWhereField[3] = "hospitalID='" + EscapeSql(hospitalID) + "'";
            return Stat_OBill.Update_G_S_Stat_User(hstb, strWhereField);
        }

        /// <summary>
        /// Doubles every single quote so the value stays inside the surrounding single-quoted
        /// literal: a'b becomes a''b. Null is returned as null, and string concatenation turns it
        /// into an empty value, giving for example subSysId=''.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 获取统计条件表信息
        /// </summary>
        /// <param name="subSysId"></param>
        /// <param name="sStatID"></param>
        /// <param name="sItemID"></param>
        /// <returns></returns>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public DataTable Get_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string hospitalID)
        {
            // Returns null, not an empty table, when the hospital check fails.
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return null;
            return Stat_OBill.Get_G_S_Stat_User(hospitalID, subSysId, sStatID, sItemID);
        }

        /// <summary>
        /// 删除统计条件表中的单行数据
        /// </summary>
        /// <param name="subSysId"></param>
        /// <param name="sStatID"></param>
        /// <param name="sItemID"></param>
        /// <param name="hospitalID"></param>
        /// <returns></returns>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public bool Delete_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string hospitalID)
        {
            // Deletes by the same four key values that the update uses in its WHERE list.
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return false;
            return Stat_OBill.Delete_G_S_Stat_User(subSysId, sStatID, sItemID, hospitalID);
        }
    }
}
