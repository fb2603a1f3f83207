/*
 * Builds the query-condition page for drug outbound statistics and exposes AjaxPro methods that
 * save, change, load and delete named stat items for it. Page_Load checks the session and reads
 * ConfigFlag and SItemID from the query string. On the first request only, it also fills the date
 * range, the hidden key fields and the condition drop-downs from BLL lookups. The hidden hospital
 * ID, subsystem ID and stat ID it writes are the key under which BindSItemID lists saved items,
 * and the Ajax methods take the same key as arguments. Each Ajax method first checks the given
 * hospital ID against the session and returns false or null on a mismatch.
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
using HisControl;
using Microsoft.Reporting.WebForms;
using AjaxPro;
using System.Web.Services;

namespace Web.Stat
{
    public partial class Stat_Drug_Export : System.Web.UI.Page
    {
        /// <summary>
        /// Page_Load overwrites this with the raw ConfigFlag query value, so it is null when that
        /// parameter is absent, while HidConfigFlag keeps its default "1".
        /// </summary>
        public string ConfigFlag = "1";
        public string SItemID = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            // Registers this class with AjaxPro so the AjaxMethod members below can be called from
            // the client; it runs on every request, postbacks included.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Stat_Drug_Export));
            string strHospitalID = "";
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
            // The session must hold HospitalID; if it is missing, ToString throws before anything
            // is bound.
            strHospitalID = Session["HospitalID"].ToString();
            // Binding happens only on the first request, because every Bind method appends items
            // and a postback would otherwise add a second copy of each list.
            if (!IsPostBack)
            {
                TitleTool1.Add("药品出库统计", "");

                // The default range runs from the first day of the current month at 00:00:00 to
                // today at 23:59:59; on day 15, for example, days 1 to 15 are covered in full.
                DateTime startDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                TB_StartDate.Text = startDate.ToString("yyyy-MM-dd HH:mm:ss");
                TB_StopDate.Text = DateTime.Now.ToString("yyyy-MM-dd 23:59:59");

                // Must be set before BindStockDept runs, because that method reads the hospital ID
                // from this hidden field rather than from its parameter.
                Hidden_HospitalID.Value = strHospitalID;
                Hidden_SubSysId.Value = "DRUG";
                Hidden_SStatID.Value = "药品出库";

                BindStockDept(strHospitalID);
                BindSItemID(Hidden_SubSysId.Value, Hidden_SStatID.Value, strHospitalID);
                BindExportClass(strHospitalID);
                BindDrugClass(); //药剂类型---不是个性化统计！可以无需验证医院ID
                BindPharmacology(strHospitalID); //药理分类
                BindToxin(strHospitalID); //毒理分类
                BindDrugForm(strHospitalID); //剂型分类
                BindStoreHouse(strHospitalID);
                BindEssentialFlag();
            }
        }

        public void BindEssentialFlag()
        {
            DataTable dt = BLL.Drug.Drug_System.Get_EssentialFlag();
            DDL_Essentialflag.DataSource = dt;
            DDL_Essentialflag.DataTextField = "text";
            DDL_Essentialflag.DataValueField = "value";
            DDL_Essentialflag.DataBind();
            // The empty-valued placeholder is inserted after DataBind so that it sits at index 0,
            // ahead of the bound text/value rows.
            DDL_Essentialflag.Items.Insert(0, new ListItem("请选择", ""));
        }

        /// <summary>
        /// Fills the stock department list in one of three ways. Without a Flag query value, every
        /// department is listed and no placeholder is added. With a Flag value, the user's rights
        /// for those right IDs are fetched. A user who holds department statistics rights gets the
        /// full list plus a leading empty placeholder, and any other user gets only the session's
        /// own department.
        /// </summary>
        private void BindStockDept(string strHospitalID)
        {
            string strRightIDs = "";
            if (Request.QueryString["Flag"] != null)
            {
                strRightIDs = Request.QueryString["Flag"].ToString();
                BLL.Admin.UserPower _userPower = new BLL.Admin.UserPower();
                string strAccountID = "";
                //如果拥有科室统计权限则可以筛选库房
                if (Session["AccountID"] != null)
                {
                    strAccountID = Session["AccountID"].ToString().Trim();
                }
                // If the session has no AccountID, the rights lookup runs with an empty account
                // ID.
                string strUserRight = _userPower.getSysRights(strAccountID, strRightIDs, strHospitalID);
                // The search wraps the right name in commas, so only a whole comma-delimited entry
                // matches. A right at the very start or end of the string matches only if the
                // returned string also has a leading or trailing comma.
                if (strUserRight.IndexOf(",科室统计,") >= 0)
                {
                    DataTable dt_StockDept = BLL.Stat.Stat_Drug.Get_StockDept(Hidden_HospitalID.Value);
                    if (dt_StockDept != null && dt_StockDept.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt_StockDept.Rows.Count; i++)
                        {
                            DDL_StockDept.Items.Insert(DDL_StockDept.Items.Count, new ListItem(dt_StockDept.Rows[i]["deptname"].ToString(), dt_StockDept.Rows[i]["deptid"].ToString()));
                        }
                        // The placeholder is added only when rows exist, so an empty result leaves
                        // the list with no items at all.
                        DDL_StockDept.Items.Insert(0, new ListItem("请选择", ""));
                    }
                }
                else
                {
                    // Restricted users can pick only their own department; DeptName and DeptID
                    // must be in the session, or ToString throws.
                    DDL_StockDept.Items.Insert(DDL_StockDept.Items.Count, new ListItem(Session["DeptName"].ToString(), Session["DeptID"].ToString()));
                    return;
                }
            }
            else
            {
                DataTable dt_StockDept = BLL.Stat.Stat_Drug.Get_StockDept(Hidden_HospitalID.Value);
                if (dt_StockDept != null && dt_StockDept.Rows.Count > 0)
                {
                    for (int i = 0; i < dt_StockDept.Rows.Count; i++)
                    {
                        DDL_StockDept.Items.Insert(DDL_StockDept.Items.Count, new ListItem(dt_StockDept.Rows[i]["deptname"].ToString(), dt_StockDept.Rows[i]["deptid"].ToString()));
                    }
                }
            }
        }

        /// <summary>
        /// Uses the StoreHouse column as both text and value, appended in row order; a null or
        /// empty table leaves the list unchanged.
        /// </summary>
        private void BindStoreHouse(string strHospitalID)
        {
            DataTable dt_StoreHouse = BLL.Stat.Stat_Drug.Get_StoreHouse(strHospitalID);
            if (dt_StoreHouse != null && dt_StoreHouse.Rows.Count > 0)
            {
                for (int i = 0; i < dt_StoreHouse.Rows.Count; i++)
                {
                    DDL_Conditions_StoreHouse.Items.Insert(DDL_Conditions_StoreHouse.Items.Count, new ListItem(dt_StoreHouse.Rows[i]["StoreHouse"].ToString(), dt_StoreHouse.Rows[i]["StoreHouse"].ToString()));
                }
            }
        }

        /// <summary>
        /// Dosage forms show formname and submit formcode; like the other lookup binders, it adds
        /// no placeholder.
        /// </summary>
        private void BindDrugForm(string strHospitalID)
        {
            DataTable dt_DrugForm = BLL.Stat.Stat_Drug.Get_DrugForm(strHospitalID);
            if (dt_DrugForm != null && dt_DrugForm.Rows.Count > 0)
            {
                for (int i = 0; i < dt_DrugForm.Rows.Count; i++)
                {
                    DDL_Conditions_DrugForm.Items.Insert(DDL_Conditions_DrugForm.Items.Count, new ListItem(dt_DrugForm.Rows[i]["formname"].ToString(), dt_DrugForm.Rows[i]["formcode"].ToString()));
                }
            }
        }

        /// <summary>
        /// Toxicology classes show toxinname and submit toxincode.
        /// </summary>
        private void BindToxin(string strHospitalID)
        {
            DataTable dt_Toxin = BLL.Stat.Stat_Drug.Get_DrugToxin(strHospitalID);
            if (dt_Toxin != null && dt_Toxin.Rows.Count > 0)
            {
                for (int i = 0; i < dt_Toxin.Rows.Count; i++)
                {
                    DDL_Conditions_Toxin.Items.Insert(DDL_Conditions_Toxin.Items.Count, new ListItem(dt_Toxin.Rows[i]["toxinname"].ToString(), dt_Toxin.Rows[i]["toxincode"].ToString()));
                }
            }
        }

        /// <summary>
        /// Pharmacology classes show classname and submit classcode.
        /// </summary>
        private void BindPharmacology(string strHospitalID)
        {
            DataTable dt_Pharmacology = BLL.Stat.Stat_Drug.Get_Pharmacology(strHospitalID);
            if (dt_Pharmacology != null && dt_Pharmacology.Rows.Count > 0)
            {
                for (int i = 0; i < dt_Pharmacology.Rows.Count; i++)
                {
                    DDL_Conditions_Pharmacology.Items.Insert(DDL_Conditions_Pharmacology.Items.Count, new ListItem(dt_Pharmacology.Rows[i]["classname"].ToString(), dt_Pharmacology.Rows[i]["classcode"].ToString()));
                }
            }
        }

        /// <summary>
        /// Takes no hospital ID, so every hospital gets the same drug class list from
        /// Get_DrugClass.
        /// </summary>
        private void BindDrugClass()
        {
            DataTable dt_DrugClass = BLL.Stat.Stat_Drug.Get_DrugClass();
            if (dt_DrugClass != null && dt_DrugClass.Rows.Count > 0)
            {
                for (int i = 0; i < dt_DrugClass.Rows.Count; i++)
                {
                    DDL_Conditions_DrugFlag.Items.Insert(DDL_Conditions_DrugFlag.Items.Count, new ListItem(dt_DrugClass.Rows[i]["ClassName"].ToString(), dt_DrugClass.Rows[i]["ClassCode"].ToString()));
                }
            }
        }

        private void BindManufacturer(string strHospitalID)
        {
        }

        /// <summary>
        /// The ExportClass column supplies both the shown text and the submitted value.
        /// </summary>
        private void BindExportClass(string strHospitalID)
        {
            DataTable dt_ExportClass = BLL.Stat.Stat_Drug.Get_ExportClass(strHospitalID);
            if (dt_ExportClass != null && dt_ExportClass.Rows.Count > 0)
            {
                for (int i = 0; i < dt_ExportClass.Rows.Count; i++)
                {
                    DDL_Conditions_ExportClass.Items.Insert(DDL_Conditions_ExportClass.Items.Count, new ListItem(dt_ExportClass.Rows[i]["ExportClass"].ToString(), dt_ExportClass.Rows[i]["ExportClass"].ToString()));
                }
            }
        }

        /// <summary>
        /// Lists the saved stat items for this subsystem, stat ID and hospital. The item ID serves
        /// as both text and value, matching the strItemID argument of the Ajax methods below.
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
        /// Returns false without deleting when the hospital ID does not match the session;
        /// otherwise it returns the result of the BLL delete.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Delete_G_S_Stat_User(string strSubSysId, string strStatID, string strItemID, string strHospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID))
            {
                return false;
            }
            return BLL.Stat.Stat_OBill.Delete_G_S_Stat_User(strSubSysId, strStatID, strItemID, strHospitalID);
        }

        /// <summary>
        /// Stores a new stat item under the subsystem, stat ID, item ID and hospital key, with
        /// strStatItem saved as SOrder. Callers must respect the argument order: strGroup comes
        /// before strStatItem here but after it in Update_G_S_Stat_User.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Insert_G_S_Stat_User(string strSubSysID, string strSStatID, string strSItemID, string strSTitle, string strSelect, string strWhere, string strGroup, string strStatItem, string strHospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID))
            {
                return false;
            }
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
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID))
            {
                return false;
            }
            Hashtable _hashtable = new Hashtable();
            _hashtable.Add("sTitle", strSTitle);
            _hashtable.Add("sWhere", strWhere);
            _hashtable.Add("sgroup", strGroup);
            _hashtable.Add("Sorder", strStatItem);
            // The WHERE parts are built as text. EscapeSql doubles single quotes, so a value such
            // as a'b becomes sItemID='a''b'. A null value concatenates as empty, which gives
            // sItemID=''.
            string[] str = new string[] { "subSysId='" + EscapeSql(strSubSysID) + "'", "sStatID='" + EscapeSql(strSStatID) + "'", "sItemID='" + EscapeSql(strSItemID) + "'", "hospitalID='" + EscapeSql(strHospitalID) + "'" };
            return BLL.Stat.Stat_OBill.Update_G_S_Stat_User(_hashtable, str);
        }

        /// <summary>
        /// Returns null unchanged; any other string gets each single quote doubled.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns null, not an empty table, on a hospital mismatch. The BLL call takes the
        /// hospital ID first, unlike this method's own parameter order.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public DataTable Get_G_S_Stat_User(string strSubSysId, string strStatID, string strItemID, string strHospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID))
            {
                return null;
            }
            return BLL.Stat.Stat_OBill.Get_G_S_Stat_User(strHospitalID, strSubSysId, strStatID, strItemID);
        }
    }
}
