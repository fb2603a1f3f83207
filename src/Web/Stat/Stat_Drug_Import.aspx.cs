/*
 * Serves the drug warehousing statistics page. On the first request it fills the filter drop-downs
 * and the default date range. It also exposes AjaxPro methods that the page script calls to load,
 * add, change and delete saved statistic items in G_S_Stat_User. Page_Load stores the hospital,
 * subsystem and template ids in hidden fields before the Bind helpers run, and BindStockDept reads
 * the hospital from that hidden field, so this order must hold. The Ajax methods take the hospital
 * from the session before passing any keys to BLL.Stat.Stat_OBill, either by replacing the
 * caller's value or by rejecting a mismatch.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;
using HisControl;
using BLL.Stat;
using System.Collections;
using System.Data;

namespace Web.Stat
{
    public partial class Stat_Drug_Import : System.Web.UI.Page
    {
        /// <summary>
        /// The "1" default lasts only until Page_Load assigns the ConfigFlag query value, and that
        /// value is null when the parameter is absent.
        /// </summary>
        public string ConfigFlag = "1";
        /// <summary>
        /// Stays empty unless the request carries an SItemID query parameter; it is set again from
        /// the query string on every request.
        /// </summary>
        public string SItemID = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            // Registered on every request, postbacks included, so the client proxies for the
            // AjaxMethod members are emitted each time the page renders.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Stat_Drug_Import));
            HisLogin.ChkSession("");
            // The hidden field starts at "1" and is overwritten only when ConfigFlag is present,
            // so the client always gets a value even when the public field is null.
            HidConfigFlag.Value = "1";
            ConfigFlag = Request.QueryString["ConfigFlag"];
            if (ConfigFlag != null)
            { HidConfigFlag.Value = ConfigFlag.ToString(); }
            if (Request.QueryString["SItemID"] != null)
            {
                SItemID = Request.QueryString["SItemID"].ToString();
            }
            string strHospitalID = "";
            // Read on every request; the value goes to the Bind helpers and is copied into
            // Hidden_HospitalID for the client.
            strHospitalID = Session["HospitalID"].ToString();
            // Every Bind helper appends items, so running them again on a postback would add the
            // same entries a second time; they run only on the first GET.
            if (!IsPostBack)
            {
                TitleTool1.Add("药品入库统计", "");
                DateTime startDate;        //开始时间
                // The default range is month to date: the start is day 1 of the current month at
                // 00:00:00, and the stop format writes today's date followed by the fixed time
                // 23:59:59, so the whole current day is included.
                startDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                TB_StartDate.Text = startDate.ToString("yyyy-MM-dd HH:mm:ss");
                TB_StopDate.Text = System.DateTime.Now.ToString("yyyy-MM-dd 23:59:59");
                // These hidden fields must be set before the Bind calls. BindStockDept reads
                // Hidden_HospitalID rather than its parameter, and BindSItemID takes the subsystem
                // and template values from here.
                Hidden_HospitalID.Value = strHospitalID;
                Hidden_SubSysId.Value = "DRUG";
                Hidden_SStatID.Value = "药品入库";
                BindStockDept(strHospitalID);
                BindSItemID(Hidden_SubSysId.Value, Hidden_SStatID.Value, strHospitalID);
                BindImportClass(strHospitalID);
                BindDrugClass();
                BindPharmacology(strHospitalID);
                BindToxin(strHospitalID);
                BindDrugForm(strHospitalID);
                BindStoreHouse(strHospitalID);
                BindEssentialFlag();
            }
        }
        /// <summary>
        /// 绑定药品标志
        /// </summary>
        public void BindEssentialFlag()
        {
            DataTable dt = BLL.Drug.Drug_System.Get_EssentialFlag();
            DDL_Essentialflag.DataSource = dt;
            DDL_Essentialflag.DataTextField = "text";
            DDL_Essentialflag.DataValueField = "value";
            DDL_Essentialflag.DataBind();
            // The placeholder is inserted after DataBind because DataBind replaces the list's
            // items; its empty value marks that nothing is selected.
            DDL_Essentialflag.Items.Insert(0, new ListItem("请选择", ""));
        }
        /// <summary>
        /// 查询出入库科室
        /// </summary>
        /// <param name="strHospitalID"></param>
        private void BindStockDept(string strHospitalID)
        {
            // With a Flag query parameter, the list depends on the account's rights under that
            // flag. Without one, every stock department is listed and no placeholder is added.
            string strFlag = "";
            if (Request.QueryString["Flag"] != null)
            {
                strFlag = Request.QueryString["Flag"].ToString();
                BLL.Admin.UserPower bllAdminPower = new BLL.Admin.UserPower();
                string strAccountId = "";
                if (Session["AccountID"] != null)
                    strAccountId = Session["AccountID"].ToString().Trim();

                // getSysRights is still called, with an empty account id, when the session holds
                // no AccountID.
                string strRights = bllAdminPower.getSysRights(strAccountId, strFlag, strHospitalID);

                // The right is found by searching for its name wrapped in commas, so the rights
                // string must delimit each entry with commas on both sides; the name appearing
                // inside a longer entry does not match.
                if (strRights.IndexOf("," + "科室统计" + ",") >= 0)
                {
                    DataTable dt = BLL.Stat.Stat_Drug.Get_StockDept(Hidden_HospitalID.Value);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            // Inserting at Items.Count appends, which keeps the departments in the
                            // order the query returned them.
                            DDL_StockDept.Items.Insert(DDL_StockDept.Items.Count, new ListItem(dt.Rows[i]["deptname"].ToString(), dt.Rows[i]["deptid"].ToString()));
                        }
                        // The placeholder is added only when rows exist, so an empty or null
                        // result adds nothing to the list.
                        DDL_StockDept.Items.Insert(0, new ListItem("请选择", ""));
                    }
                }
                else
                {
                    // Without the department-statistics right, the user's own session department
                    // is the only item appended, with no placeholder.
                    DDL_StockDept.Items.Insert(DDL_StockDept.Items.Count, new ListItem(Session["DeptName"].ToString(), Session["DeptID"].ToString()));
                }
            }
            else
            {
                DataTable dt = BLL.Stat.Stat_Drug.Get_StockDept(Hidden_HospitalID.Value);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        DDL_StockDept.Items.Insert(DDL_StockDept.Items.Count, new ListItem(dt.Rows[i]["deptname"].ToString(), dt.Rows[i]["deptid"].ToString()));
                    }
                }
            }
        }
        /// <summary>
        /// 查询药品仓库类型
        /// </summary>
        /// <param name="strHospitalID"></param>
        private void BindStoreHouse(string strHospitalID)
        {
            // Text and value both come from StoreHouse, so the submitted filter value is the
            // displayed name itself. No placeholder is added here.
            DataTable dt = BLL.Stat.Stat_Drug.Get_StoreHouse(strHospitalID);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DDL_Conditions_StoreHouse.Items.Insert(DDL_Conditions_StoreHouse.Items.Count, new ListItem(dt.Rows[i]["StoreHouse"].ToString(), dt.Rows[i]["StoreHouse"].ToString()));
                }
            }
        }
        /// <summary>
        /// 绑定药剂类型
        /// </summary>
        /// <param name="strHospitalID"></param>
        private void BindDrugForm(string strHospitalID)
        {
            // Displays formname but submits formcode; a null or empty table leaves the list
            // unchanged.
            DataTable dt = BLL.Stat.Stat_Drug.Get_DrugForm(strHospitalID);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DDL_Conditions_DrugForm.Items.Insert(DDL_Conditions_DrugForm.Items.Count, new ListItem(dt.Rows[i]["formname"].ToString(), dt.Rows[i]["formcode"].ToString()));
                }
            }
        }
        /// <summary>
        /// 绑定药品剂型毒理分类
        /// </summary>
        /// <param name="strHospitalID"></param>
        private void BindToxin(string strHospitalID)
        {
            // Displays toxinname and submits toxincode; a null or empty table adds nothing.
            DataTable dt = BLL.Stat.Stat_Drug.Get_DrugToxin(strHospitalID);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DDL_Conditions_Toxin.Items.Insert(DDL_Conditions_Toxin.Items.Count, new ListItem(dt.Rows[i]["toxinname"].ToString(), dt.Rows[i]["toxincode"].ToString()));
                }
            }
        }
        /// <summary>
        /// 绑定药品剂型药理分类
        /// </summary>
        /// <param name="strHospitalID"></param>
        private void BindPharmacology(string strHospitalID)
        {
            // Displays classname and submits classcode, from a lookup filtered by hospital.
            DataTable dt = BLL.Stat.Stat_Drug.Get_Pharmacology(strHospitalID);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DDL_Conditions_Pharmacology.Items.Insert(DDL_Conditions_Pharmacology.Items.Count, new ListItem(dt.Rows[i]["classname"].ToString(), dt.Rows[i]["classcode"].ToString()));
                }
            }
        }
        /// <summary>
        /// 绑定药品类型
        /// </summary>
        private void BindDrugClass()
        {
            // Unlike the other helpers, this lookup takes no hospital id, so the same drug classes
            // are listed for every hospital.
            DataTable dt = BLL.Stat.Stat_Drug.Get_DrugClass();
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DDL_Conditions_DrugFlag.Items.Insert(DDL_Conditions_DrugFlag.Items.Count, new ListItem(dt.Rows[i]["ClassName"].ToString(), dt.Rows[i]["ClassCode"].ToString()));
                }
            }
        }
        /// <summary>
        /// 绑定药品生产厂家
        /// </summary>
        /// <param name="strHospitalID"></param>
        private void BindManufacturer(string strHospitalID)
        {
            DataTable dt = BLL.Stat.Stat_Drug.Get_Manufacturer(strHospitalID);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                }
            }
        }
        /// <summary>
        /// 查询药品入库类型
        /// </summary>
        /// <param name="strHospitalID"></param>
        private void BindImportClass(string strHospitalID)
        {
            // Text and value are both the ImportClass column; no placeholder is added.
            DataTable dt = BLL.Stat.Stat_Drug.Get_ImportClass(strHospitalID);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DDL_Conditions_ImportClass.Items.Insert(DDL_Conditions_ImportClass.Items.Count, new ListItem(dt.Rows[i]["ImportClass"].ToString(), dt.Rows[i]["ImportClass"].ToString()));
                }
            }
        }

        /// <summary>
        /// 查询统计项目
        /// </summary>
        /// <param name="strSubSysId"></param>
        /// <param name="strSStatID"></param>
        /// <param name="strHospitalID"></param>
        private void BindSItemID(string strSubSysId, string strSStatID, string strHospitalID)
        {
            // Lists the item names already saved for this subsystem, template and hospital. Each
            // name serves as both text and value, so the client identifies a saved item by its
            // name.
            DataTable dt = BLL.Stat.Stat_OBill.Get_SItemIDFrom_G_S_Stat_User(strSubSysId, strSStatID, strHospitalID);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DDL_SItemID.Items.Insert(DDL_SItemID.Items.Count, new ListItem(dt.Rows[i]["SItemID"].ToString(), dt.Rows[i]["SItemID"].ToString()));
                }
            }
        }

        /// <summary>
        /// 删除G_S_Stat_User表的数据项
        /// </summary>
        /// <param name="strSubSysId">模块编号</param>
        /// <param name="strStatID">模板编号</param>
        /// <param name="strItemID">选项编号</param>
        /// <param name="strHospitalID">医院编号</param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Delete_G_S_Stat_User(string strSubSysId, string strStatID, string strItemID, string strHospitalID)
        {
            // The caller's hospital id is discarded and replaced by the session's, so a delete
            // only reaches rows of the logged-in hospital. A null session hospital returns false
            // without calling the BLL.
            strHospitalID = HisControl.HisLogin.SessionHospitalID();
            if (strHospitalID == null) return false;
            return BLL.Stat.Stat_OBill.Delete_G_S_Stat_User(strSubSysId, strStatID, strItemID, strHospitalID);
        }
        /// <summary>
        /// 在G_S_Stat_User表中插入选项数据
        /// </summary>
        /// <param name="strSubSysID">模块编号</param>
        /// <param name="strSStatID">模板编号</param>
        /// <param name="strSItemID">选项编号</param>
        /// <param name="strSTitle">选项标题</param>
        /// <param name="strSelect">选项</param>
        /// <param name="strWhere">条件</param>
        /// <param name="strGroup">分组</param>
        /// <param name="strStatItem">统计</param>
        /// <param name="strHospitalID">医院编号</param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Insert_G_S_Stat_User(string strSubSysID, string strSStatID, string strSItemID, string strSTitle, string strSelect, string strWhere, string strGroup, string strStatItem, string strHospitalID)
        {
            // As in Delete_G_S_Stat_User, the hospital comes from the session and the caller's
            // argument is overwritten; a null session hospital returns false.
            strHospitalID = HisControl.HisLogin.SessionHospitalID();
            if (strHospitalID == null) return false;
            Hashtable ht = new Hashtable();
            ht.Add("subSysId", strSubSysID);
            ht.Add("sStatID", strSStatID);
            ht.Add("sItemID", strSItemID);
            ht.Add("sTitle", strSTitle);
            ht.Add("swhere", strWhere);
            ht.Add("sGroup", strGroup);
            // strStatItem is stored under the SOrder key; the key spellings are passed to
            // Insert_G_S_Stat_User exactly as written.
            ht.Add("SOrder", strStatItem);
            ht.Add("hospitalID", strHospitalID);
            return BLL.Stat.Stat_OBill.Insert_G_S_Stat_User(ht);
        }
        /// <summary>
        /// 在G_S_Stat_User表中更新选项数据
        /// </summary>
        /// <param name="strSubSysID"></param>
        /// <param name="strSStatID"></param>
        /// <param name="strSItemID"></param>
        /// <param name="strSTitle"></param>
        /// <param name="strSelect"></param>
        /// <param name="strWhere"></param>
        /// <param name="strStatItem"></param>
        /// <param name="strGroup"></param>
        /// <param name="strHospitalID"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Update_G_S_Stat_User(string strSubSysID, string strSStatID, string strSItemID, string strSTitle, string strSelect, string strWhere, string strStatItem, string strGroup, string strHospitalID)
        {
            // The hospital is again taken from the session, and it then serves as one of the four
            // row keys below.
            strHospitalID = HisControl.HisLogin.SessionHospitalID();
            if (strHospitalID == null) return false;
            Hashtable ht = new Hashtable();
            // Only the title, condition, grouping and order columns are changed; the identifying
            // keys go into the condition array instead.
            ht.Add("sTitle", strSTitle);
            ht.Add("sWhere", strWhere);
            ht.Add("sgroup", strGroup);
            ht.Add("Sorder", strStatItem);
            // Each key becomes a quoted equality fragment with any single quotes doubled by
            // SqlQuote. For example, an item id of A'B yields sItemID='A''B'. How the fragments
            // are combined is up to Update_G_S_Stat_User.
            string[] s = 
            {
                "subSysId='"+SqlQuote(strSubSysID)+"'",
                "sStatID='"+SqlQuote(strSStatID)+"'",
                "sItemID='"+SqlQuote(strSItemID)+"'",
                "hospitalID='"+SqlQuote(strHospitalID)+"'",    
            };
            return BLL.Stat.Stat_OBill.Update_G_S_Stat_User(ht, s);
        }
        /// <summary>
        /// 转义条件值中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlQuote(string value)
        {
            // Null becomes an empty string instead of throwing, so a missing key produces a
            // fragment such as sStatID=''. For example, a'b becomes a''b.
            return value == null ? "" : value.Replace("'", "''");
        }
        /// <summary>
        /// 根据统计模块编号、统计模板编号、选项编号、医院編號獲得G_S_Stat_User表信息
        /// </summary>
        /// <param name="strSubSysId"></param>
        /// <param name="strStatID"></param>
        /// <param name="strItemID"></param>
        /// <param name="strHospitalID"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public DataTable Get_G_S_Stat_User(string strSubSysId, string strStatID, string strItemID, string strHospitalID)
        {
            // Here the caller's hospital id is kept but must match the session's, and a mismatch
            // returns null. The BLL call takes the hospital as its first argument, before the
            // subsystem, template and item ids.
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return null;
            return BLL.Stat.Stat_OBill.Get_G_S_Stat_User(strHospitalID, strSubSysId, strStatID, strItemID);
        }
    }
}
