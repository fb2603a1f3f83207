/*
 * Serves a stock-in statistics page titled 药品入库统计[包含返厂], plus the AjaxPro calls that manage saved
 * statistic definitions for it. On every request, Page_Load reads ConfigFlag and SItemID from the
 * query string and the hospital ID from session. On the first load only, it sets the default date
 * range, writes hospital, subsystem and statistic type into hidden fields, and fills the filter
 * drop-downs from BLL.Stat lookups. BindStockDept and BindSItemID read those hidden-field values,
 * so the hidden fields are set before the Bind calls. Each AjaxMethod runs IsSessionHospital on
 * its hospital argument first, then passes straight through to BLL.Stat.Stat_OBill.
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
    public class Stat_Drug_Import2 : System.Web.UI.Page
    {
        /// <summary>
        /// Carries the ConfigFlag value to the rendered page. Page_Load sets it to "1" and
        /// overwrites it only when the query string supplies ConfigFlag.
        /// </summary>
        protected HiddenField HidConfigFlag;
        protected HtmlForm form1;
        protected ScriptManager ScriptManager1;
        protected global::Web.UserCtrl.TitleTool TitleTool1;
        protected DropDownList DDL_Essentialflag;
        protected DropDownList DDL_SItemID;
        protected TextBox TB_STitle;
        protected RadioButton RB_Conditions_PurchaseDate;
        protected RadioButton RB_Conditions_ApplyDate;
        protected RadioButton RB_Conditions_CheckDate;
        protected RadioButton RB_Conditions_ImportDate;
        protected RadioButton RB_Conditions_CancelDate;
        protected RadioButton RB_Conditions_ExpireDate;
        protected TextBox TB_StartDate;
        protected TextBox TB_StopDate;
        protected DropDownList DDL_StockDept;
        protected DropDownList DDL_Conditions_ImportClass;
        protected DropDownList DDL_Conditions_Manufacturer;
        protected TextBox TB_Conditions_SupplyDept;
        protected HiddenField H_SupplyID;
        protected AjaxControlToolkit.AutoCompleteExtender ACT_SupplyDept;
        protected TextBox TB_Conditions_SupplyStaff;
        protected HiddenField H_SupplyStaffID;
        protected AjaxControlToolkit.AutoCompleteExtender ACT_SupplyStaff;
        protected TextBox TB_Conditions_ApplyOper;
        protected HiddenField H_ApplyOperID;
        protected AjaxControlToolkit.AutoCompleteExtender ACT_ApplyOper;
        protected TextBox TB_Conditions_CheckOper;
        protected HiddenField H_CheckOperID;
        protected AjaxControlToolkit.AutoCompleteExtender ACT_CheckOper;
        protected TextBox TB_Conditions_ImportOper;
        protected HiddenField H_ImportOperID;
        protected AjaxControlToolkit.AutoCompleteExtender ACT_ImportOper;
        protected TextBox TB_Conditions_Purchaser;
        protected HiddenField H_PurchaserID;
        protected AjaxControlToolkit.AutoCompleteExtender ACT_Purchaser;
        protected DropDownList DDL_Conditions_DrugFlag;
        protected TextBox TB_Conditions_DrugName;
        protected HiddenField H_DrugCode;
        protected AjaxControlToolkit.AutoCompleteExtender ACT_DrugName;
        protected DropDownList DDL_Conditions_Pharmacology;
        protected DropDownList DDL_Conditions_Toxin;
        protected DropDownList DDL_Conditions_DrugForm;
        protected DropDownList DDL_Conditions_StoreHouse;
        protected DropDownList DDL_Conditions_ConfirmationFlag;
        protected DropDownList DDL_Conditions_SkinTestFlag;
        protected TextBox TB_SItemID;
        /// <summary>
        /// On first load these three hidden fields get the hospital ID, the subsystem code DRUG and
        /// the statistic type 药品入库. Their values are posted back with the form.
        /// </summary>
        protected HiddenField Hidden_HospitalID;
        protected HiddenField Hidden_SubSysId;
        protected HiddenField Hidden_SStatID;

        /// <summary>
        /// Per-request values. ConfigFlag starts as "1", but Page_Load replaces it with the query
        /// string value, which is null when the parameter is absent. SItemID stays empty unless the
        /// query string has SItemID.
        /// </summary>
        public string ConfigFlag = "1";
        public string SItemID = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            // Registration runs on every request, postbacks included, so the AjaxPro client proxy
            // for this class's AjaxMethod members is emitted whenever the page renders.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Stat_Drug_Import2));
            HisControl.HisLogin.ChkSession("");
            HidConfigFlag.Value = "1";
            ConfigFlag = Request.QueryString["ConfigFlag"];
            if (ConfigFlag != null) { HidConfigFlag.Value = ConfigFlag.ToString(); }
            if (Request.QueryString["SItemID"] != null) { SItemID = Request.QueryString["SItemID"].ToString(); }
            string strHospitalID = "";
            // The session must hold HospitalID; if it is missing, ToString on null throws before
            // any binding happens.
            strHospitalID = Session["HospitalID"].ToString();
            // Defaults and lookups are filled only on the first load. The Bind methods insert
            // items rather than replace them, so running them again on postback would append
            // duplicates.
            if (!IsPostBack)
            {
                this.TitleTool1.Add("药品入库统计[包含返厂]", "");
                
                DateTime firstDayInMonth;
                // The default range is the current month up to today. The start is midnight on day
                // 1, and the stop format writes a literal 23:59:59. For example, on the 17th the
                // range runs from the 1st 00:00:00 to the 17th 23:59:59.
                firstDayInMonth = new DateTime(DateTime.Now.Year, DateTime.Now.Month,1);
                TB_StartDate.Text = firstDayInMonth.ToString("yyyy-MM-dd HH:mm:ss");
                TB_StopDate.Text = System.DateTime.Now.ToString("yyyy-MM-dd 23:59:59");

                Hidden_HospitalID.Value = strHospitalID;       //  医院ID
                Hidden_SubSysId.Value = "DRUG";                //  子系统
                Hidden_SStatID.Value = "药品入库";             //  统计类型

                // BindStockDept looks up departments with Hidden_HospitalID rather than its
                // argument, so it must run after that hidden field is set above.
                BindStockDept(strHospitalID); //入库科室
                // Uses the subsystem and statistic type just written to the hidden fields, so
                // those two lines must stay ahead of this call.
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
        /// 绑定基本药物
        /// </summary>
        public void BindEssentialFlag()
        {
            // Binds text and value columns, then inserts 请选择 with an empty value at index 0. The
            // insert must follow DataBind, because binding rebuilds the item list.
            DataTable dt = BLL.Drug.Drug_System.Get_EssentialFlag();
            this.DDL_Essentialflag.DataSource = dt;
            this.DDL_Essentialflag.DataTextField = "text";
            this.DDL_Essentialflag.DataValueField = "value";
            this.DDL_Essentialflag.DataBind();
            this.DDL_Essentialflag.Items.Insert(0, new System.Web.UI.WebControls.ListItem() { Value = "", Text = "请选择" });
        }


        #region Bind
        //绑定科室字典
        private void BindStockDept(string strHospitalID)
        {
            // With a Flag query parameter, the user's rights for that flag decide between listing
            // every department and listing only the session's own department. Without Flag, every
            // department is listed.
            string strFlag = "";
            if (Request.QueryString["Flag"] != null)
            {
                strFlag = Request.QueryString["Flag"].ToString();
                BLL.Admin.UserPower BLLPower = new BLL.Admin.UserPower();
                string sysRights = "";
                string accountId = "";
                if (Session["AccountID"] != null)
                {
                    accountId = Session["AccountID"].ToString().Trim();
                }
                // An empty account ID is passed when the session has no AccountID. The rights
                // string is searched for ",科室统计," with commas on both sides, so the right must
                // appear as a comma-delimited entry.
                sysRights = BLLPower.getSysRights(accountId, strFlag, strHospitalID);
                if (sysRights.IndexOf(",科室统计,") >= 0)
                {
                    // Users with that right get every department, then a 请选择 placeholder moved to
                    // the top. The placeholder is added only when the lookup returned rows.
                    DataTable dt = BLL.Stat.Stat_Drug.Get_StockDept(Hidden_HospitalID.Value);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            // Inserting at Items.Count appends, so departments keep the order of
                            // the returned rows.
                            DDL_StockDept.Items.Insert(DDL_StockDept.Items.Count, new ListItem(dt.Rows[i]["deptname"].ToString(), dt.Rows[i]["deptid"].ToString()));
                        }
                        DDL_StockDept.Items.Insert(0, new ListItem("请选择", ""));
                    }
                }
                else
                {
                    // Without the right, the list holds only the session's department and no
                    // placeholder, so that department is the posted value. The session must hold
                    // DeptName and DeptID, or ToString throws.
                    DDL_StockDept.Items.Insert(DDL_StockDept.Items.Count, new ListItem(Session["DeptName"].ToString(), Session["DeptID"].ToString()));
                }
            }
            else
            {
                // Here no placeholder is added, so the first department is selected by default.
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

        //绑定药库
        private void BindStoreHouse(string strHospitalID)
        {
            // The StoreHouse column serves as both text and value. A null or empty result leaves
            // the list unchanged.
            DataTable dt = BLL.Stat.Stat_Drug.Get_StoreHouse(strHospitalID);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DDL_Conditions_StoreHouse.Items.Insert(DDL_Conditions_StoreHouse.Items.Count, new ListItem(dt.Rows[i]["StoreHouse"].ToString(), dt.Rows[i]["StoreHouse"].ToString()));
                }
            }
        }

        //绑定药品剂型
        private void BindDrugForm(string strHospitalID)
        {
            DataTable dt = BLL.Stat.Stat_Drug.Get_DrugForm(strHospitalID);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Form name is shown; form code is the posted value.
                    DDL_Conditions_DrugForm.Items.Insert(DDL_Conditions_DrugForm.Items.Count, new ListItem(dt.Rows[i]["formname"].ToString(), dt.Rows[i]["formcode"].ToString()));
                }
            }
        }

        //绑定毒理
        private void BindToxin(string strHospitalID)
        {
            DataTable dt = BLL.Stat.Stat_Drug.Get_DrugToxin(strHospitalID);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Toxin name is shown; toxin code is posted. This follows the same append
                    // pattern as the other lookups.
                    DDL_Conditions_Toxin.Items.Insert(DDL_Conditions_Toxin.Items.Count, new ListItem(dt.Rows[i]["toxinname"].ToString(), dt.Rows[i]["toxincode"].ToString()));
                }
            }
        }

        //绑定药理
        private void BindPharmacology(string strHospitalID)
        {
            DataTable dt = BLL.Stat.Stat_Drug.Get_Pharmacology(strHospitalID);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DDL_Conditions_Pharmacology.Items.Insert(DDL_Conditions_Pharmacology.Items.Count, new ListItem(dt.Rows[i]["classname"].ToString(), dt.Rows[i]["classcode"].ToString()));
                }
            }
        }

        //药品类别
        private void BindDrugClass()
        {
            DataTable dt = BLL.Stat.Stat_Drug.Get_DrugClass();
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DDL_Conditions_DrugFlag.Items.Insert(DDL_Conditions_DrugFlag.Items.Count, new ListItem(dt.Rows[i]["ClassName"].ToString(), dt.Rows[i]["ClassCode"].ToString()));
                }
            }
        }

        //厂商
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

        //药品入库类型
        private void BindImportClass(string strHospitalID)
        {
            // Every import class except 科室返库 is appended, with the class name as both text and
            // value.
            DataTable dt = BLL.Stat.Stat_Drug.Get_ImportClass(strHospitalID);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (dt.Rows[i]["ImportClass"].ToString() != "科室返库")
                    {
                        DDL_Conditions_ImportClass.Items.Insert(DDL_Conditions_ImportClass.Items.Count, new ListItem(dt.Rows[i]["ImportClass"].ToString(), dt.Rows[i]["ImportClass"].ToString()));
                    }
                }
            }
            // 药库返厂 is appended after the lookup rows even when the lookup returns null or nothing,
            // so this option is always present and always last.
            DDL_Conditions_ImportClass.Items.Insert(DDL_Conditions_ImportClass.Items.Count, new ListItem("药库返厂", "药库返厂"));
        }
        
        //统计类别
        private void BindSItemID(string strSubSysId, string strSStatID, string strHospitalID)
        {
            // Lists saved item IDs for this subsystem, statistic type and hospital, with each ID
            // as both text and value. No placeholder is added, so the first saved item is selected
            // by default.
            DataTable dt = BLL.Stat.Stat_OBill.Get_SItemIDFrom_G_S_Stat_User(strSubSysId, strSStatID, strHospitalID);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DDL_SItemID.Items.Insert(DDL_SItemID.Items.Count, new ListItem(dt.Rows[i]["SItemID"].ToString(), dt.Rows[i]["SItemID"].ToString()));
                }
            }
        }
        #endregion

        #region AjaxMethod
        /// <summary>
        /// Session access is read-only. The call returns false whenever IsSessionHospital rejects
        /// strHospitalID, and no BLL call is made in that case.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Delete_G_S_Stat_User(string strSubSysId, string strStatID, string strItemID, string strHospitalID)
        {
            bool blnFlag = false;
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) { return blnFlag; }
            blnFlag = BLL.Stat.Stat_OBill.Delete_G_S_Stat_User(strSubSysId, strStatID, strItemID, strHospitalID);
            return blnFlag;
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Insert_G_S_Stat_User(string strSubSysID, string strSStatID, string strSItemID, string strSTitle, string strSelect, string strWhere, string strGroup, string strStatItem, string strHospitalID)
        {
            bool blnFlag = false;
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) { return blnFlag; }
            // Builds the row for the BLL insert from the title, where, group and order texts plus
            // the four key values. The result is the BLL's success flag.
            Hashtable ht = new Hashtable();

            ht.Add("subSysId", strSubSysID);
            ht.Add("sStatID", strSStatID);
            ht.Add("sItemID", strSItemID);
            ht.Add("sTitle", strSTitle);
            ht.Add("swhere", strWhere);
            ht.Add("sGroup", strGroup);
            ht.Add("SOrder", strStatItem);
            ht.Add("hospitalID", strHospitalID);
            blnFlag = BLL.Stat.Stat_OBill.Insert_G_S_Stat_User(ht);

            return blnFlag;
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Update_G_S_Stat_User(string strSubSysID, string strSStatID, string strSItemID, string strSTitle, string strSelect, string strWhere, string strStatItem, string strGroup, string strHospitalID)
        {
            bool blnFlag = false;
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) { return blnFlag; }
            // Only title, where, group and order text are set; the four key values become the row
            // conditions below.
            Hashtable ht = new Hashtable();
            ht.Add("sTitle", strSTitle);
            ht.Add("sWhere", strWhere);
            ht.Add("sgroup", strGroup);
            ht.Add("Sorder", strStatItem);

            // Each condition is a quoted equality built by concatenation, so every value goes
            // through EscapeSqlValue. A null value concatenates as empty, giving for example
            // sItemID=''.
            string[] strWheres;
            strWheres = new string[4];
            strWheres[0] = "subSysId='" + EscapeSqlValue(strSubSysID) + "'";
            strWheres[1] = "sStatID='" + EscapeSqlValue(strSStatID) + "'";
            strWheres[2] = "sItemID='" + EscapeSqlValue(strSItemID) + "'";
            strWheres[3] = "hospitalID='" + EscapeSqlValue(strHospitalID) + "'";

            blnFlag = BLL.Stat.Stat_OBill.Update_G_S_Stat_User(ht, strWheres);
            return blnFlag;
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public DataTable Get_G_S_Stat_User(string strSubSysId, string strStatID, string strItemID, string strHospitalID)
        {
            // Returns null rather than an empty table when the hospital check fails. The BLL takes
            // the hospital ID first, unlike this method's parameter order.
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return null;
            return BLL.Stat.Stat_OBill.Get_G_S_Stat_User(strHospitalID, strSubSysId, strStatID, strItemID);
        }
        #endregion

        /// <summary>
        /// Doubles each single quote so the value stays inside its quoted SQL literal: a'b becomes
        /// a''b. Null passes through as null.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
