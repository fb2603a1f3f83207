/*
 * Serves a statistics page that keeps saved report definitions through AjaxPro methods backed by
 * Stat_OBill. Each request registers the page for Ajax, checks the session, caches the session
 * hospital in a field and adds the page title. Only the first request runs BindData, which sets
 * the date range and hidden key values and data-binds the drop-downs, each with a leading
 * placeholder. The insert, update, fetch and delete methods each refuse to act unless the supplied
 * hospital matches the session hospital.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using BLL.Stat;


namespace Web.Stat
{
    public partial class Stat_Instrm_Retirement : System.Web.UI.Page
    {
        /// <summary>
        /// Holds the session hospital for the current request; Page_Load sets it before BindData
        /// reads it.
        /// </summary>
        string strHospitalID = "";


        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Stat_Instrm_Retirement));
            HisControl.HisLogin.ChkSession("");
            strHospitalID = Session["HospitalID"].ToString();
            // The title is added on every request, including postbacks, unlike the list binding
            // below.
            TitleTool1.Add("设备停用统计", "");
            if (!IsPostBack)
            {
                BindData();
            }
        }
        /// <summary>
        /// 绑定数据
        /// </summary>
        public void BindData()
        {
            // The range starts on the first of the current month at 00:00:00 and ends at the
            // current moment.
            DateTime curdate = DateTime.Now;
            DateTime CurMonthFirstDay = new DateTime(curdate.Year, DateTime.Now.Month, 1);
            TB_StartDate.Text = CurMonthFirstDay.ToString("yyyy-MM-dd HH:mm:ss");
            TB_StopDate.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            Hidden_HospitalID.Value = strHospitalID;
            // Session["deptID"] must exist here, or ToString throws.
            Hidden_CurrentDeptID.Value = Session["deptID"].ToString();

            Hidden_SubSysId.Value = "INSTRM";
            Hidden_SStatID.Value = "设备停用";
            DDL_SItemID.DataSource = Stat_OBill.Get_SItemIDFrom_G_S_Stat_User("INSTRM", "设备停用", strHospitalID);
            DDL_SItemID.DataTextField = "SItemID";
            DDL_SItemID.DataValueField = "SItemID";
            DDL_SItemID.DataBind();
            // The placeholder is inserted after DataBind, because binding replaces the list items
            // and would drop an item added earlier.
            InsertDDL(DDL_SItemID, "请选择");
            // Both manufacturer lists come from the same query with a different second argument,
            // so they can hold different rows.
            ddl_Manuf.DataSource = Stat_Instrm.Get_Instrm_Manufacturer(strHospitalID,1);
            ddl_Manuf.DataTextField = "ManufacturerName";
            ddl_Manuf.DataValueField = "ManufacturerID";
            ddl_Manuf.DataBind();
            InsertDDL(ddl_Manuf, "请选择");
            DDL_Conditions_Manufacturer.DataSource = Stat_Instrm.Get_Instrm_Manufacturer(strHospitalID,2);
            DDL_Conditions_Manufacturer.DataTextField = "ManufacturerName";
            DDL_Conditions_Manufacturer.DataValueField = "ManufacturerID";
            DDL_Conditions_Manufacturer.DataBind();
            InsertDDL(DDL_Conditions_Manufacturer, "请选择");
            ddl_instrmClass.DataSource = Stat_Instrm.Get_InstrmClass();
            ddl_instrmClass.DataTextField = "ClassName";
            ddl_instrmClass.DataValueField = "ClassCode";
            ddl_instrmClass.DataBind();
            InsertDDL(ddl_instrmClass, "请选择");

            ddl_statClass.DataSource = Stat_Instrm.Get_StatClass(strHospitalID);
            ddl_statClass.DataTextField = "StatClass";
            ddl_statClass.DataValueField = "StatClass";
            ddl_statClass.DataBind();
            InsertDDL(ddl_statClass, "请选择");
        }

        /// <summary>
        /// Puts the prompt at index 0 with value "-1", so a submitted -1 means the prompt is still
        /// selected.
        /// </summary>
        protected void InsertDDL(DropDownList ddl, string text)
        {
            ddl.Items.Insert(0, new ListItem(text, "-1"));
        }

        //删除报表
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Delete_G_S_Stat_User(string strSubSysId, string strStatID, string strItemID, String strHospitalID)
        {
            // Unlike the balance page, delete checks the client hospital against the session
            // instead of replacing it.
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return false;
            return Stat_OBill.Delete_G_S_Stat_User(strSubSysId, strStatID, strItemID, strHospitalID);
        }
        //添加报表
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Insert_G_S_Stat_User(string strSubSysID, string strSStatID, string strSItemID, string strSTitle, string strSelect,
            string strWhere, string strGroup, string strStatItem, string strHospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return false;

            strSelect = "";
            // Keys are passed to Stat_OBill.Insert_G_S_Stat_User as written, and SOrder receives
            // strStatItem.
            Hashtable hashtable = new Hashtable();
            hashtable.Add("subSysId", strSubSysID);
            hashtable.Add("sStatID", strSStatID);
            hashtable.Add("sItemID", strSItemID);
            hashtable.Add("sTitle", strSTitle);
            hashtable.Add("swhere", strWhere);
            hashtable.Add("sGroup", strGroup);
            hashtable.Add("SOrder", strStatItem);
            hashtable.Add("hospitalID", strHospitalID);
            return Stat_OBill.Insert_G_S_Stat_User(hashtable);
        }
        //修改报表
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Update_G_S_Stat_User(string strSubSysID, string strSStatID, string strSItemID, string strSTitle, string strSelect,
            string strWhere, string strStatItem, string strGroup, string strHospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return false;
            Hashtable hash = new Hashtable();
            hash.Add("sTitle", strSTitle);
            hash.Add("sSelect", strSelect);
            hash.Add("sWhere", strWhere);
            hash.Add("sgroup", strGroup);
            hash.Add("Sorder", strStatItem);
            // Key values are quoted with single quotes doubled and null read as empty, the same
            // way as on the other pages.
            string[] strwhere = new string[] { "subSysId='" + (strSubSysID ?? "").Replace("'", "''") + "'", "sStatID='" + (strSStatID ?? "").Replace("'", "''") + "'", "sItemID='" + (strSItemID ?? "").Replace("'", "''") + "'", "hospitalID='" + (strHospitalID ?? "").Replace("'", "''") + "'" };

            return Stat_OBill.Update_G_S_Stat_User(hash, strwhere);
        }
        //获取报表
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public DataTable Get_G_S_Stat_User(string strSubSysId, string strStatID, string strItemID, String strHospitalID)
        {
            // Returns null rather than an empty table when the hospital does not match.
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return null;
            return Stat_OBill.Get_G_S_Stat_User(strHospitalID, strSubSysId, strStatID, strItemID);
        }




    }

}
