/*
 * Builds the query page for stock-out statistics including returns. Each request registers the
 * class with AjaxPro and reads ConfigFlag and SItemID from the query string. The first load sets
 * the month-to-date range, the hidden keys (hospital, DRUG, 药品出库) and the drop-downs for
 * department, presets, stock-out class, drug attributes, store house and essential-drug flag. The
 * AjaxMethod members insert, update, delete and read saved presets through Stat_OBill, and each
 * returns false or null unless HisLogin.IsSessionHospital accepts the supplied hospital ID. Unlike
 * the dispensing page, there is no access lookup, and the stock-out class list gets an extra 科室返库
 * entry.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using AjaxPro;
using BLL.Stat;
using System.Collections;
using BLL.Admin;
using HisControl;
namespace Web.Stat
{
    public partial class Stat_Drug_Export2 : System.Web.UI.Page
    {
         #region 全局变量
        /// <summary>
        /// Page_Load overwrites this with the ConfigFlag query value on every request, so it is
        /// null when that parameter is missing; HidConfigFlag then keeps "1".
        /// </summary>
        public string ConfigFlag = "1";
        /// <summary>
        /// Set only when the query string carries SItemID; otherwise it stays empty.
        /// </summary>
        public string SItemID = "";

        #endregion
        #region 页面事件
        /// <summary>
        /// 界面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {



            //通过Ajax控件向前台注册类型
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Stat_Drug_Export2));
            // The session check comes before the HospitalID read below, which calls ToString with
            // no null test.
            HisControl.HisLogin.ChkSession("");

            HidConfigFlag.Value = "1";
            ConfigFlag = Request.QueryString["ConfigFlag"];
            if(ConfigFlag!=null)
            {
                HidConfigFlag.Value = ConfigFlag.ToString();
            }
            if(Request.QueryString["SItemID"]!=null)
            {
                SItemID = Request.QueryString["SItemID"].ToString();
            }

          

            //医院标识
            string strHospitalID = "";
            strHospitalID = Session["HospitalID"].ToString();
            // Binding happens only on the first load; on postbacks the lists by default come back
            // from view state, and binding again would append every item a second time.
            if (!IsPostBack)
            {
                //初始化抬头
                TitleTool1.Add("药品出库统计[包含返库]", "");
                //初始化查询日期
                DateTime varToday;
                // The range starts on the first of the current month at 00:00:00 and ends today at
                // 23:59:59.
                varToday = new DateTime(DateTime.Now.Year, System.DateTime.Now.Month, 1);
                TB_StartDate.Text = varToday.ToString("yyyy-MM-dd HH:mm:ss");
                TB_StopDate.Text = System.DateTime.Now.ToString("yyyy-MM-dd 23:59:59");

                //初始化参数
                Hidden_HospitalID.Value = strHospitalID;
                // Hidden_HospitalID was assigned just above. BindStockDept queries departments
                // using that hidden value, not its parameter, and BindSItemID reads these two
                // hidden keys, so all three must be set before the binds.
                Hidden_SubSysId.Value = "DRUG";
                Hidden_SStatID.Value = "药品出库";


                
                //出库科室
                BindStockDept(strHospitalID);
                BindSItemID(Hidden_SubSysId.Value, Hidden_SStatID.Value, strHospitalID);
                //出库类别
                BindImportClass(strHospitalID);
                //药品类别
                BindDrugClass();
                //药理分类
                BindPharmacology(strHospitalID);
                //毒理分类
                BindToxin(strHospitalID);
                //剂型
                BindDrugForm(strHospitalID);
                BindStoreHouse(strHospitalID);

				//加载基药目录
			BindEssentialFlag();
            }

        }
       /// <summary>
       /// Binds the whole Get_EssentialFlag table through the "text" and "value" columns, then puts
       /// the empty 请选择 entry first so it is the default selection.
       /// </summary>
       public void BindEssentialFlag()
        {
        DataTable dt = BLL.Drug.Drug_System.Get_EssentialFlag();
        DDL_Essentialflag.DataSource = dt;
        DDL_Essentialflag.DataTextField = "text";
        DDL_Essentialflag.DataValueField = "value";
        DDL_Essentialflag.DataBind();
        DDL_Essentialflag.Items.Insert(0, new ListItem("请选择", ""));
        }

        /// <summary>
        /// 加载科室
        /// </summary>
        private void BindStockDept(string strHospitalID)
        {
            string strSubSysId = "";
            // Flag decides whether the department list depends on the user's rights or lists every
            // department.
            if (Request.QueryString["Flag"] != null)
            {
                strSubSysId = Request.QueryString["Flag"].ToString();
                BLL.Admin.UserPower objPower1 = new BLL.Admin.UserPower();
                string strAccountID1 = "";
                if (Session["AccountID"] != null)
                {
                    strAccountID1 = Session["AccountID"].ToString().Trim();
                }

                // Only the presence of the comma-bounded ",科室统计," entry in the returned rights
                // string matters; an entry without a comma on each side does not match.
                string rs = objPower1.getSysRights(strAccountID1, strSubSysId, strHospitalID);
                // With the 科室统计 right, every department is listed, and the empty 请选择 entry is
                // added only here, and only when rows came back.
                if (rs.IndexOf(",科室统计," ) >= 0)
                {
                    DataTable dt = BLL.Stat.Stat_Drug.Get_StockDept(Hidden_HospitalID.Value);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            DDL_StockDept.Items.Insert(DDL_StockDept.Items.Count, new ListItem(dt.Rows[i]["deptname"].ToString(), dt.Rows[i]["deptid"].ToString()));
                        }
                        DDL_StockDept.Items.Insert(0, new ListItem("请选择", ""));
                    }
                }
                else
                {
                    // Without that right, only the session's own department is offered, with no
                    // placeholder, so a DropDownList shows it selected by default.
                    DDL_StockDept.Items.Insert(DDL_StockDept.Items.Count, new ListItem(Session["DeptName"].ToString(), Session["DeptID"].ToString()));
                }
            }
            else
            {
                // Without Flag, every department from Get_StockDept is listed with no placeholder,
                // so the first department is the default selection.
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
        /// 加载药房
        /// </summary>
        /// <param name="strHospitalID"></param>
        private void BindStoreHouse(string strHospitalID)
        {
            //DDL_Conditions_StoreHouse
            DataTable dt = BLL.Stat.Stat_Drug.Get_StoreHouse(strHospitalID);
            // StoreHouse serves as both text and value; rows are appended in table order, and no
            // placeholder is added.
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DDL_Conditions_StoreHouse.Items.Insert(DDL_Conditions_StoreHouse.Items.Count, new ListItem(dt.Rows[i]["StoreHouse"].ToString(), dt.Rows[i]["StoreHouse"].ToString()));
                }
            }
        }
        /// <summary>
        /// 加载剂型
        /// </summary>
        /// <param name="strHospitalID"></param>
        private void BindDrugForm(string strHospitalID)
        {
            //DDL_Conditions_DrugForm
            DataTable dt = BLL.Stat.Stat_Drug.Get_DrugForm(strHospitalID);
            // The form, toxin, pharmacology and drug-class lists each append rows with the name as
            // text and the code as value, add no placeholder, and stay unchanged when the table is
            // null or empty.
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DDL_Conditions_DrugForm.Items.Insert(DDL_Conditions_DrugForm.Items.Count, new ListItem(dt.Rows[i]["formname"].ToString(), dt.Rows[i]["formcode"].ToString()));
                }
            }
        }
        /// <summary>
        /// 加载毒理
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
        /// 加载药理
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
        /// 药品类型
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
        /// 加载厂家
        /// </summary>
        /// <param name="strHospitalID"></param>
        private void BindManufacturer(string strHospitalID)
        {
            //OUT_Stock_OBill--SiteID
            DataTable dt = BLL.Stat.Stat_Drug.Get_Manufacturer(strHospitalID);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                }
            }
        }
        /// <summary>
        /// 加载出入库类型
        /// </summary>
        /// <param name="strHospitalID"></param>
        private void BindImportClass(string strHospitalID)
        {
          //新增返库
            DataTable dt = BLL.Stat.Stat_Drug.Get_ExportClass(strHospitalID);
            //IN_Stock_BILL--ImportClass
            if (dt != null && dt.Rows.Count > 0)
            {
                // Every export class except 药库返厂 is listed, with its name as both text and value;
                // a class that appears in several rows is listed several times.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (dt.Rows[i]["ExportClass"].ToString() != "药库返厂")
                    {
                        DDL_Conditions_ImportClass.Items.Insert(DDL_Conditions_ImportClass.Items.Count, new ListItem(dt.Rows[i]["ExportClass"].ToString(), dt.Rows[i]["ExportClass"].ToString()));
                    }
                }
            }
            // 科室返库 is appended after the loop even when the lookup returned nothing, so it is
            // always the last entry; for example, rows A, 药库返厂, B give A, B, 科室返库.
            DDL_Conditions_ImportClass.Items.Insert(DDL_Conditions_ImportClass.Items.Count, new ListItem("科室返库","科室返库"));
        }
        /// <summary>
        /// 加载定制故事
        /// </summary>
        private void BindSItemID(string strSubSysId, string strSStatID, string strHospitalID)
        {
            // Loads the preset IDs saved under the given subsystem, statistic and hospital, using
            // each ID as both text and value, with no placeholder.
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
        /// 定制故事 删除
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Delete_G_S_Stat_User(string strSubSysId, string strStatID, string strItemID, string strHospitalID)
        {
           // The hospital ID supplied by the caller is checked first and then used to scope the
           // delete, whereas the dispensing page takes it from the session instead.
           if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return false;
           return BLL.Stat.Stat_OBill.Delete_G_S_Stat_User(strSubSysId, strStatID, strItemID, strHospitalID);
        }
        /// <summary>
        /// 定制故事 插入
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Insert_G_S_Stat_User(string strSubSysID, string strSStatID, string strSItemID, string strSTitle, string strSelect, string strWhere, string strGroup, string strStatItem, string strHospitalID)
        {
            // Returns false unless IsSessionHospital accepts the supplied hospital ID; that same
            // ID is stored with the preset.
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return false;
            // The Hashtable keys name the stored fields; the sort value under SOrder comes from
            // strStatItem.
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
        public bool Update_G_S_Stat_User(string strSubSysID, string strSStatID, string strSItemID, string strSTitle, string strSelect, string strWhere , string strStatItem, string strGroup, string strHospitalID)
        {
            // The parameter order here puts strStatItem before strGroup, the reverse of
            // Insert_G_S_Stat_User, so callers must match each signature separately.
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return false;
            // Only the title, filter, grouping and sort are updated; the four key fields select
            // the row through the WHERE fragments.
            Hashtable HashValue = new Hashtable();
            HashValue.Add("sTitle", strSTitle);
            HashValue.Add("sWhere", strWhere);
            HashValue.Add("sgroup", strGroup);
            HashValue.Add("Sorder", strStatItem);
            // Each key value is quoted and passed through EscapeSql, so a subsystem ID a'b becomes
            // subSysId='a''b'; a null value becomes an empty string literal.
            string [] strWhereSql = new string[4];
            strWhereSql[0] = "subSysId='" + EscapeSql(strSubSysID) + "'";
            strWhereSql[1] = "sStatID='" + EscapeSql(strSStatID) + "'";
            strWhereSql[2] = "sItemID='" + EscapeSql(strSItemID) + "'";
            strWhereSql[3] = "hospitalID='" + EscapeSql(strHospitalID) + "'";
            return BLL.Stat.Stat_OBill.Update_G_S_Stat_User(HashValue, strWhereSql);
        }
        /// <summary>
        /// 获取定制查询
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public DataTable Get_G_S_Stat_User(string strSubSysId, string strStatID, string strItemID, string strHospitalID)
        {
            // Returns null instead of an empty table when the hospital check fails; the BLL call
            // takes the hospital ID as its first argument.
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return null;
            //通过明细ID查服务器端G_S_Stat_User付过来的值
            return BLL.Stat.Stat_OBill.Get_G_S_Stat_User(strHospitalID, strSubSysId, strStatID, strItemID);
        }
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSql(string strValue)
        {
            // Doubles each single quote so the value stays inside its quoted literal, and returns
            // an empty string for null; for example, it's becomes it''s.
            return strValue == null ? "" : strValue.Replace("'", "''");
        }
        #endregion
    }
}
