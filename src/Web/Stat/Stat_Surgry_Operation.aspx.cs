/*
 * Serves the surgery statistics page and its saved report configurations. Page_Load checks the
 * session, records the ConfigFlag and SItemID query values, and registers the class with AjaxPro.
 * On the first request only, it sets the title, hospital, default date range and hidden keys, then
 * fills the config, fee type, blood bank doctor, nurse, anaesthesia method, anaesthesia doctor,
 * grade and department dropdowns from BLL lookups. Each bind method appends its rows after
 * whatever items the list already holds. The four AjaxMethod members delete, insert, update or
 * read G_S_Stat_User rows through Stat_OBill, but only after IsSessionHospital accepts the
 * hospital ID sent from the page.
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
using System.Web.Services;
using AjaxPro;
using BLL.Stat;
using BLL.Admin;

namespace Web.Stat
{
    public partial class Stat_Surgry_Operation : System.Web.UI.Page
    {
        /// <summary>
        /// Page_Load overwrites this with the ConfigFlag query value, so it becomes null, not "1",
        /// when the parameter is absent.
        /// </summary>
        public String ConfigFlag = "1";
        public String SItemID = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            HisControl.HisLogin.ChkSession("");
            // The hidden field starts as "1" and changes only when ConfigFlag is supplied; for
            // example, ?ConfigFlag=0 leaves "0" in it.
            HidConfigFlag.Value = "1";
            ConfigFlag = Request.QueryString["ConfigFlag"];
            if (ConfigFlag != null)
            {
                HidConfigFlag.Value = ConfigFlag.ToString();
            }
            // SItemID stays empty unless the query string carries one.
            if (Request.QueryString["SItemID"] != null)
            {
                SItemID = Request.QueryString["SItemID"].ToString();
            }
            // Runs on every request, postbacks included, so AjaxPro emits the client proxies for
            // the AjaxMethod members below.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Stat_Surgry_Operation));
            string strHospitalID = "";
            // This is read before the IsPostBack test, so a missing HospitalID session key throws
            // NullReferenceException on postbacks as well as on the first load.
            strHospitalID = Session["HospitalID"].ToString();
            
            // Everything below runs on the first GET only. On postback the dropdowns keep their
            // items, and the text boxes keep the user's edits, through view state; binding again
            // would append duplicate items, because every bind method inserts at the end.
            if (!IsPostBack)
            {
                txt_HospitalID.Text = strHospitalID;
                TitleTool1.Add("手术统计", "");
                DateTime dt = DateTime.Now;
                // The start is the first of the current month at midnight, and the stop is today
                // with an end-of-day time written into the format. For example, on the 17th at
                // 14:05 the range is day 1 00:00:00 to day 17 23:59:59.
                DateTime begin_dt = new DateTime(dt.Year, DateTime.Now.Month, 1);
                txt_StartDate.Text = begin_dt.ToString("yyyy-MM-dd HH:mm:ss");
                txt_StopDate.Text = DateTime.Now.ToString("yyyy-MM-dd 23:59:59");
                // The hidden hospital, subsystem and statistic values are the keys the page works
                // with when it lists and saves configs.
                hid_HospitalID.Value = strHospitalID;
                hid_SubSysId.Value = "SURGRY";
                hid_SStatID.Value = "手术";
                // BindSItemID reads the hidden field values set just above, so they must be
                // assigned before this call.
                BindSItemID(hid_SubSysId.Value, hid_SStatID.Value,strHospitalID);
                //绑定费别
                BindG_S_FeeType(strHospitalID);
                //绑定血库值班医生
                DataBindBloodDoctor(strHospitalID);
                //绑定手术护士
                DataBindNurse(strHospitalID);
                //绑定麻醉方法
                DataBindAnaesthesiamethod();
                //绑定麻醉医生
                DataBindAnesthesiaDoctor(strHospitalID);
                //绑定手术等级
                DataBindOperationGrade();
                //绑定手术科室
                DataBindOperationDept(strHospitalID);
            }
        }

        #region 绑定方法

        /// <summary>
        /// 绑定手术级别
        /// </summary>
        private void DataBindOperationGrade()
        {
            // Text and value are both the OperationGrade column. A null or empty table leaves the
            // list unchanged.
            DataTable dt = Stat_Surgry.GetOperationGrade();
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Inserting at Items.Count appends, so any items already in the list stay
                    // ahead of the database rows.
                    ddl_OperationGrade.Items.Insert(ddl_OperationGrade.Items.Count, new ListItem(dt.Rows[i]["OperationGrade"].ToString(), dt.Rows[i]["OperationGrade"].ToString()));
                }
            }
        }

        /// <summary>
        /// 绑定麻醉医师
        /// </summary>
        /// <param name="strHospitalID"></param>
        private void DataBindAnesthesiaDoctor(string strHospitalID)
        {
            // Shows each doctor's name and submits the workerID. A null or empty table adds
            // nothing.
            DataTable dt = Stat_Surgry.Get_AnesthesiaDoctor(strHospitalID);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    ddl_AnesthesiaDoctor.Items.Insert(ddl_AnesthesiaDoctor.Items.Count, new ListItem(dt.Rows[i]["name"].ToString(), dt.Rows[i]["workerID"].ToString()));
                }
            }
        }

        /// <summary>
        ///绑定麻醉方法
        /// </summary>
        private void DataBindAnaesthesiamethod()
        {
            // Text and value are both the Anaesthesiamethod column, so the selected method text
            // itself is what gets submitted.
            DataTable dt = Stat_Surgry.Get_Anaesthesiamethod();
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    ddl_AnesthesiaMethod.Items.Insert(ddl_AnesthesiaMethod.Items.Count, new ListItem(dt.Rows[i]["Anaesthesiamethod"].ToString(), dt.Rows[i]["Anaesthesiamethod"].ToString()));
                }
            }
        }

        /// <summary>
        /// 绑定手术护士
        /// </summary>
        /// <param name="strHospitalID"></param>
        private void DataBindNurse(string strHospitalID)
        {
            // Shows each nurse's name and submits the workerID, appending after existing items.
            DataTable dt = Stat_Surgry.Get_OperationNurse(strHospitalID);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    ddl_Nurse.Items.Insert(ddl_Nurse.Items.Count, new ListItem(dt.Rows[i]["name"].ToString(), dt.Rows[i]["workerID"].ToString()));
                }
            }
        }

        /// <summary>
        /// 绑定手术科室
        /// </summary>
        /// <param name="strHospitalID"></param>
        private void DataBindOperationDept(string strHospitalID)
        {
            // Shows the department name and submits the deptcode, keeping the row order returned
            // by GetOperationDept.
            DataTable dt = Stat_Surgry.GetOperationDept(strHospitalID);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                ddl_OperationDept.Items.Insert(ddl_OperationDept.Items.Count, new ListItem(dt.Rows[i]["deptname"].ToString(), dt.Rows[i]["deptcode"].ToString()));
            }
        }

        /// <summary>
        /// 绑定血库值班医生
        /// </summary>
        /// <param name="strHospitalID"></param>
        private void DataBindBloodDoctor(string strHospitalID)
        {
            // Shows each doctor's name and submits the workerID. A null or empty table adds
            // nothing.
            DataTable dt = Stat_Surgry.Get_BloodDoctor(strHospitalID);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    ddl_BloodDoctor.Items.Insert(ddl_BloodDoctor.Items.Count, new ListItem(dt.Rows[i]["name"].ToString(), dt.Rows[i]["workerID"].ToString()));
                }
            }
        }

        /// <summary>
        /// 绑定SItemID
        /// </summary>
        /// <param name="strSubSysId"></param>
        /// <param name="strSStatID"></param>
        /// <param name="strHospitalID"></param>
        private void BindSItemID(string strSubSysId, string strSStatID, string strHospitalID)
        {
            // This is the same lookup the billing page uses, keyed here by the SURGRY subsystem
            // and the surgery statistic id, so only this report's configs are listed. SItemID is
            // both text and value.
            DataTable dt = Stat_OBill.Get_SItemIDFrom_G_S_Stat_User(strSubSysId, strSStatID, strHospitalID);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    ddl_SItemID.Items.Insert(ddl_SItemID.Items.Count, new ListItem(dt.Rows[i]["SItemID"].ToString(), dt.Rows[i]["SItemID"].ToString()));
                }
            }

        }

        /// <summary>
        /// 绑定费别
        /// </summary>
        /// <param name="strHospitalID"></param>
        private void BindG_S_FeeType(string strHospitalID)
        {
            // Only the first table of the returned DataSet is read, and FeeType serves as both
            // text and value.
            DataSet da = Person.Get_G_B_Fee_Type(strHospitalID);
            if (da.Tables[0] != null && da.Tables[0].Rows.Count > 0)
            {
                for (int i = 0; i < da.Tables[0].Rows.Count; i++)
                {
                    ddl_FeeType.Items.Insert(ddl_FeeType.Items.Count, new ListItem(da.Tables[0].Rows[i]["FeeType"].ToString(), da.Tables[0].Rows[i]["FeeType"].ToString()));
                }
            }
        }
        #endregion

        #region 删除新增修改查询报表配置
        /// <summary>
        /// 删除报表配置
        /// </summary>
        /// <param name="strSubSysId"></param>
        /// <param name="strStatID"></param>
        /// <param name="strItemID"></param>
        /// <param name="strHospitalID"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public Boolean Delete_G_S_Stat_User(string strSubSysId, String strStatID, string strItemID, string strHospitalID)
        {
            // The caller-supplied hospital ID must match the session before Stat_OBill is asked to
            // delete.
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return false;
            return Stat_OBill.Delete_G_S_Stat_User(strSubSysId, strStatID, strItemID, strHospitalID);
        }

        /// <summary>
        /// 插入G_S_Stat_User
        /// </summary>
        /// <param name="strSubSysID"></param>
        /// <param name="strSStatID"></param>
        /// <param name="strSItemID"></param>
        /// <param name="strSTitle"></param>
        /// <param name="strSelect"></param>
        /// <param name="strWhere"></param>
        /// <param name="strGroup"></param>
        /// <param name="strStatItem"></param>
        /// <param name="strHospitalID"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public Boolean Insert_G_S_Stat_User(string strSubSysID, string strSStatID, string strSItemID, string strSTitle, string strSelect, string strWhere, string strGroup, string strStatItem, string strHospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return false;
            // A null select text is stored as an empty string on insert.
            if (strSelect == null)
            {
                strSelect = "";
            }           
            // Every config saved through this method gets this fixed sFrom value.
            // Update_G_S_Stat_User puts no sFrom into its table.
            string strSFrom = "oDoct_Consultation";
            Hashtable ht = new Hashtable();
            ht.Add("subSysId", strSubSysID);
            ht.Add("sStatID", strSStatID);
            ht.Add("sItemID", strSItemID);
            ht.Add("sTitle", strSTitle);
            ht.Add("sSelect", strSelect);
            ht.Add("sFrom", strSFrom);
            ht.Add("swhere", strWhere);
            ht.Add("sGroup", strGroup);
            // strStatItem is stored under the SOrder key.
            ht.Add("SOrder", strStatItem);
            ht.Add("hospitalID", strHospitalID);
            return Stat_OBill.Insert_G_S_Stat_User(ht);
        }

        /// <summary>
        /// 更新G_S_Stat_User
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
        public Boolean Update_G_S_Stat_User(string strSubSysID, String strSStatID, String strSItemID, String strSTitle, String strSelect, String strWhere, String strStatItem, String strGroup, String strHospitalID)
        {
            // The parameter order puts strStatItem before strGroup, unlike Insert_G_S_Stat_User,
            // so callers must send arguments in this order.
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return false;
            Hashtable ht = new Hashtable();
            ht.Add("sTitle", strSTitle);
            // Unlike the insert path, strSelect is stored as given, and Hashtable accepts a null
            // value here.
            ht.Add("sSelect", strSelect);
            ht.Add("sWhere", strWhere);
            ht.Add("sgroup", strGroup);
            ht.Add("Sorder", strStatItem);
            // Each key condition is text with single quotes doubled by SqlValue. A null argument
            // concatenates as empty; for example, a null strSItemID yields sItemID=''.
            string[] cond = {  "subSysId='" +SqlValue(strSubSysID)+ "'" ,
                "sStatID='" +SqlValue(strSStatID)+ "'" ,
                "sItemID='" +SqlValue(strSItemID)+ "'",  
                 "hospitalID='" +SqlValue(strHospitalID)+ "'" ,                            
                };
            return Stat_OBill.Update_G_S_Stat_User(ht, cond);
        }

        /// <summary>
        /// 查询G_S_Stat_User
        /// </summary>
        /// <param name="strSubSysId"></param>
        /// <param name="strStatID"></param>
        /// <param name="strItemID"></param>
        /// <param name="strHospitalID"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public DataTable Get_G_S_Stat_User(string strSubSysId, String strStatID, string strItemID, string strHospitalID)
        {
            // Returns null rather than an empty table when the hospital check fails, so callers
            // must test for null.
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return null;
            return Stat_OBill.Get_G_S_Stat_User(strHospitalID, strSubSysId, strStatID, strItemID);

        }

        /// <summary>
        /// 转义条件值中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlValue(string value)
        {
            // Doubles each single quote so the value cannot close its quoted literal; for example,
            // a'b becomes a''b. Null is returned as null.
            return value == null ? null : value.Replace("'", "''");
        }
        #endregion

    }
}
