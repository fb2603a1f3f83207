/*
 * Sets up the query form for surgery-application statistics and lets client script manage the
 * saved statistic items behind it. On the first request, Page_Load fills the default date range
 * and the hidden keys, then fills each dropdown from a BLL lookup. On every request, it registers
 * the page with AjaxPro so the client can call the four AjaxMethod members. Each of those methods
 * first checks the given hospital ID against the session. It returns false or null before reaching
 * the G_S_Stat_User rows if the IDs do not match.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using HisControl;
using BLL.Admin;
using BLL.Stat;
using BLL;

namespace Web.Stat
{
    public partial class Stat_Surgry_OperationApply : System.Web.UI.Page
    {
        public string ConfigFlag = "1";
        /// <summary>
        /// Stays an empty string when the query string has no SItemID.
        /// </summary>
        public string SItemID = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on postbacks too, so the client-side proxy for the AjaxMethod members is
            // emitted on every response.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Stat_Surgry_OperationApply));
            HisControl.HisLogin.ChkSession("");//检测门户是否掉线
            // The hidden field defaults to "1" and changes only when the query string supplies
            // ConfigFlag.
            HidConfigFlag.Value = "1";
            ConfigFlag = Request.QueryString["ConfigFlag"];
            if (ConfigFlag != null)     //报表查询类型使用门户配置的查询条件
            {
                HidConfigFlag.Value = ConfigFlag.ToString();
            }
            if (Request.QueryString["SItemID"] != null)
            {
                SItemID = Request.QueryString["SItemID"].ToString();
            }
            string strHospitalID = "";
            // Session["HospitalID"] must already be set, since calling ToString on a missing entry
            // throws a NullReferenceException.
            strHospitalID = Session["HospitalID"].ToString();
            // Defaults and dropdowns are filled only on the first load, because postbacks restore
            // them from view state and binding again would append the same rows a second time.
            if (!IsPostBack)
            {
                txt_HospitalID.Text = strHospitalID;
               //添加统计标题
                TitleTool1.Add("手术申请统计", "");

                DateTime start = System.DateTime.Now;
                // Moves to the first day of the current month at midnight: on the 17th at 14:05,
                // the start becomes the 1st at 00:00:00 and the stop becomes today at 23:59:59.
                start = new DateTime(start.Year, Convert.ToInt32(System.DateTime.Now.Month), 1);
                txt_StartDate.Text = start.ToString("yyyy-MM-dd HH:mm:ss");
                txt_StopDate.Text = System.DateTime.Now.ToString("yyyy-MM-dd 23:59:59");
                hid_HospitalID.Value = strHospitalID;
                // These two fixed keys, together with the hospital ID, select which saved
                // statistic items BindSItemID loads.
                hid_SubSysId.Value = "SURGRY";
                hid_SStatID.Value = "手术申请";

                BindSItemID(hid_SubSysId.Value, hid_SStatID.Value, strHospitalID);


               // 绑定'病人费用类型'
                BindG_S_FeeType(strHospitalID );
                //绑定手术医生
                DataBindBloodDoctor(strHospitalID);
                //绑定手术护士
                DataBindNurse(strHospitalID);
                //麻醉方式
                DataBindAnaesthesiamethod();
                //麻醉医生
                DataBindAnesthesiaDoctor(strHospitalID);
                //绑定手术等级
                DataBindOperationGrade();
                //绑定手术部门
                DataBindOperationDept(strHospitalID);
               

            }
        }

        /// <summary>
        /// Uses the OperationGrade column as both text and value, and leaves the list unchanged
        /// when the table is null or has no rows.
        /// </summary>
        private void DataBindOperationGrade()
        {

            DataTable dt = Stat_Surgry.GetOperationGrade();
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int ii = 0; ii < dt.Rows.Count; ii++)
                {
                    // Inserting at Items.Count appends each row, so any items declared in the
                    // markup stay first in the list.
                    ddl_OperationGrade.Items.Insert(ddl_OperationGrade.Items.Count, new ListItem(dt.Rows[ii]["OperationGrade"].ToString(), dt.Rows[ii]["OperationGrade"].ToString()));
                }
            }
        }

        /// <summary>
        /// Fills the anaesthesia-doctor list with each worker's name as text and workerID as value,
        /// skipping a null or empty table.
        /// </summary>
        private void DataBindAnesthesiaDoctor(string strHospitalID)
        {
            DataTable dt = Stat_Surgry.Get_AnesthesiaDoctor(strHospitalID);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int ii = 0; ii < dt.Rows.Count; ii++)
                {
                    ddl_AnesthesiaDoctor.Items.Insert(ddl_AnesthesiaDoctor.Items.Count, new ListItem(dt.Rows[ii]["name"].ToString(), dt.Rows[ii]["workerID"].ToString()));
                }
            }
        }

        /// <summary>
        /// Uses the Anaesthesiamethod column as both text and value.
        /// </summary>
        private void DataBindAnaesthesiamethod()
        {

            DataTable dt = Stat_Surgry.Get_Anaesthesiamethod();
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int ii = 0; ii < dt.Rows.Count; ii++)
                {
                    ddl_AnesthesiaMethod.Items.Insert(ddl_AnesthesiaMethod.Items.Count, new ListItem(dt.Rows[ii]["Anaesthesiamethod"].ToString(), dt.Rows[ii]["Anaesthesiamethod"].ToString()));
                }
            }
        }

        /// <summary>
        /// Uses the same name and workerID mapping as the doctor lists, for surgical nurses.
        /// </summary>
        private void DataBindNurse(string strHospitalID)
        {
            DataTable dt = Stat_Surgry.Get_OperationNurse(strHospitalID);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int ii = 0; ii < dt.Rows.Count; ii++)
                {
                    ddl_Nurse .Items.Insert(ddl_Nurse.Items.Count, new ListItem(dt.Rows[ii]["name"].ToString(), dt.Rows[ii]["workerID"].ToString()));
                }
            }
           
        }

        /// <summary>
        /// 手术科别
        /// </summary>
        /// <param name="strHospitalID"></param>
        private void DataBindOperationDept(string strHospitalID)
        {
            DataTable dt = Stat_Surgry.GetOperationDept(strHospitalID);
            // Shows deptname as the text and posts deptcode as the value.
            for (int jj = 0; jj < dt.Rows.Count; jj++)
            {
                ddl_OperationDept.Items.Insert(ddl_OperationDept.Items.Count, new ListItem(dt.Rows[jj]["deptname"].ToString(), dt.Rows[jj]["deptcode"].ToString()));
            }
        }

        /// <summary>
        /// Despite its name, this fills ddl_BloodDoctor with the surgeon list, mapping name to text
        /// and workerID to value.
        /// </summary>
        private void DataBindBloodDoctor(string strHospitalID)
        {
           
            DataTable dt = Stat_Surgry .Get_BloodDoctor (strHospitalID);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int ii = 0; ii < dt.Rows.Count; ii++)
                {
                    ddl_BloodDoctor.Items.Insert(ddl_BloodDoctor.Items.Count, new ListItem(dt.Rows[ii]["name"].ToString(), dt.Rows[ii]["workerID"].ToString()));
                }
            }

        }
        /// <summary>
        /// 加载'统计项目'
        /// </summary>
        /// <param name="strSubSysId"></param>
        /// <param name="strSStatID"></param>
        /// <param name="strHospitalID"></param>
        private void BindSItemID(string strSubSysId, string strSStatID, string strHospitalID)
        {
           
            // Loads the item IDs already saved for this subsystem, statistic and hospital, and
            // shows each ID as both text and value.
            DataTable dt = Stat_OBill.Get_SItemIDFrom_G_S_Stat_User(strSubSysId, strSStatID, strHospitalID);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int ii = 0; ii < dt.Rows.Count; ii++)
                {
                    ddl_SItemID.Items.Insert(ddl_SItemID.Items.Count, new ListItem(dt.Rows[ii]["SItemID"].ToString(), dt.Rows[ii]["SItemID"].ToString()));

                }
            }
        }
        private void BindG_S_FeeType(string strHospitalID)
        {
            // The fee types are read from the first table of the returned DataSet.
            DataSet dt_BFt = BLL.Admin.Person.Get_G_B_Fee_Type(strHospitalID);
            if (dt_BFt.Tables[0] != null && dt_BFt.Tables[0].Rows.Count > 0)
            {
                for (int ii = 0; ii < dt_BFt.Tables[0].Rows.Count; ii++)
                {
                    ddl_FeeType.Items.Insert(ddl_FeeType.Items.Count, new ListItem(dt_BFt.Tables[0].Rows[ii]["FeeType"].ToString(), dt_BFt.Tables[0].Rows[ii]["FeeType"].ToString()));

                }
            }
        }
        /// <summary>
        /// 删除G_S_Stat_User表记录
        /// </summary>
        /// <param name="strSubSysId"></param>
        /// <param name="strStatID"></param>
        /// <param name="strItemID"></param>
        /// <param name="strHospitalID"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Delete_G_S_Stat_User(string strSubSysId, string strStatID, string strItemID, string strHospitalID)
        {
            // Refuses a hospital ID that differs from the session's hospital, returning false
            // without deleting anything.
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return false;
            return Stat_OBill.Delete_G_S_Stat_User(strSubSysId, strStatID, strItemID, strHospitalID);

        }
        /// <summary>
        /// 插入G_S_Stat_User表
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
        public bool Insert_G_S_Stat_User(string strSubSysID, string strSStatID, string strSItemID, string strSTitle, string strSelect, string strWhere, string strGroup, string strStatItem, string strHospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return false;
            // Only strSelect gets a null replacement, so the other arguments reach the BLL as
            // given.
            if (strSelect == null)
            {
                strSelect = "";
            }
            // The source table is fixed here and is not taken from the caller.
            string strFrom = "oDoct_Consultation";
            Hashtable hst = new Hashtable();
            hst.Add("subSysId", strSubSysID);
            hst.Add("sStatID", strSStatID);
            hst.Add("sItemID", strSItemID);
            hst.Add("sTitle", strSTitle);
            hst.Add("sSelect", strSelect);
            hst.Add("sFrom", strFrom);
            hst.Add("swhere", strWhere);
            hst.Add("sGroup", strGroup);
            // The caller's strStatItem is stored under the SOrder key.
            hst.Add("SOrder", strStatItem);
            hst.Add("hospitalID", strHospitalID);

            return Stat_OBill.Insert_G_S_Stat_User(hst);
        }
        /// <summary>
        /// 更新G_S_Stat_USER 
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
            // Callers must note that the parameter order puts strStatItem before strGroup, the
            // reverse of Insert_G_S_Stat_User.
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return false;
            // Only title, select, where, group and order are changed, while the four identifying
            // columns go into the key conditions below.
            Hashtable hst_Update = new Hashtable();
            hst_Update.Add("sTitle", strSTitle);
            hst_Update.Add("sSelect", strSelect);
            hst_Update.Add("sWhere", strWhere);
            hst_Update.Add("sgroup", strGroup);
            hst_Update.Add("Sorder", strStatItem);
            // Each key is passed as ready-made SQL text, so every value goes through
            // EscapeSqlValue; for example, the value ab'c becomes sItemID='ab''c'.
            string[] strKeys = {"subSysId='" + EscapeSqlValue(strSubSysID) + "'",
            "sStatID='"+ EscapeSqlValue(strSStatID) +"'",
            "sItemID='"+EscapeSqlValue(strSItemID)+"'",
            "hospitalID='"+EscapeSqlValue(strHospitalID) +"'"};
            return Stat_OBill.Update_G_S_Stat_User(hst_Update, strKeys);
        }
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="strValue"></param>
        /// <returns></returns>
        private static string EscapeSqlValue(string strValue)
        {
            // Turns null into an empty string and doubles each single quote, so it''s stays inside
            // one quoted SQL literal.
            return strValue == null ? "" : strValue.Replace("'", "''");
        }
        /// <summary>
        /// 获取G_S_Stat_User表数据
        /// </summary>
        /// <param name="strSubSysId"></param>
        /// <param name="strStatID"></param>
        /// <param name="strItemID"></param>
        /// <param name="strHospitalID"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public DataTable Get_G_S_Stat_User(string strSubSysId, string strStatID, string strItemID, string strHospitalID)
        {
            // Returns null rather than an empty table on a hospital mismatch, so callers must
            // check for null.
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return null;
            // The BLL call takes the hospital ID first, unlike this method's own parameter order.
            return Stat_OBill.Get_G_S_Stat_User(strHospitalID, strSubSysId, strStatID, strItemID);

        }
    }
}
