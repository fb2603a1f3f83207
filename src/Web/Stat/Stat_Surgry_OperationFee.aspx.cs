/*
 * Serves a surgery fee statistics page. On first load it fills the filter form with defaults (the
 * current month's date range and the session's hospital ID) and with dropdown choices read from
 * the BLL.Stat and BLL.Admin layers. It also exposes AjaxPro methods through which browser script
 * reads, adds, updates and deletes saved statistic tasks. Every such method first checks the
 * hospital ID it receives with HisLogin.IsSessionHospital and returns false or null when that
 * check fails, before any call into Stat_OBill. A task is keyed by subsystem, statistic, item and
 * hospital IDs, and the subsystem and statistic values are written to hidden fields on first load
 * so the client can send them back.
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
using System.Linq;
using BLL.Admin;
using BLL.Stat;
using YYControls;

namespace Web.Stat
{
    public class Stat_Surgry_OperationFee : System.Web.UI.Page
    {
        protected HiddenField HidConfigFlag;
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected ScriptManager ScriptManager1;
        protected Web.UserCtrl.TitleTool TitleTool1;
        protected DropDownList ddl_SItemID;
        protected TextBox txt_STitle;
        protected TextBox txt_HospitalID;
        protected RadioButton rb_OperationDate;
        protected RadioButton rb_RecordDate;
        protected TextBox txt_StartDate;
        protected TextBox txt_StopDate;
        protected RadioButton rb_Out;
        protected RadioButton rb_In;
        protected RadioButton rb_All;
        protected TextBox txt_OrderDept;
        protected HiddenField hid_OrderDeptID;
        protected AjaxControlToolkit.AutoCompleteExtender act_OrderDept;
        protected TextBox txt_Doctor;
        protected HiddenField hid_DoctorID;
        protected AjaxControlToolkit.AutoCompleteExtender act_Doctor;
        protected DropDownList ddl_AnesthesiaDoctor;
        protected DropDownList ddl_BloodDoctor;
        protected DropDownList ddl_OperationDept;
        protected DropDownList ddl_AnesthesiaMethod;
        protected DropDownList ddl_FeeType;
        protected DropDownList ddl_Sex;
        protected DropDownList ddl_OperationGrade;
        protected DropDownList ddl_Nurse;
        protected TextBox txt_Operator;
        protected HiddenField hid_Operator;
        protected AjaxControlToolkit.AutoCompleteExtender act_Operator;
        protected DropDownList ddl_OperationType;
        protected TextBox txt_OperationName;
        protected HiddenField hid_OperationCode;
        protected AjaxControlToolkit.AutoCompleteExtender act_OperationName;
        protected TextBox txt_Assistant;
        protected HiddenField hid_Assistant;
        protected AjaxControlToolkit.AutoCompleteExtender act_Assistant;
        protected CheckBox cb_EmergencyFlag;
        protected TextBox TB_SItemID;
        protected HiddenField hid_HospitalID;
        protected HiddenField hid_SubSysId;
        protected HiddenField hid_SStatID;

        /// <summary>
        /// Starts as "1", but Page_Load overwrites it with the ConfigFlag query value on every
        /// request, so it becomes null when that parameter is absent, while HidConfigFlag keeps "1"
        /// in that case.
        /// </summary>
        public string ConfigFlag = "1";//公式栏是否可见、是否可编辑
        /// <summary>
        /// Stays empty unless the SItemID query value is present, and is set again on every
        /// request, postbacks included.
        /// </summary>
        public string SItemID = "";//统计大项名称

        protected void Page_Load(object sender, EventArgs e)
        {
            // Registers the page type with AjaxPro so client script can call the members marked
            // AjaxMethod; the HttpSessionStateRequirement.Read on them gives those calls read
            // access to the session.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Stat_Surgry_OperationFee));
            HisControl.HisLogin.ChkSession("");
            // The hidden field is reset to "1" on each request and replaced only when the query
            // carries ConfigFlag, so a missing parameter falls back to "1".
            HidConfigFlag.Value = "1";
            ConfigFlag = Request.QueryString["ConfigFlag"];//获取请求图表的标志
            if (ConfigFlag != null)
            {
                HidConfigFlag.Value = ConfigFlag.ToString();
            }
            if (Request.QueryString["SItemID"] != null)//获取统计大项名称
            {
                SItemID = Request.QueryString["SItemID"].ToString();
            }
            string  hospitalID = "";
            // Read on every request, postbacks included; the code assumes the session holds
            // HospitalID, since calling ToString on a missing entry would throw.
            hospitalID = Session["HospitalID"].ToString();
            // Defaults and dropdown items are set only on the first request; on postbacks view
            // state restores them, and binding again would append the same items a second time.
            if (!IsPostBack)
            {

                this.txt_HospitalID.Text = hospitalID;
                this.TitleTool1.Add("手术收费统计", "");
                // For any day in a month, the start becomes the 1st of that month at 00:00:00 and
                // the stop becomes today at 23:59:59, so the default range covers the month so
                // far.
                this.txt_StartDate.Text = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).ToString("yyyy-MM-dd HH:mm:ss");
                this.txt_StopDate.Text = DateTime.Now.ToString("yyyy-MM-dd 23:59:59");
                hid_HospitalID.Value = hospitalID;
                // These two hidden values, together with the selected SItemID and the hospital ID,
                // form the key the client passes to the G_S_Stat_User AJAX methods.
                hid_SubSysId.Value = "SURGRY";
                hid_SStatID.Value = "手术收费";
                BindSItemID(hid_SubSysId.Value, hid_SStatID.Value, hospitalID);
                BindG_S_FeeType(hospitalID);
                DataBindBloodDoctor(hospitalID);
                DataBindNurse(hospitalID);
                DataBindAnaesthesiamethod();
                DataBindAnesthesiaDoctor(hospitalID);
                DataBindOperationGrade();
                DataBindOperationDept(hospitalID);
            }
        }
        /// <summary>
        /// 手术级别
        /// </summary>
        private void DataBindOperationGrade()
        {
            DataTable dt = Stat_Surgry.GetOperationGrade();
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Inserting at Items.Count appends, so rows keep the table's order after any
                    // items already in the list; the grade serves as both text and value.
                    ddl_OperationGrade.Items.Insert(ddl_OperationGrade.Items.Count, new ListItem(dt.Rows[i]["OperationGrade"].ToString(), dt.Rows[i]["OperationGrade"].ToString()));
                }
            }
        }
        /// <summary>
        ///   麻醉医生
        /// </summary>
        private void DataBindAnesthesiaDoctor(string strHospitalID)
        {
            DataTable dt = Stat_Surgry.Get_AnesthesiaDoctor(strHospitalID);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Shows the worker's name and carries workerID as the value, so the selection
                    // posts an ID rather than a name.
                    ddl_AnesthesiaDoctor.Items.Insert(ddl_AnesthesiaDoctor.Items.Count, new ListItem(dt.Rows[i]["name"].ToString(), dt.Rows[i]["workerID"].ToString()));
                }
            }
        }

        /// <summary>
        /// 麻醉方法
        /// </summary>
        private void DataBindAnaesthesiamethod()
        {
            DataTable dt = Stat_Surgry.Get_Anaesthesiamethod();
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // The method text serves as both the shown text and the value.
                    ddl_AnesthesiaMethod.Items.Insert(ddl_AnesthesiaMethod.Items.Count, new ListItem(dt.Rows[i]["Anaesthesiamethod"].ToString(), dt.Rows[i]["Anaesthesiamethod"].ToString()));
                }
            }
        }
        /// <summary>
        /// 手术护士
        /// </summary>
        private void DataBindNurse(string strHospitalID)
        {
            DataTable dt = Stat_Surgry.Get_OperationNurse(strHospitalID);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Same layout as the anaesthesia doctor list: name as text, workerID as value.
                    ddl_Nurse.Items.Insert(ddl_Nurse.Items.Count, new ListItem(dt.Rows[i]["name"].ToString(), dt.Rows[i]["workerID"].ToString()));
                }
            }
        }

        private void DataBindOperationDept(string strHospitalID)
        {
            DataTable dt = Stat_Surgry.GetOperationDept(strHospitalID);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Departments show deptname and carry deptcode as the value.
                ddl_OperationDept.Items.Insert(ddl_OperationDept.Items.Count, new ListItem(dt.Rows[i]["deptname"].ToString(), dt.Rows[i]["deptcode"].ToString()));
            }
        }
        /// <summary>
        /// 手术医生
        /// </summary>
        private void DataBindBloodDoctor(string strHospitalID)
        {
            DataTable dt = Stat_Surgry.Get_BloodDoctor(strHospitalID);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Name is shown and workerID is the value.
                    ddl_BloodDoctor.Items.Insert(ddl_BloodDoctor.Items.Count, new ListItem(dt.Rows[i]["name"].ToString(), dt.Rows[i]["workerID"].ToString()));
                }
            }
        }

        /// <summary>
        /// 绑定统计大项
        /// </summary>
        /// <param name="strSubSysId"></param>
        /// <param name="strSStatID"></param>
        /// <param name="strHospitalID"></param>
        private void BindSItemID(string strSubSysId, string strSStatID, string strHospitalID)
        {
            DataTable dt = Stat_OBill.Get_SItemIDFrom_G_S_Stat_User(strSubSysId, strSStatID, strHospitalID);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Lists the saved statistic items for this subsystem, statistic and hospital;
                    // SItemID serves as both text and value.
                    ddl_SItemID.Items.Insert(ddl_SItemID.Items.Count, new ListItem(dt.Rows[i]["SItemID"].ToString(), dt.Rows[i]["SItemID"].ToString()));
                }
            }
        }

        /// <summary>
        /// 绑定费用类型
        /// </summary>
        /// <param name="strHospitalID"></param>
        private void BindG_S_FeeType(string strHospitalID)
        {
            DataSet ds = Person.Get_G_B_Fee_Type(strHospitalID);

            // Only the first table of the returned DataSet is read, and each FeeType serves as
            // both text and value.
            if (ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
            {
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    ddl_FeeType.Items.Insert(ddl_FeeType.Items.Count, new ListItem(ds.Tables[0].Rows[i]["FeeType"].ToString(), ds.Tables[0].Rows[i]["FeeType"].ToString()));
                }
            }
        }

        /// <summary>
        /// 删除统计任务
        /// </summary>
        /// <param name="strSubSysId"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Delete_G_S_Stat_User(string strSubSysId, string strStatID, string strItemID, string strHospitalID)
        {
            // The delete runs only after IsSessionHospital accepts strHospitalID, and the result
            // from Stat_OBill is passed straight back to the caller.
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return false;
            bool blr = Stat_OBill.Delete_G_S_Stat_User(strSubSysId, strStatID, strItemID, strHospitalID);
            return blr;

        }

        /// <summary>
        /// 添加统计任务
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
            // A null select string is stored as empty; the other arguments go into the table
            // unchanged.
            strSelect = strSelect == null ? "" : strSelect;
            // Every task inserted here gets this fixed FROM value, which the caller cannot choose.
            string sFrom = "oDoct_Consultation";
            Hashtable h = new Hashtable();
            h.Add("subSysId", strSubSysID);
            h.Add("sStatID", strSStatID);
            h.Add("sItemID", strSItemID);
            h.Add("sTitle", strSTitle);
            h.Add("sSelect", strSelect);
            h.Add("sFrom", sFrom);
            h.Add("swhere", strWhere);
            h.Add("sGroup", strGroup);
            // The statistic item argument is stored under the SOrder key.
            h.Add("SOrder", strStatItem);
            h.Add("hospitalID", strHospitalID);
            bool blr = Stat_OBill.Insert_G_S_Stat_User(h);
            return blr;


        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Update_G_S_Stat_User(string strSubSysID, string strSStatID, string strSItemID, string strSTitle, string strSelect, string strWhere, string strStatItem, string strGroup, string strHospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return false;
            Hashtable h = new Hashtable();
            h.Add("sTitle", strSTitle);
            h.Add("sSelect", strSelect);
            h.Add("sWhere", strWhere);
            h.Add("sgroup", strGroup);
            h.Add("Sorder", strStatItem);
            // Unlike the SET values in h, the four key values are built into WHERE text, so each
            // first goes through EscapeSql; for example, a'b becomes a''b inside the quotes.
            string[] strWheres = { "subSysId='" + EscapeSql(strSubSysID) + "'",
                                  "sStatID='"+EscapeSql(strSStatID)+"'",
                                  "sItemID='"+EscapeSql(strSItemID)+"'",
                                  "hospitalID='"+ EscapeSql(strHospitalID) +"'"};
            bool blr = Stat_OBill.Update_G_S_Stat_User(h, strWheres);
            return blr;
        }

        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the value stays within a quoted SQL string literal;
            // null passes through as null.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 查询统计任务信息
        /// </summary>
        /// <param name="strSubSysId"></param>
        /// <param name="strStatID"></param>
        /// <param name="strItemID"></param>
        /// <param name="strHospitalID"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public DataTable Get_G_S_Stat_User(string strSubSysId, string strStatID, string strItemID, string strHospitalID)
        {
            // Returns null, not an empty table, when the hospital check fails; the hospital ID is
            // passed to Stat_OBill first, unlike this method's own parameter order.
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return null;
            return Stat_OBill.Get_G_S_Stat_User(strHospitalID, strSubSysId, strStatID, strItemID);
        }
    }
}
