/*
 * Builds the condition form for the inpatient transfusion statistic and serves AJAX calls that
 * read and maintain saved statistic definitions in the G_S_Stat_User settings table. Page_Load
 * checks the login and reads ConfigFlag and SItemID from the query string. On the first request
 * only, it fills the date range, the hidden key fields and every condition dropdown from BLL
 * lookups. The hidden fields hold the hospital ID, subsystem "iDOCT" and statistic "病人输血", which
 * are also the filter used to list saved statistic items. Each AJAX method checks the supplied
 * hospital ID with IsSessionHospital before calling BLL.Stat.Stat_OBill, and returns false or null
 * when the check fails.
 */
using System;
using System.Collections;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data;

namespace Web.Stat
{
    public partial class Stat_IDoct_Pat_Transfusion : System.Web.UI.Page
    {
        #region 全局变量
        /// <summary>
        /// 非html绑定控件使用
        /// </summary>
        public string ConfigFlag = "1";
        /// <summary>
        /// Stays empty unless the request carries an SItemID query value.
        /// </summary>
        public string SItemID = "";
        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            // Registration runs on every request, postbacks included, so the page's AjaxMethod
            // members stay callable from script.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Stat_IDoct_Pat_Transfusion));//注册Ajax
            string strHospitalID = "";
            HisControl.HisLogin.ChkSession("");  //判断登录状态
            // Set to "1" first so the hidden field ends at "1" whenever the query string has no
            // ConfigFlag, even though the ConfigFlag field itself is then null.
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
            strHospitalID = Session["HospitalID"].ToString(); //当前医院ID
            // Defaults and dropdown items are set only on the first request; because each Bind
            // method appends rather than replaces, running them again would duplicate every entry.
            if (!IsPostBack)
            {
                TXT_HospitalID.Text = strHospitalID;//设置医院ID框中值为当前医院ID
                TitleTool1.Add("住院病人输血统计", "");
                DateTime date1;
                // The range starts at midnight on the 1st of the current month and ends at the
                // current time; a request on the 17th at 14:05 gives the 1st at 00:00:00 through
                // the 17th at 14:05.
                date1 = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                TXT_StartDate.Text = date1.ToString("yyyy-MM-dd HH:mm:ss");
                TXT_StopDate.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                //隐藏域值
                Hidden_HospitalID.Value = strHospitalID;
                // These two keys, together with the hospital ID, are the filter BindSItemID uses
                // to list saved statistic items.
                Hidden_SubSysId.Value = "iDOCT";
                Hidden_SStatID.Value = "病人输血";
                //统计项下拉框
                BindSItemID(Hidden_SubSysId.Value, Hidden_SStatID.Value, strHospitalID);
                //病人类型(费用类型)下拉框
                BindG_S_FeeType(strHospitalID);
                //职业下拉框
                BindOccupation();
                //入院类型
                BindAdmissionType();
                //入院病情
                BindADMIllnessState();
                //入院目的
                BindAdmissionAim();
                //出院方式
                BindDischargeType();
                //输血类型
                BindTransfusionType();
            }
        }

        #region 让用户设置统计数据的条件区域

        /// <summary>
        /// 绑定输血类型
        /// </summary>
        private void BindTransfusionType()
        {
            // Inserting at Items.Count appends, so new entries follow any items already in the
            // list; a null or empty table leaves the list unchanged. The BloodType column is used
            // for both the text and the value.
            DataTable dt = BLL.Stat.Stat_IDoct.GetTransfusionType();
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DDL_Conditions_TransfusionType.Items.Insert(DDL_Conditions_TransfusionType.Items.Count,
                                                                 new ListItem(dt.Rows[i]["BloodType"].ToString(),
                                                                 dt.Rows[i]["BloodType"].ToString()));
                }
            }

        }

        /// <summary>
        /// 绑定出院方式
        /// </summary>
        private void BindDischargeType()
        {
            // Same append pattern as BindTransfusionType, with DischargeTypeName as both text and
            // value.
            DataTable dt = BLL.Stat.Stat_IDoct.GetDischargeType();
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DDL_Conditions_DischargeType.Items.Insert(DDL_Conditions_DischargeType.Items.Count,
                                                                 new ListItem(dt.Rows[i]["DischargeTypeName"].ToString(),
                                                                 dt.Rows[i]["DischargeTypeName"].ToString()));
                }
            }
        }

        /// <summary>
        /// 绑定入院目的
        /// </summary>
        private void BindAdmissionAim()
        {
            // Same append pattern, with AdmissionAimName as both text and value.
            DataTable dt = BLL.Stat.Stat_IDoct.GetAdmissionAim();
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DDL_Conditions_AdmissionAim.Items.Insert(DDL_Conditions_AdmissionAim.Items.Count,
                                                                 new ListItem(dt.Rows[i]["AdmissionAimName"].ToString(),
                                                                 dt.Rows[i]["AdmissionAimName"].ToString()));
                }
            }
        }
        /// <summary>
        /// 绑定入院病情
        /// </summary>
        private void BindADMIllnessState()
        {
            // Same append pattern, with IllnessStateName as both text and value.
            DataTable dt = BLL.Stat.Stat_IDoct.GetADMIllnessState();
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DDL_Conditions_ADMIllnessState.Items.Insert(DDL_Conditions_ADMIllnessState.Items.Count,
                                                                 new ListItem(dt.Rows[i]["IllnessStateName"].ToString(),
                                                                 dt.Rows[i]["IllnessStateName"].ToString()));
                }
            }
        }
        /// <summary>
        /// 绑定入院类型
        /// </summary>
        private void BindAdmissionType()
        {
            // Same append pattern, with the AdmissionType column as both text and value.
            DataTable dt = BLL.Stat.Stat_IDoct.GetAdmissionType();
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DDL_Conditions_AdmissionType.Items.Insert(DDL_Conditions_AdmissionType.Items.Count,
                                                                 new ListItem(dt.Rows[i]["AdmissionType"].ToString(),
                                                                 dt.Rows[i]["AdmissionType"].ToString()));
                }
            }
        }
        /// <summary>
        /// 绑定职业下拉框
        /// </summary>
        private void BindOccupation()
        {
            // Unlike the other condition lists, text and value differ here: OccupationName is
            // shown, while OccupationCode is what the selected item submits.
            DataTable dtTable = BLL.Stat.Stat_IDoct.GetOccupation();
            if (dtTable != null && dtTable.Rows.Count > 0)
            {
                for (int i = 0; i < dtTable.Rows.Count; i++)
                {
                    DDL_Conditions_Occupation.Items.Insert(DDL_Conditions_Occupation.Items.Count,
                                                                 new ListItem(dtTable.Rows[i]["OccupationName"].ToString(),
                                                                 dtTable.Rows[i]["OccupationCode"].ToString()));
                }
            }
        }

        /// <summary>
        /// 绑定自定义统计项下拉选项
        /// </summary>
        /// <param name="strSubSysId"></param>
        /// <param name="strSStatID"></param>
        /// <param name="strHospitalID"></param>
        private void BindSItemID(string strSubSysId, string strSStatID, string strHospitalID)
        {
            // Lists the saved statistic items for this subsystem, statistic and hospital; SItemID
            // serves as both text and value, so each row becomes one entry.
            DataTable dtTable = BLL.Stat.Stat_OBill.Get_SItemIDFrom_G_S_Stat_User(strSubSysId, strSStatID, strHospitalID);
            if (dtTable != null && dtTable.Rows.Count > 0)
            {
                for (int i = 0; i < dtTable.Rows.Count; i++)
                {
                    DDL_SItemID.Items.Insert(DDL_SItemID.Items.Count, new ListItem(dtTable.Rows[i]["SItemID"].ToString(), dtTable.Rows[i]["SItemID"].ToString()));
                }
            }
        }


        /// <summary>
        /// 绑定病人类型下拉框数据源
        /// </summary>
        /// <param name="strHospitalID">医院ID</param>
        private void BindG_S_FeeType(string strHospitalID)
        {
            // Only the first table of the returned DataSet is read, and FeeType is used as both
            // text and value.
            DataSet ds = BLL.Admin.Person.Get_G_B_Fee_Type(strHospitalID);
            if (ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
            {
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    DDL_Conditions_FeeType.Items.Insert(DDL_Conditions_FeeType.Items.Count,
                                                                 new ListItem(ds.Tables[0].Rows[i]["FeeType"].ToString(),
                                                                 ds.Tables[0].Rows[i]["FeeType"].ToString()));
                }
            }
        }

        #endregion

        #region 自定义统计方法
        //【Define_Stat.aspx】
        // 从设置表 G_S_Stat_User 删除一条记录
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Delete_G_S_Stat_User(string strSubSysId, string strStatID, string strItemID, string strHospitalID)
        {
            // Returns false without calling the BLL delete when IsSessionHospital rejects the
            // supplied hospital ID.
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return false;
            return BLL.Stat.Stat_OBill.Delete_G_S_Stat_User(strSubSysId, strStatID, strItemID, strHospitalID);
        }
        //【Define_Stat.aspx】
        // 从设置表 G_S_Stat_User 插入一条记录   
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Insert_G_S_Stat_User(string strSubSysID, string strSStatID, string strSItemID, string strSTitle, string strSelect, string strWhere, string strGroup, string strStatItem, string strHospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return false;
            // A null select clause is stored as an empty string; the other arguments go into the
            // Hashtable as given.
            strSelect = strSelect == null ? "" : strSelect;
            // sFrom is fixed here rather than taken from the caller.
            string strTable = "oDoct_Consultation";
            // The keys name the columns to write; the whole Hashtable is handed to the BLL insert,
            // and its success flag is returned unchanged.
            Hashtable nstrKeyValues = new Hashtable();
            nstrKeyValues.Add("subSysId", strSubSysID);
            nstrKeyValues.Add("sStatID", strSStatID);
            nstrKeyValues.Add("sItemID", strSItemID);
            nstrKeyValues.Add("sTitle", strSTitle);
            nstrKeyValues.Add("sSelect", strSelect);
            nstrKeyValues.Add("sFrom", strTable);
            nstrKeyValues.Add("swhere", strWhere);
            nstrKeyValues.Add("sGroup", strGroup);
            nstrKeyValues.Add("SOrder", strStatItem);
            nstrKeyValues.Add("hospitalID", strHospitalID);
            return BLL.Stat.Stat_OBill.Insert_G_S_Stat_User(nstrKeyValues);
        }
        //【Define_Stat.aspx】
        // 从设置表 G_S_Stat_User 更新一条记录   
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Update_G_S_Stat_User(string strSubSysID, string strSStatID, string strSItemID, string strSTitle, string strSelect, string strWhere, string strStatItem, string strGroup, string strHospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return false;
            // Only the title, select, where, group and order values are written; the four key
            // columns are matched, not changed.
            Hashtable nstrKeyValues = new Hashtable();
            nstrKeyValues.Add("sTitle", strSTitle);
            nstrKeyValues.Add("sSelect", strSelect);
            nstrKeyValues.Add("sWhere", strWhere);
            nstrKeyValues.Add("sgroup", strGroup);
            nstrKeyValues.Add("Sorder", strStatItem);

            // Each condition is a literal SQL fragment, so every value passes through SqlQuote
            // first; for example, an item ID of a'b becomes sItemID='a''b'.
            string[] nstrIdentifyConditions = { "subSysId='" + SqlQuote(strSubSysID) + "'", "sStatID='" + SqlQuote(strSStatID) + "'", "sItemID='" + SqlQuote(strSItemID) + "'", "hospitalID='" + SqlQuote(strHospitalID) + "'" };
            return BLL.Stat.Stat_OBill.Update_G_S_Stat_User(nstrKeyValues, nstrIdentifyConditions);
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlQuote(string value)
        {
            // Doubling each single quote keeps the value inside its quoted SQL literal; null
            // becomes an empty string, so a null key matches ''.
            return value == null ? "" : value.Replace("'", "''");
        }

        //【Choose_Stat.aspx】
        // 从设置表 G_S_Stat_User 得到一条记录   
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public DataTable Get_G_S_Stat_User(string strSubSysId, string strStatID, string strItemID, string strHospitalID)
        {
            // Returns null rather than an empty table when the check fails; the BLL call takes the
            // hospital ID first, unlike this method's own parameter order.
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return null;
            return BLL.Stat.Stat_OBill.Get_G_S_Stat_User(strHospitalID, strSubSysId, strStatID, strItemID);
        }
        #endregion
    }
}
