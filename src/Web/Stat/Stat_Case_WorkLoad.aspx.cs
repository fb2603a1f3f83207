/*
 * Code-behind for an archiving-workload statistics page. It fills the condition controls on first
 * load and exposes AjaxPro methods that client script calls to read, save, update and delete saved
 * statistic definitions through Stat_OBill. Page_Load registers the class with AjaxPro and reads
 * the session hospital on every request, then seeds the defaults and hidden IDs only on the first
 * GET. Delete and Insert replace the caller's hospital ID with HisLogin.SessionHospitalID(), while
 * Update and Get check the caller's ID with IsSessionHospital and use it. This page binds no
 * fee-type list.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using BLL.Stat;
using BLL;

namespace Web.Stat
{
    public partial class Stat_Case_WorkLoad : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Registration runs on every request and before the session check, so the Ajax proxies
            // exist on every rendered page.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Stat_Case_WorkLoad));
            string strHospitalID = "";
            HisControl.HisLogin.ChkSession("");
            // A missing HospitalID session entry makes ToString throw NullReferenceException.
            strHospitalID = Session["HospitalID"].ToString();

            // Filling only on first load relies on view state keeping the items; the append-style
            // loops would duplicate them if run on a postback.
            if (!IsPostBack)
            {
                TXT_HospitalID.Text = strHospitalID;
                TitleTool1.Add("归档工作量统计", "");
                //显示报表条件默认日期
                TXT_StartDate.Text = DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd 00:00:00");
                // The time parts are literal text, giving midnight one month back through the end
                // of today; AddMonths clamps the 31st to a shorter month's last day.
                TXT_StopDate.Text = DateTime.Now.ToString("yyyy-MM-dd 23:59:59");
                Hidden_HospitalID.Value = strHospitalID;
                Hidden_SubSysId.Value = "MrCLAS";
                Hidden_SStatID.Value = "病案归档工作量";
                // The hidden subsystem and statistic values are set just above and read here, so
                // they must stay before this call.
                BindSItemID(Hidden_SubSysId.Value, Hidden_SStatID.Value, strHospitalID);
                BindDischargeType();
                BindDiagnosisType();                
            }
        }

        #region 删除记录
        /// <summary>
        /// 删除记录
        /// </summary>
        /// <param name="strSubSysId">子系统Id</param>
        /// <param name="strStatID">统计Id</param>
        /// <param name="strItemID">条件Id</param>
        /// <param name="strHospitalID">医院Id</param>
        /// <returns>是否删除成功</returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Delete_G_S_Stat_User(string strSubSysId, string strStatID, string strItemID, string strHospitalID)
        {
            // The argument is overwritten, so whatever hospital ID the client sends never reaches
            // Stat_OBill. A null session hospital returns false.
            strHospitalID = HisControl.HisLogin.SessionHospitalID();
            if (strHospitalID == null)
            {
                return false;
            }
            return Stat_OBill.Delete_G_S_Stat_User(strSubSysId, strStatID, strItemID, strHospitalID);
        }
        #endregion

        #region 插入记录
        /// <summary>
        /// 插入记录
        /// </summary>
        /// <param name="strSubSysID">子系统ID</param>
        /// <param name="strSStatID">统计</param>
        /// <param name="strSItemID">统计项</param>
        /// <param name="strSTitle">统计标题</param>
        /// <param name="strSelect">sql Select部分</param>
        /// <param name="strWhere">sql Where部分</param>
        /// <param name="strGroup">sql Group部分</param>
        /// <param name="strStatItem">sql Order部分</param>
        /// <param name="strHospitalID">医院ID</param>
        /// <returns>是否插入成功</returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Insert_G_S_Stat_User(string strSubSysID, string strSStatID, string strSItemID, string strSTitle, string strSelect, string strWhere, string strGroup, string strStatItem, string strHospitalID)
        {
            // The saved row always takes the session's hospital, and a null session hospital
            // returns false before any work is done.
            strHospitalID = HisControl.HisLogin.SessionHospitalID();
            if (strHospitalID == null)
            {
                return false;
            }
            // The FROM part is fixed; the client controls only the select, where, group and order
            // parts.
            string strSFrom="oDoct_Consultation";
            // A null select is stored as an empty string.
            if (strSelect == null)
            {
                strSelect = "";
            }
            // These key spellings differ in case from Update's keys; because Hashtable is
            // case-sensitive by default, edits must match what Stat_OBill reads.
            Hashtable hsvalue = new Hashtable();
            hsvalue.Add("subSysId", strSubSysID);
            hsvalue.Add("sStatID", strSStatID);
            hsvalue.Add("sItemID", strSItemID);
            hsvalue.Add("sTitle", strSTitle);
            hsvalue.Add("sSelect", strSelect);
            hsvalue.Add("sFrom", strSFrom);
            hsvalue.Add("swhere", strWhere);
            hsvalue.Add("sGroup", strGroup);
            hsvalue.Add("SOrder", strStatItem);
            hsvalue.Add("hospitalID", strHospitalID);

            return Stat_OBill.Insert_G_S_Stat_User(hsvalue);
        }
        #endregion

        #region 更新记录
        /// <summary>
        /// 更新纪录
        /// </summary>
        /// <param name="strSubSysID">子系统ID</param>
        /// <param name="strSStatID">统计</param>
        /// <param name="strSItemID">统计项</param>
        /// <param name="strSTitle">统计标题</param>
        /// <param name="strSelect">sql Select部分</param>
        /// <param name="strWhere">sql Where部分</param>
        /// <param name="strGroup">sql Group部分</param>
        /// <param name="strStatItem">sql Order部分</param>
        /// <param name="strHospitalID">医院ID</param>
        /// <returns>是否更新成功</returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Update_G_S_Stat_User(string strSubSysID, string strSStatID, string strSItemID, string strSTitle, string strSelect, string strWhere, string strStatItem, string strGroup, string strHospitalID)
        {
            // Unlike Delete and Insert, this method keeps the caller's hospital ID once the check
            // passes. Note that strStatItem comes before strGroup in the parameter list.
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return false;
            Hashtable hsvalue = new Hashtable();
            hsvalue.Add("sTitle", strSTitle);
            hsvalue.Add("sSelect", strSelect);
            hsvalue.Add("sWhere", strWhere);
            hsvalue.Add("sgroup", strGroup);
            hsvalue.Add("Sorder", strStatItem);
            string[] strPara;
            // The four quoted equality fragments select the row; a null value becomes an empty
            // literal, for example hospitalID=''.
            strPara = new string[4];
            strPara[0] = "subSysId='" + EscapeSql(strSubSysID) + "'";
            strPara[1] = "sStatID='" + EscapeSql(strSStatID) + "'";
            strPara[2] = "sItemID='" + EscapeSql(strSItemID) + "'";
            strPara[3] = "hospitalID='" + EscapeSql(strHospitalID) + "'";
            return Stat_OBill.Update_G_S_Stat_User(hsvalue, strPara);
        }
        #endregion

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="strValue">字符串值</param>
        /// <returns>转义后的字符串</returns>
        private static string EscapeSql(string strValue)
        {
            // Each quote is doubled, so x'y becomes x''y; null passes through unchanged.
            return strValue == null ? null : strValue.Replace("'", "''");
        }

        #region 根据条件获取保存的报表信息
        /// <summary>
        /// 根据条件获取保存的报表信息
        /// </summary>
        /// <param name="strSubSysId">子系统Id</param>
        /// <param name="strStatID">统计Id</param>
        /// <param name="strItemID">条件Id</param>
        /// <param name="strHospitalID">医院ID</param>
        /// <returns>DataTable返回统计信息</returns>       
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public DataTable Get_G_S_Stat_User(string strSubSysId, string strStatID, string strItemID, string strHospitalID)
        {
            // A failed check returns null, not an empty table; Stat_OBill takes the hospital ID
            // first.
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return null;
            return Stat_OBill.Get_G_S_Stat_User(strHospitalID, strSubSysId, strStatID, strItemID);
        }
        #endregion
 
        /// <summary>
        /// 加载出院类型下拉
        /// </summary>
        private void BindDischargeType()
        {
            DataTable dtDischargeType = Stat_IDoct.GetDischargeType();
            // A null or empty table leaves the markup items alone.
            if (dtDischargeType != null && dtDischargeType.Rows.Count > 0)
            {
                for (int i = 0; i < dtDischargeType.Rows.Count; i++)
                {
                    // The item is appended with the type name as both text and value.
                    this.DDL_Conditions_DischargeType.Items.Insert(this.DDL_Conditions_DischargeType.Items.Count, new ListItem(dtDischargeType.Rows[i]["DischargeTypeName"].ToString(), dtDischargeType.Rows[i]["DischargeTypeName"].ToString()));
                }
            }
        }

        /// <summary>
        /// 加载统计项
        /// </summary>
        /// <param name="strSubSysId">子系统Id</param>
        /// <param name="strSStatID">统计</param>
        /// <param name="strHospitalID">医院ID</param>
        private void BindSItemID(string strSubSysId, string strSStatID, string strHospitalID)
        {
            DataTable dtSItemID = Stat_OBill.Get_SItemIDFrom_G_S_Stat_User(strSubSysId, strSStatID, strHospitalID);
            if (dtSItemID != null && dtSItemID.Rows.Count > 0)
            {
                for (int i = 0; i < dtSItemID.Rows.Count; i++)
                {
                    // The saved item IDs serve as both text and value.
                    this.DDL_SItemID.Items.Insert(this.DDL_SItemID.Items.Count, new ListItem(dtSItemID.Rows[i]["SItemID"].ToString(), dtSItemID.Rows[i]["SItemID"].ToString()));
                }
            }
        }

        /// <summary>
        /// 加载诊断类型
        /// </summary>
        private void BindDiagnosisType()
        {   
            DataTable dtDiagnosisType = BLL.BLL.GetDiagnosisType();
            if (dtDiagnosisType != null && dtDiagnosisType.Rows.Count > 0)
            {
                for (int i = 0; i < dtDiagnosisType.Rows.Count; i++)
                {
                    // This list displays the name but posts DiagTypeCode as its value.
                    this.ddlDiagnosisType.Items.Insert(this.ddlDiagnosisType.Items.Count,
                        new ListItem(dtDiagnosisType.Rows[i]["DiagTypeName"].ToString(), dtDiagnosisType.Rows[i]["DiagTypeCode"].ToString()));
                }
            }
        }
    }
}
