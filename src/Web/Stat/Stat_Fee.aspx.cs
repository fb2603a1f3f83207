/*
 * Code-behind for the charge statistics page. Page_Load reads the Entrance query value and sets
 * the hidAccount flag on every request; on first load BindData fills the date range, the saved
 * statistic items and the fee types, and pre-fills department or doctor fields according to
 * Entrance. Entrance must be read before BindData runs, because BindData switches on it. The AJAX
 * methods insert, update, fetch and delete saved statistic definitions keyed by subsystem,
 * statistic, item and hospital, and each first checks the passed hospital against the session,
 * returning false or null on a mismatch.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using AjaxPro;
using System.Data.SqlClient;
using System.Data;
using System.Collections;
using BLL.Stat;

namespace Web.Stat
{
    public partial class Stat_Fee : System.Web.UI.Page
    {
        /// <summary>
        /// Holds the upper-cased query value, so matching is case-insensitive; it stays empty when
        /// the parameter is absent, and then no case in BindData's switch applies.
        /// </summary>
        public string Entrance = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            Web.HisControl.HisLogin.ChkSession("");
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Stat_Fee));
            TitleTool1.Add("收费统计", "");
            if (Request.QueryString["Entrance"] != null)
            {
                Entrance = Request.QueryString["Entrance"].ToString().ToUpper();
            }
            // Reset to 0 on every request, postbacks included, and raised to 1 only when getAccess
            // returns at least one row.
            hidAccount.Value = "0";//默认隐藏医院医技药收入
            string UserID = "";
            if (System.Web.HttpContext.Current.Session["AccountID"] != null)
            {
                 UserID = System.Web.HttpContext.Current.Session["AccountID"].ToString().Trim();
            }
            // With no AccountID in session, the empty user ID is still passed to getAccess.
            System.Data.DataTable dtQX = Stat_OBill.getAccess(UserID, Session["HospitalID"].ToString());
            if (dtQX.Rows.Count > 0)
            {
                hidAccount.Value = "1";
            }
            if (!IsPostBack)
            {
                //绑定查询条件 
                BindData();
            }
        }
        #region 绑定查询条件
        protected void BindData()
        {
            string HospitalID = Session["HospitalID"].ToString();

            //设置核算日期段
            System.DateTime dt = System.DateTime.Now;
            // Start is the first of the month at midnight; stop is today with 23:59:59 written
            // literally. For example, on the 15th the range covers the 1st 00:00:00 through the
            // 15th 23:59:59.
            System.DateTime dt0 = new DateTime(dt.Year, dt.Month, 1);

            Txt_StartDate.Text = dt0.ToString("yyyy-MM-dd HH:mm:ss");
            Txt_StopDate.Text = dt.ToString("yyyy-MM-dd 23:59:59");


            //设置统计项：依初始化        
            Hidden_HospitalID.Value = HospitalID;
            // These hidden values hold the same subsystem and statistic keys used to load
            // DDL_SItemID just below.
            Hidden_SubSysId.Value = "STATIS";
            Hidden_SStatID.Value = "收入";
            DDL_SItemID.DataSource = Stat_OBill.Get_SItemIDFrom_G_S_Stat_User("STATIS", "收入", HospitalID);
            DDL_SItemID.DataTextField = "SItemID";
            DDL_SItemID.DataValueField = "SItemID";
            DDL_SItemID.DataBind();
            // The prompt is inserted after binding so it sits at index 0 with value -1.
            InsertDDL(DDL_SItemID, "请选择");
            Txt_HospitalID.Text = HospitalID;

            //绑定费用性质下拉框
            DDL_FeeType.DataSource = Stat_OBill.Get_G_S_FeeType(HospitalID);
            DDL_FeeType.DataTextField = "FeeType";
            DDL_FeeType.DataValueField = "FeeType";
            DDL_FeeType.DataBind();
            InsertDDL(DDL_FeeType, "请选择");

            //二次扩展需要获取一些科室和医生信息
            switch (Entrance)
            {
                // Doctor entrance: department and doctor are pre-filled from the session. Only the
                // department is locked; the doctor box stays editable.
                case "DOCT": //医生
                    Txt_OrderDept.Text = Session["DeptName"].ToString();
                    Hidden_OrderDept.Value = Session["DeptID"].ToString();
                    Txt_OrderDept.ReadOnly = true;
                    Txt_OrderDoctor.Text = Session["WorkerName"].ToString();
                    Hidden_OrderDoctor.Value = Session["WorkerID"].ToString();
                    break;
                // The exam and lab entrances both lock the performing department to the user's own
                // department.
                case "EXAM": //检查
                    Txt_PerformDept.Text = Session["DeptName"].ToString();
                    Hidden_PerformDept.Value = Session["DeptID"].ToString();
                    Txt_PerformDept.ReadOnly = true;
                    break;
                case "LIS": //检验
                    Txt_PerformDept.Text = Session["DeptName"].ToString();
                    Hidden_PerformDept.Value = Session["DeptID"].ToString();
                    Txt_PerformDept.ReadOnly = true;
                    break;
                case "NURSE": //护士
                    // Nurse entrance: the department autocomplete query is limited to clinic
                    // departments mapped to the session department as a ward, within the session
                    // hospital.
                    acName.ZK_sqlstr = ("select top 10 deptID,DeptName from G_B_Dept"
                      + " where ClinicFlag=1 and (PhoneticCode like '%\" + TextValue + \"%' or WangCode like '%\" + TextValue + \"%')"
                      + " and DeptID in (select DeptCode from G_B_Dept_VS_Ward  where WardCode ='"
                      + Session["DeptID"].ToString() + "' and HospitalID ='" + HospitalID + "')");
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Items added this way carry the value -1, which stands for no selection.
        /// </summary>
        protected void InsertDDL(DropDownList ddl, string text)
        {//在下拉框第一行插入提示项
            ddl.Items.Insert(0, new ListItem(text, "-1"));
        }
        #region 保存条件
        /// <summary>
        /// 将收费统计项插入到G_S_Stat_User表
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public bool Insert_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string sTitle, string sSelect, string swhere,
            string sGroup, string stat_Item, string hospitalID)
        {
            // Refuses the call when the hospital argument differs from the session's hospital.
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return false;
            Hashtable hsAddValue = new Hashtable();
            hsAddValue.Add("subSysId", subSysId);
            hsAddValue.Add("sStatID", sStatID);
            hsAddValue.Add("sItemID", sItemID);
            hsAddValue.Add("sTitle", sTitle);
            hsAddValue.Add("swhere", swhere);
            hsAddValue.Add("sGroup", sGroup);
            // The stat_Item argument is stored under the SOrder key.
            hsAddValue.Add("SOrder", stat_Item);
            hsAddValue.Add("hospitalID", hospitalID);
            return Stat_OBill.Insert_G_S_Stat_User(hsAddValue);
        }

        /// <summary>
        /// 修改门诊收费统计项到G_S_Stat_User表
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public bool Update_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string sTitle, string sSelect, string swhere,
            string sGroup, string stat_Item, string hospitalID)
        {
            // Uses the same session-hospital gate as Insert before touching any row.
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return false;
            Hashtable updateValue = new Hashtable();
            updateValue.Add("sTitle", sTitle);
            updateValue.Add("sWhere", swhere);
            updateValue.Add("sgroup", sGroup);
            updateValue.Add("Sorder", stat_Item);

            // The four equality conditions pick out the row to update; each value is quoted so a
            // single quote inside it cannot end the literal.
            string[] strWhereList = { "subSysId='" + Quote(subSysId) + "'", "sStatID='" + Quote(sStatID) + "'", 
                "sItemID='" + Quote(sItemID) + "'", "hospitalID='" + Quote(hospitalID) + "'" };
            return Stat_OBill.Update_G_S_Stat_User(updateValue, strWhereList);
        }

        /// <summary>
        /// Doubles every single quote for use inside a SQL string literal, so a'b becomes a''b;
        /// null passes through as null.
        /// </summary>
        private static string Quote(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 获取指定医院的某子系统下的某项功能下的某统计项的统计项设计
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public System.Data.DataTable Get_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string hospitalID)
        {
            // Returns null, not an empty table, when the hospital does not match the session.
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return null;
            System.Data.DataTable dt = Stat_OBill.Get_G_S_Stat_User(hospitalID, subSysId, sStatID, sItemID);
            return dt;
        }

        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public bool Delete_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string hospitalID)
        {
            // Returns false without deleting anything when the hospital does not match the
            // session.
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return false;

            return Stat_OBill.Delete_G_S_Stat_User(subSysId, sStatID, sItemID, hospitalID);
        }
        #endregion
    }
}
