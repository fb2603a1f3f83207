/*
 * Builds the query page for order-dispensing statistics. On every request it registers the class
 * with AjaxPro and copies ConfigFlag and SItemID from the query string. Only on the first,
 * non-postback load does it fill the default date range, the hidden key fields (hospital,
 * subsystem DRUG, statistic 医嘱摆药) and the drop-downs for department, saved presets, fee type and
 * drug attributes from BLL lookups. The AjaxMethod members let page script insert, update, delete
 * and read saved presets through the Stat_OBill G_S_Stat_User calls, keyed by subsystem, statistic
 * ID, item ID and hospital, the same values the hidden fields hold.
 */
using System;
using System.Data;
using AjaxPro;
using System.Collections;
using BLL.Admin;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Web.Stat
{
    public partial class Stat_Drug_Dispense : System.Web.UI.Page
    {
        #region 全局变量
        /// <summary>
        /// Starts as "1", but Page_Load overwrites it with the ConfigFlag query value on every
        /// request, so it becomes null whenever that parameter is absent; HidConfigFlag keeps its
        /// "1" default in that case.
        /// </summary>
        public string ConfigFlag = "1";
        /// <summary>
        /// Preset item ID taken from the SItemID query parameter; it stays empty when the parameter
        /// is missing.
        /// </summary>
        public string SItemID = "";

        #endregion


        protected void Page_Load(object sender, EventArgs e)
        {
            //通过Ajax控件向前台注册类型
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Stat_Drug_Dispense));
            // Holds the session HospitalID, which is passed to the lookups below and stored in
            // Hidden_HospitalID.
            string strAccount = "";
            // The session check runs before any session value is read; the HospitalID read below
            // calls ToString with no null test, so it relies on that value being present.
            HisControl.HisLogin.ChkSession("");

            // The default "1" is set before the query string is read, so the hidden field is "1"
            // unless a ConfigFlag parameter is supplied, and it is reset on postbacks too.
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

            //医院标识
            strAccount = Session["HospitalID"].ToString();

            // Filling runs only on the first load. On postbacks the controls by default keep their
            // items and text from view state, and every bind appends with Insert at the end, so
            // binding again would list each item twice.
            if (!IsPostBack)
            {
                //初始化抬头
                TitleTool1.Add("医嘱摆药统计", "");
                //初始化查询日期
                DateTime varToday;
                // The range starts on the first day of the current month at 00:00:00 and stops
                // today at 23:59:59, so the default covers the month to date including all of
                // today.
                varToday = new DateTime(DateTime.Now.Year, System.DateTime.Now.Month, 1);
                TB_StartDate.Text = varToday.ToString("yyyy-MM-dd HH:mm:ss");
                TB_StopDate.Text = System.DateTime.Now.ToString("yyyy-MM-dd 23:59:59");
                //初始化参数
                Hidden_HospitalID.Value = strAccount;
                // These hidden values form the preset key, and BindSItemID below reads
                // Hidden_SubSysId and Hidden_SStatID, so they must be assigned before that call.
                Hidden_SubSysId.Value = "DRUG";
                Hidden_SStatID.Value = "医嘱摆药";

                //加载出库科室
                BindStockDept(strAccount);

                //加载默认统计
                BindSItemID(Hidden_SubSysId.Value, Hidden_SStatID.Value, strAccount);

                //加载费用类型
                BindG_S_FeeType(strAccount);

              

                //药品类别
                BindDrugClass();
                //药理分类
                BindPharmacology(strAccount);
                //毒理分类
                BindToxin(strAccount);
                //剂型
                BindDrugForm(strAccount);
                BindEssentialFlag();


                //加载权限
                string strAccountID1 = "";
                // When AccountID is absent, an empty account ID is passed to getAccess.
                if (Session["AccountID"] != null)
                {
                    strAccountID1 = System.Web.HttpContext.Current.Session["AccountID"].ToString().Trim();
                }
                // Any returned row sets Hidden_Acount to "1"; with no rows, the field keeps
                // whatever value it already had, because this code never clears it.
                DataTable dt = BLL.Stat.Stat_OBill.getAccess(strAccountID1, Session["HospitalID"].ToString());
                if (dt.Rows.Count > 0)
                {
                    Hidden_Acount.Value = "1";
                }
            }
        }

        /// <summary>
        /// 药品属性
        /// </summary>
        public void BindEssentialFlag()
        {
        // Unlike the other binds, this one data-binds the whole table through the "text" and
        // "value" columns and then prepends the empty 请选择 item, so that item is first even when
        // the table is empty.
        DataTable dt = BLL.Drug.Drug_System.Get_EssentialFlag();
        DDL_Essentialflag.DataSource = dt;
        DDL_Essentialflag.DataTextField = "text";
        DDL_Essentialflag.DataValueField = "value";
        DDL_Essentialflag.DataBind();
        DDL_Essentialflag.Items.Insert(0, new ListItem("请选择", ""));
        }

        /// <summary>
        /// 加载药库、药房
        /// </summary>
        private void BindStockDept(string strHospitalID)
        {
            string strSubSysId = "";
            // With a Flag parameter, the list depends on the user's rights in that subsystem;
            // without one, every department from Get_StockDept is listed.
            if (Request.QueryString["Flag"] != null)
            {
                strSubSysId = Request.QueryString["Flag"].ToString();
                BLL.Admin.UserPower objPower1 = new BLL.Admin.UserPower();
                string strAccountID1 = "";
                if (Session["AccountID"] != null)
                {
                    strAccountID1 = Session["AccountID"].ToString().Trim();
                }

                // getSysRights returns the account's rights for this subsystem and hospital as one
                // string; only the presence of the 科室统计 entry is tested.
                string rs = objPower1.getSysRights(strAccountID1, strSubSysId, strHospitalID);
                // The commas on both sides make this match a whole comma-bounded entry rather than
                // a longer name containing the text. For example, ",A,科室统计,B," matches, while an
                // entry with no comma before or after it does not.
                if (rs.IndexOf(",科室统计,") >= 0)
                {
                    // Users with that right see every department from Get_StockDept_Dispense; the
                    // hospital comes from Hidden_HospitalID, which Page_Load assigns before
                    // calling this method.
                    DataTable dt = BLL.Stat.Stat_Drug.Get_StockDept_Dispense(Hidden_HospitalID.Value);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            DDL_StockDept.Items.Insert(DDL_StockDept.Items.Count, new ListItem(dt.Rows[i]["deptname"].ToString(), dt.Rows[i]["deptid"].ToString()));
                        }
                    }
                }
                else
                {
                    // Without the right, the list holds only the user's own department, built from
                    // the DeptName and DeptID session values.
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
            // This runs after every branch, so the empty 请选择 entry is always at index 0 and
            // choosing it posts an empty value.
            DDL_StockDept.Items.Insert(0, new ListItem("请选择", ""));

        }
        /// <summary>
        /// 费用类型
        /// </summary>
        /// <param name="strHospitalID"></param>
        private void BindG_S_FeeType(string strHospitalID)
        {
            // Fee types are listed with no placeholder; FeeType serves as both text and value, so
            // the posted value is the displayed name.
            DataTable dt = BLL.Stat.Stat_Prepay.Get_G_B_Fee_Type(strHospitalID);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DDL_Conditions_FeeType.Items.Insert(DDL_Conditions_FeeType.Items.Count, new ListItem(dt.Rows[i]["FeeType"].ToString(), dt.Rows[i]["FeeType"].ToString()));
                }
            }
        }
        /// <summary>
        /// 剂型
        /// </summary>
        /// <param name="strHospitalID"></param>
        private void BindDrugForm(string strHospitalID)
        {
            //DDL_Conditions_DrugForm
            DataTable dt = BLL.Stat.Stat_Drug.Get_DrugForm(strHospitalID);
            // The form, toxin, pharmacology and drug-class lists all follow this pattern: they
            // append rows in table order with the name as text and the code as value, add no
            // placeholder, and leave the list as declared when the table is null or empty.
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DDL_Conditions_DrugForm.Items.Insert(DDL_Conditions_DrugForm.Items.Count, new ListItem(dt.Rows[i]["formname"].ToString(), dt.Rows[i]["formcode"].ToString()));
                }
            }
        }
        /// <summary>
        /// 毒理
        /// </summary>
        /// <param name="strHospitalID"></param>
        private void BindToxin(string strHospitalID)
        {
            //DDL_Conditions_Toxin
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
        /// 药理
        /// </summary>
        /// <param name="strHospitalID"></param>
        private void BindPharmacology(string strHospitalID)
        {
            //DDL_Conditions_Pharmacology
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
        /// 药品类别
        /// </summary>
        private void BindDrugClass()
        {
            //DDL_Conditions_DrugFlag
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
        /// 厂家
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
        /// 加载默认统计ID
        /// </summary>
        /// <param name="strSubSysId"></param>
        /// <param name="strSStatID"></param>
        /// <param name="strHospitalID"></param>
        private void BindSItemID(string strSubSysId, string strSStatID, string strHospitalID)
        {
            // Loads the preset IDs saved for this subsystem, statistic and hospital; each ID is
            // both text and value, and no placeholder is added.
            DataTable dt = BLL.Stat.Stat_OBill.Get_SItemIDFrom_G_S_Stat_User(strSubSysId,strSStatID,strHospitalID);
            if (dt != null && dt.Rows.Count>0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DDL_SItemID.Items.Insert(DDL_SItemID.Items.Count,new ListItem(dt.Rows[i]["SItemID"].ToString(),dt.Rows[i]["SItemID"].ToString()));
                }
            }
        }
        /// <summary>
        /// 删除定制故事
        /// </summary>
        /// <param name="strSubSysId"></param>
        /// <param name="strStatID"></param>
        /// <param name="strItemID"></param>
        /// <param name="strHospitalID"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Delete_G_S_Stat_User(string strSubSysId, string strStatID, string strItemID, string strHospitalID)
        {
            // The session is taken from the static HttpContext; the Read requirement on the
            // attribute gives this call read access to it.
            System.Web.SessionState.HttpSessionState objSession = System.Web.HttpContext.Current.Session;
            // Returns false when there is no session or the session lacks AccountID or HospitalID.
            if (objSession == null || objSession["AccountID"] == null || objSession["HospitalID"] == null)
            {
                return false;
            }
            // The strHospitalID argument is not passed on; the delete is scoped to the hospital
            // held in the session.
            return BLL.Stat.Stat_OBill.Delete_G_S_Stat_User(strSubSysId, strStatID, strItemID, objSession["HospitalID"].ToString());
        }
        /// <summary>
        /// 定制故事 插入
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Insert_G_S_Stat_User(string strSubSysID,string strSStatID,string strSItemID,string strSTitle,string strSelect, string strWhere, string strGroup, string strStatItem, string strHospitalID)
        {
            // The insert returns false unless HisLogin.IsSessionHospital accepts the supplied
            // hospital ID, and that same ID is then stored as hospitalID.
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return false;
            // The Hashtable keys name the stored fields; the sort value stored under SOrder comes
            // from strStatItem.
            Hashtable HashValue = new Hashtable();
            HashValue.Add("subSysId", strSubSysID);
            HashValue.Add("sStatID", strSStatID);
            HashValue.Add("sItemID", strSItemID);
            HashValue.Add("sTitle", strSTitle);
            HashValue.Add("swhere", strWhere);
            HashValue.Add("sGroup", strGroup);
            HashValue.Add("SOrder", strStatItem);
            HashValue.Add("hospitalID", strHospitalID);
            return BLL.Stat.Stat_OBill.Insert_G_S_Stat_User(HashValue);
        }
        /// <summary>
        /// 定制故事 更新
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Update_G_S_Stat_User(string strSubSysID, string strSStatID, string strSItemID, string strSTitle, string strSelect, string strWhere, string strStatItem , string strGroup, string strHospitalID)
        {
            // This applies the same hospital check as the insert. Here strStatItem comes before
            // strGroup, the reverse of Insert_G_S_Stat_User, so each caller must follow its own
            // signature.
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return false;
            // Only the title, filter, grouping and sort are changed; the key fields go into the
            // WHERE fragments instead.
            Hashtable HashValue = new Hashtable();
            HashValue.Add("sTitle", strSTitle); 
            HashValue.Add("sWhere", strWhere);
            HashValue.Add("sgroup", strGroup);
            HashValue.Add("Sorder", strStatItem);
            // Four equality conditions identify the row. Each value is quoted and passed through
            // EscapeSql, so an item ID a'b becomes sItemID='a''b'.
            string[] strWhereSql = new string[4];
            strWhereSql[0] = "subSysId='" + EscapeSql(strSubSysID) + "'";
            strWhereSql[1] = "sStatID='" + EscapeSql(strSStatID) + "'";
            strWhereSql[2] = "sItemID='" + EscapeSql(strSItemID) + "'";
            strWhereSql[3] = "hospitalID='" + EscapeSql(strHospitalID) + "'";
            return BLL.Stat.Stat_OBill.Update_G_S_Stat_User(HashValue, strWhereSql);
        }

        /// <summary>
        /// 获取定制查询
        /// </summary>
        /// <param name="strSubSysId"></param>
        /// <param name="strStatID"></param>
        /// <param name="strItemID"></param>
        /// <param name="strHospitalID"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public DataTable Get_G_S_Stat_User(string strSubSysId, string strStatID, string strItemID, string strHospitalID)
        {
            // Returns null rather than an empty table when the hospital check fails; the BLL call
            // takes the hospital ID first, unlike this method's own parameter order.
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return null;
            //通过明细ID查服务器端G_S_Stat_User付过来的值
            return BLL.Stat.Stat_OBill.Get_G_S_Stat_User(strHospitalID, strSubSysId, strStatID, strItemID);
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSql(string strValue)
        {
            // Doubles every single quote so the value stays inside a quoted SQL literal, and turns
            // null into an empty string; for example, it's becomes it''s.
            return strValue == null ? "" : strValue.Replace("'", "''");
        }

    }
}
