/*
 * Serves the inpatient doctor-order statistics page. Each request registers the page with AjaxPro,
 * checks the login session, reads ConfigFlag and SItemID from the query string, and reads the
 * session hospital. Only the first load sets the title, the default date range and the hidden
 * subsystem, statistic and hospital keys, and fills the filter lists from the BLL. Each list
 * binder appends rows after any items the markup already holds, and BindDoctor narrows the doctor
 * list by the account's rights. The AjaxPro methods insert, update, read and delete saved
 * statistic definitions, each refusing to act unless the given hospital matches the session.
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
    public class Stat_IDoct_Order : System.Web.UI.Page
    {
        protected HiddenField HidConfigFlag;
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected ScriptManager ScriptManager1;
        protected Web.UserCtrl.TitleTool TitleTool1;
        protected DropDownList DDL_SItemID;
        protected TextBox TXT_STitle;
        protected RadioButton RB_Conditions_StartDate;
        protected RadioButton RB_Conditions_NurseDate;
        protected RadioButton RB_Conditions_OrderDate;
        protected RadioButton RB_Conditions_StopDate;
        protected TextBox TXT_StartDate;
        protected TextBox TXT_StopDate;
        protected DropDownList DDL_SDoctor;
        protected TextBox TXT_Conditions_AdmitDept;
        protected HiddenField H_AdmitDeptID;
        protected AjaxControlToolkit.AutoCompleteExtender ACT_AdmitDept;
        protected TextBox TXT_Conditions_AdmitWard;
        protected HiddenField H_AdmitWardID;
        protected AjaxControlToolkit.AutoCompleteExtender ACT_AdmitWard;
        protected TextBox TXT_Conditions_DischargeDept;
        protected HiddenField H_DischargeDeptID;
        protected AjaxControlToolkit.AutoCompleteExtender ACT_DischargeDept;
        protected TextBox TXT_Conditions_DischargeWard;
        protected HiddenField H_DischargeWardID;
        protected AjaxControlToolkit.AutoCompleteExtender ACT_DischargeWard;
        protected TextBox TXT_Conditions_SmallAge;
        protected TextBox TXT_Conditions_BigAge;
        protected DropDownList DDL_Conditions_Sex;
        protected DropDownList DDL_Conditions_FeeType;
        protected DropDownList DDL_Conditions_Marriage;
        protected DropDownList DDL_Conditions_Occupation;
        protected DropDownList DDL_Conditions_AdmissionType;
        protected DropDownList DDL_Conditions_ADMIllnessState;
        protected DropDownList DDL_Conditions_AdmissionAim;
        protected DropDownList DDL_Conditions_DischargeType;
        protected DropDownList DDL_Conditions_RepeatFlag;
        protected DropDownList DDL_Conditions_OrderClass;
        protected TextBox DDL_Conditions_OrderCode;
        protected DropDownList DDL_Conditions_Administration;
        protected DropDownList DDL_Conditions_OrderStatus;
        protected TextBox TXT_Conditions_Nurse;
        protected HiddenField H_NurseID;
        protected AjaxControlToolkit.AutoCompleteExtender ACT_Nurse;
        protected TextBox TXT_Item_Age1;
        protected TextBox TXT_Item_Age2;
        protected TextBox TXT_Item_Age3;
        protected TextBox TXT_Item_Age4;
        protected TextBox TXT_Group_Age1;
        protected TextBox TXT_Group_Age2;
        protected TextBox TXT_Group_Age3;
        protected TextBox TXT_Group_Age4;
        protected TextBox TB_SItemID;
        protected HiddenField Hidden_HospitalID;
        protected HiddenField Hidden_SubSysId;
        protected HiddenField Hidden_SStatID;

        /// <summary>
        /// Page_Load overwrites this with the ConfigFlag query value, so it is null when that key
        /// is absent, while HidConfigFlag keeps "1".
        /// </summary>
        public string ConfigFlag = "1";
        public string SItemID = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            // Registered on every request, postbacks included, so the AjaxMethod members stay
            // callable.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Web.Stat.Stat_IDoct_Order));
            string hospitalId = "";
            HisControl.HisLogin.ChkSession("");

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
            // Read on every request, although only the first-load block below uses it.
            hospitalId = Session["HospitalID"].ToString();
            // Title, dates and lists are set only on the first load; the binders add to the
            // existing items, so rerunning them on a postback would append every row a second
            // time.
            if (!IsPostBack)
            {
                TitleTool1.Add("住院病人医嘱统计", "");

                DateTime dt = DateTime.Now;
                // Start is midnight on the first of this month; stop is the exact current time,
                // not end of day, e.g. a request at 10:30 on the 15th gives the 1st at 00:00:00
                // through the 15th at 10:30:00.
                DateTime dtStart = new DateTime(dt.Year, System.DateTime.Now.Month, 1);
                this.TXT_StartDate.Text = dtStart.ToString("yyyy-MM-dd HH:mm:ss");
                this.TXT_StopDate.Text = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");


                // BindSItemID reads the subsystem and statistic keys back from these hidden
                // fields, so they must be set before it is called.
                Hidden_HospitalID.Value = hospitalId;
                Hidden_SubSysId.Value = "iDOCT";
                Hidden_SStatID.Value = "病人医嘱";

                BindSItemID(Hidden_SubSysId.Value, Hidden_SStatID.Value, hospitalId);
                BindDoctor(hospitalId);
                BindG_S_FeeType(hospitalId);

                BindOccupation();
                BindAdmissionType();
                BindADMIllnessState();
                BindAdmissionAim();
                BindDischargeType();
                BindOrderClass(hospitalId);
                BindAdministration();
            }

        }

        /// <summary>
        /// 绑定医嘱发药方式
        /// </summary>
        private void BindAdministration()
        {
            DataTable dt = new DataTable();
            // Administration values are fetched without a hospital filter.
            dt = BLL.Stat.Stat_IDoct.GetAdministration();
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Inserting at Items.Count appends, so items declared in the markup stay
                    // first; each value is both text and value of its item.
                    DDL_Conditions_Administration.Items.Insert(this.DDL_Conditions_Administration.Items.Count, new ListItem(dt.Rows[i]["Administration"].ToString(), dt.Rows[i]["Administration"].ToString()));
                }
            }
        }

        /// <summary>
        /// 绑定医嘱类型
        /// </summary>
        /// <param name="strHospitalID">医院ID</param>
        private void BindOrderClass(string strHospitalID)
        {
            DataTable dt = new DataTable();
            // Order classes are looked up per hospital; the class name is shown and the class code
            // is posted.
            dt = BLL.Stat.Stat_IDoct.GetOrderClass(strHospitalID);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DDL_Conditions_OrderClass.Items.Insert(DDL_Conditions_OrderClass.Items.Count, new ListItem(dt.Rows[i]["ClassName"].ToString(), dt.Rows[i]["ClassCode"].ToString()));
                }
            }
        }

        /// <summary>
        /// 绑定医师
        /// </summary>
        /// <param name="strHospitalID">医院ID</param>
        private void BindDoctor(string strHospitalID)
        {
            DataTable dt = new DataTable();
            BLL.Admin.UserPower up = new BLL.Admin.UserPower();
            string accountID = "";
            // An absent AccountID leaves an empty ID for the rights lookup.
            if (Session["AccountID"] != null)
            {
                accountID = Session["AccountID"].ToString().Trim();
            }

            string strSysRights = up.getSysRights(accountID, "iDOCT", strHospitalID);
            // The rights string is searched with commas on both sides, so only a whole
            // comma-separated entry counts: ",A,科室统计,B," matches, ",科室统计X," does not. A match
            // lists every doctor from Get_Doctor, with name as text and workid as value.
            if (strSysRights.IndexOf(",科室统计,") >= 0)
            {
                dt = BLL.Stat.Stat_IDoct.Get_Doctor(strHospitalID);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        DDL_SDoctor.Items.Insert(DDL_SDoctor.Items.Count, new ListItem(dt.Rows[i]["name"].ToString(), dt.Rows[i]["workid"].ToString()));
                    }
                }
            }
            else
            {
                // Without that right, the list holds only the session worker, so the user can
                // query only their own orders.
                DDL_SDoctor.Items.Insert(DDL_SDoctor.Items.Count, new ListItem(Session["WorkerName"].ToString(), Session["WorkerID"].ToString()));
            }
        }

        /// <summary>
        /// 绑定输血种类
        /// </summary>
        private void BindTransfusionType()
        {
            DataTable dt = new DataTable();
            dt = BLL.Stat.Stat_IDoct.GetTransfusionType();
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                }
            }
        }

        /// <summary>
        /// 绑定出院类型
        /// </summary>
        private void BindDischargeType()
        {
            DataTable dt = new DataTable();
            dt = BLL.Stat.Stat_IDoct.GetDischargeType();
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // The discharge type name serves as both text and value.
                    DDL_Conditions_DischargeType.Items.Insert(DDL_Conditions_DischargeType.Items.Count, new ListItem(dt.Rows[i]["DischargeTypeName"].ToString(), dt.Rows[i]["DischargeTypeName"].ToString()));
                }
            }
        }

        /// <summary>
        /// 入院目的
        /// </summary>
        private void BindAdmissionAim()
        {
            DataTable dt = new DataTable();
            dt = BLL.Stat.Stat_IDoct.GetAdmissionAim();
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // The admission aim name serves as both text and value.
                    DDL_Conditions_AdmissionAim.Items.Insert(DDL_Conditions_AdmissionAim.Items.Count, new ListItem(dt.Rows[i]["AdmissionAimName"].ToString(), dt.Rows[i]["AdmissionAimName"].ToString()));
                }
            }
        }

        /// <summary>
        /// 病情
        /// </summary>
        private void BindADMIllnessState()
        {
            DataTable dt = new DataTable();
            dt = BLL.Stat.Stat_IDoct.GetADMIllnessState();
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // The illness state name serves as both text and value.
                    DDL_Conditions_ADMIllnessState.Items.Insert(DDL_Conditions_ADMIllnessState.Items.Count, new ListItem(dt.Rows[i]["IllnessStateName"].ToString(), dt.Rows[i]["IllnessStateName"].ToString()));
                }
            }
        }

        /// <summary>
        /// 入院方式
        /// </summary>
        private void BindAdmissionType()
        {
            DataTable dt = new DataTable();
            dt = BLL.Stat.Stat_IDoct.GetAdmissionType();
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // The admission type serves as both text and value.
                    DDL_Conditions_AdmissionType.Items.Insert(DDL_Conditions_AdmissionType.Items.Count, new ListItem(dt.Rows[i]["AdmissionType"].ToString(), dt.Rows[i]["AdmissionType"].ToString()));
                }
            }
        }

        /// <summary>
        /// 职业
        /// </summary>
        private void BindOccupation()
        {
            DataTable dt = new DataTable();
            dt = BLL.Stat.Stat_IDoct.GetOccupation();
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Occupation shows the name but posts the code.
                    DDL_Conditions_Occupation.Items.Insert(DDL_Conditions_Occupation.Items.Count, new ListItem(dt.Rows[i]["OccupationName"].ToString(), dt.Rows[i]["OccupationCode"].ToString()));
                }
            }
        }

        /// <summary>
        /// 获取统计名称
        /// </summary>
        /// <param name="strSubSysId">子系统ID</param>
        /// <param name="strSStatID">统计大项</param>
        /// <param name="strHospitalID">医院ID</param>
        private void BindSItemID(string strSubSysId, string strSStatID, string strHospitalID)
        {
            DataTable dt = new DataTable();
            // Uses the Stat_OBill lookup with the keys Page_Load passes. No placeholder is added
            // here, so any leading item can only come from the markup.
            dt = BLL.Stat.Stat_OBill.Get_SItemIDFrom_G_S_Stat_User(strSubSysId, strSStatID, strHospitalID);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DDL_SItemID.Items.Insert(this.DDL_SItemID.Items.Count, new ListItem(dt.Rows[i]["SItemID"].ToString(), dt.Rows[i]["SItemID"].ToString()));
                }
            }
        }

        /// <summary>
        /// 绑定费别
        /// </summary>
        /// <param name="strFeeType">医院ID</param>
        private void BindG_S_FeeType(string strFeeType)
        {
            // Page_Load passes the hospital ID as strFeeType. Only the first table of the returned
            // DataSet is read, and FeeType is both text and value.
            DataSet ds = BLL.Admin.Person.Get_G_B_Fee_Type(strFeeType);
            if (ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
            {
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    DDL_Conditions_FeeType.Items.Insert(this.DDL_Conditions_FeeType.Items.Count, new ListItem(ds.Tables[0].Rows[i]["FeeType"].ToString(), ds.Tables[0].Rows[i]["FeeType"].ToString()));
                }
            }
        }


        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Delete_G_S_Stat_User(string strSubSysId, string strStatID, string strItemID, string strHospitalID)
        {
            // Returns false without deleting unless the hospital matches the session.
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID))
            {
                return false;
            }
            return BLL.Stat.Stat_OBill.Delete_G_S_Stat_User(strSubSysId, strStatID, strItemID, strHospitalID);
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Insert_G_S_Stat_User(string strSubSysID, string strSStatID, string strSItemID, string strSTitle, string strSelect, string strWhere, string strGroup, string strStatItem, string strHospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return false;
            // A null select text is stored as an empty string; the from text is fixed at
            // oDoct_Consultation for every saved item.
            if (strSelect == null)
            {
                strSelect = "";
            }
            string strFrom = "oDoct_Consultation";
            // Key names follow the Stat_OBill insert, with strStatItem stored under SOrder.
            Hashtable ht = new Hashtable();
            ht.Add("subSysId", strSubSysID);
            ht.Add("sStatID", strSStatID);
            ht.Add("sItemID", strSItemID);
            ht.Add("sTitle", strSTitle);
            ht.Add("sSelect", strSelect);
            ht.Add("sFrom", strFrom);
            ht.Add("swhere", strWhere);
            ht.Add("sGroup", strGroup);
            ht.Add("SOrder", strStatItem);
            ht.Add("hospitalID", strHospitalID);

            return BLL.Stat.Stat_OBill.Insert_G_S_Stat_User(ht);
        }

        /// <summary>
        /// Callers pass the stat item before the group here, the reverse of Insert_G_S_Stat_User's
        /// order; strStatItem still maps to Sorder and strGroup to sgroup. Returns false without
        /// updating if the hospital is not the session hospital.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Update_G_S_Stat_User(string strSubSysID, string strSStatID, string strSItemID, string strSTitle, string strSelect, string strWhere, string strStatItem, string strGroup, string strHospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID))
            {
                return false;
            }
            Hashtable ht = new Hashtable();
            ht.Add("sTitle", strSTitle);
            ht.Add("sSelect", strSelect);
            ht.Add("sWhere", strWhere);
            ht.Add("sgroup", strGroup);
            ht.Add("Sorder", strStatItem);
            // The four keys become quote-escaped equality clauses; e.g. hospital ID a'b gives
            // hospitalID='a''b'.
            string[] whereSql = { "subSysId='" + EscapeSql(strSubSysID) + "'", "sStatID='" + EscapeSql(strSStatID) + "'", "sItemID='" + EscapeSql(strSItemID) + "'", "hospitalID='" + EscapeSql(strHospitalID) + "'" };

            return BLL.Stat.Stat_OBill.Update_G_S_Stat_User(ht, whereSql);
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public DataTable Get_G_S_Stat_User(string strSubSysId, string strStatID, string strItemID, string strHospitalID)
        {
            // Returns null rather than an empty table on a hospital mismatch; the BLL call takes
            // the hospital ID first.
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return null;
            return BLL.Stat.Stat_OBill.Get_G_S_Stat_User(strHospitalID, strSubSysId, strStatID, strItemID);
        }

        /// <summary>
        /// Doubles each single quote for use inside a quoted SQL literal, e.g. a'b becomes a''b;
        /// null passes through unchanged.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
