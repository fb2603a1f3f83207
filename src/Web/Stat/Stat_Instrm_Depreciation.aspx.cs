/*
 * Serves a statistics page whose first load fills the date boxes, the hidden context fields and
 * five filter drop-downs. Its Ajax methods let client script read, add, change and delete saved
 * statistic definitions. Page_Load copies the session hospital ID into strHospitalID before
 * BindData uses it. The hidden fields carry the hospital, department, subsystem and statistic IDs
 * to the client, which sends them back to the Ajax methods. Each Ajax method first checks the
 * hospital ID it receives against the session with IsSessionHospital, and returns false or null
 * when they do not match.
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

namespace Web.Stat
{
    public partial class Stat_Instrm_Depreciation : System.Web.UI.Page
    {
        /// <summary>
        /// Page_Load sets this on every request. The Ajax methods use their own strHospitalID
        /// parameter, which hides this field.
        /// </summary>
        string strHospitalID = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Stat_Instrm_Depreciation));
            HisControl.HisLogin.ChkSession("");
            // If the session holds no HospitalID, ToString throws here before any binding runs.
            strHospitalID = Session["HospitalID"].ToString();
            TitleTool1.Add("设备折旧统计", "");
            // Binding runs only on the first request, so a postback does not reset the dates or
            // filter choices.
            if (!this.IsPostBack)
            {
                BindData();
            }
        }

        public void BindData()
        {
            // The range runs from midnight on day 1 of the current month up to now; at 14:05:09 on
            // the 17th, the boxes show day 1 00:00:00 and day 17 14:05:09.
            TB_StartDate.Text = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).ToString("yyyy-MM-dd HH:mm:ss");
            TB_StopDate.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            Hidden_HospitalID.Value = strHospitalID;
            Hidden_CurrentDeptID.Value = Session["deptID"].ToString();
            Hidden_SubSysId.Value = "INSTRM";
            Hidden_SStatID.Value = "设备折旧";

            // Uses the same subsystem and statistic literals that were just written into the
            // hidden fields.
            DDL_SItemID.DataSource = BLL.Stat.Stat_OBill.Get_SItemIDFrom_G_S_Stat_User("INSTRM", "设备折旧", strHospitalID);
            DDL_SItemID.DataTextField = "SItemID";
            DDL_SItemID.DataValueField = "SItemID";
            DDL_SItemID.DataBind();
            // Each placeholder is inserted after DataBind, because DataBind rebuilds the items and
            // would drop an earlier insert unless AppendDataBoundItems is set.
            InsertDDL(DDL_SItemID, "请选择");

            ddl_Manuf.DataSource = BLL.Stat.Stat_Instrm.Get_Instrm_Manufacturer(strHospitalID,1);
            ddl_Manuf.DataTextField = "ManufacturerName";
            ddl_Manuf.DataValueField = "ManufacturerID";
            ddl_Manuf.DataBind();
            InsertDDL(ddl_Manuf, "请选择");


            DDL_Conditions_Manufacturer.DataSource = BLL.Stat.Stat_Instrm.Get_Instrm_Manufacturer(strHospitalID,2);
            DDL_Conditions_Manufacturer.DataTextField = "ManufacturerName";
            DDL_Conditions_Manufacturer.DataValueField = "ManufacturerID";
            DDL_Conditions_Manufacturer.DataBind();
            InsertDDL(DDL_Conditions_Manufacturer, "请选择");

            ddl_instrmClass.DataSource = BLL.Stat.Stat_Instrm.Get_InstrmClass();
            ddl_instrmClass.DataTextField = "ClassName";
            ddl_instrmClass.DataValueField = "ClassCode";
            ddl_instrmClass.DataBind();
            InsertDDL(ddl_instrmClass, "请选择");

            ddl_statClass.DataSource = BLL.Stat.Stat_Instrm.Get_StatClass(strHospitalID);
            ddl_statClass.DataTextField = "StatClass";
            ddl_statClass.DataValueField = "StatClass";
            ddl_statClass.DataBind();
            InsertDDL(ddl_statClass, "请选择");

        }
        protected void InsertDDL(DropDownList ddl, string text)
        {
            // Index 0 puts the placeholder first, and its value "-1" separates "nothing chosen"
            // from a real ID.
            ddl.Items.Insert(0, new ListItem(text, "-1"));
        }


        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Delete_G_S_Stat_User(string strSubSysId, string strStatID, string strItemID, string strHospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID))
                return false;
            return BLL.Stat.Stat_OBill.Delete_G_S_Stat_User(strSubSysId, strStatID, strItemID, strHospitalID);
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Insert_G_S_Stat_User(string strSubSysID, string strSStatID, string strSItemID, string strSTitle, string strSelect,
                                         string strWhere, string strGroup, string strStatItem, string strHospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID))
                return false;
            strSelect = "";
            Hashtable ht = new Hashtable();
            ht.Add("subSysId", strSubSysID);
            ht.Add("sStatID", strSStatID);
            ht.Add("sItemID", strSItemID);
            ht.Add("sTitle", strSTitle);
            ht.Add("swhere", strWhere);
            ht.Add("sGroup", strGroup);
            ht.Add("SOrder", strStatItem);
            ht.Add("hospitalID", strHospitalID);

            return BLL.Stat.Stat_OBill.Insert_G_S_Stat_User(ht);
        }

        /// <summary>
        /// This method takes strStatItem before strGroup, the reverse of Insert, so client calls
        /// must follow each method's own order.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Update_G_S_Stat_User(string strSubSysID, string strSStatID, string strSItemID, string strSTitle, string strSelect, 
                                         string strWhere, string strStatItem, string strGroup, string strHospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID))
                return false;
            // Only the editable columns go into the table; the four identifying values go into key
            // instead.
            Hashtable ht = new Hashtable();
            ht.Add("sTitle", strSTitle);
            ht.Add("sSelect", strSelect);
            ht.Add("sWhere", strWhere);
            ht.Add("sgroup", strGroup);
            ht.Add("Sorder", strStatItem);

            // Each condition is a quoted SQL literal built by concatenation, so each value passes
            // through EscapeSql; an item ID of O'Neil becomes sItemID='O''Neil'.
            string[] key = {  "subSysId='" + EscapeSql(strSubSysID) + "'",
                            "sStatID='" + EscapeSql(strSStatID) + "'",
                            "sItemID='" + EscapeSql(strSItemID) + "'",
                            "hospitalID='" + EscapeSql(strHospitalID) + "'" };
            return BLL.Stat.Stat_OBill.Update_G_S_Stat_User(ht, key);
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public DataTable Get_G_S_Stat_User(string strSubSysId, string strStatID, string strItemID, string strHospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID))
                return null;
            // The business call takes the hospital ID first, unlike this method's parameter order.
            return BLL.Stat.Stat_OBill.Get_G_S_Stat_User(strHospitalID, strSubSysId, strStatID, strItemID);
        }

        private static string EscapeSql(string value)
        {
            // Doubling each single quote keeps it inside the SQL string literal, and null becomes
            // an empty string.
            return value == null ? "" : value.Replace("'", "''");
        }

    }
}
