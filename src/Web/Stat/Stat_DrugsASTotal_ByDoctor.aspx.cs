/*
 * Sets up a doctor prescription statistics page. Page_Load checks the session, turns off caching,
 * copies the session hospital ID into a hidden field, registers the class for AjaxPro and, on
 * first load, fills the department list. Get_Worker_ByOrderDept is exposed to client script
 * through AjaxPro and returns the doctors for a chosen department.
 */
using System;
using System.Data;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using HisControl;
using BLL;
using DAL;

namespace Web.Stat
{
    public partial class Stat_DrugsASTotal_ByDoctor : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            HisLogin.ChkSession("");               
            HisLogin.SetHeaderNoCache();
            TitleTool1.Add("医生开方药占比统计", "");
            #region 得到医院ID
            if (Session["HospitalID"] != null)
            {
                Hid_HospitalID.Value = Session["HospitalID"].ToString();
            }
            #endregion            
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Stat_DrugsASTotal_ByDoctor));

            if (!IsPostBack)
            {
                // This runs after the hospital ID is copied above, because the department filter
                // reads Hid_HospitalID.
                ddlOrderDept_Bind();
            }
        }

        protected void ddlOrderDept_Bind()
        {
            ArrayList arrStr = new ArrayList();
            DataTable DataTable_DB = null;

            arrStr.Add("ClinicFlag='1' or ClinicFlag='7'");//临床科室
            arrStr.Add("HospitalID = '" + Hid_HospitalID.Value + "'");
            DataTable_DB = BLL.BLL.GetDeptInfo(arrStr);

            ddl_OrderDept.DataSource = DataTable_DB;
            ddl_OrderDept.DataTextField = "DeptName";
            ddl_OrderDept.DataValueField = "DeptID";
            ddl_OrderDept.DataBind();
            // The placeholder with value "-1" is inserted after DataBind, since binding replaces
            // the list items.
            ddl_OrderDept.Items.Insert(0, new ListItem("请选择", "-1"));
        }

        #region 得到开单医生
        [AjaxPro.AjaxMethodAttribute]
        public DataTable Get_Worker_ByOrderDept(string OrderDept, string HospitalID)
        {
            string str = "";
            str += " Select GBW.WorkerID AS WorkerID ,GBW.Name AS DoctorName";
            str += " From G_B_Worker AS GBW Inner Join G_B_Dept AS GBD On GBW.HospitalID=GBD.HospitalID And GBW.DeptIDBelongTo=GBD.DeptID";
            // Single quotes are doubled so the value stays inside its SQL literal, so O'Hara
            // becomes O''Hara, and null becomes an empty string. Only workers whose job is ys or
            // wss are returned.
            str += " Where GBW.job in ('ys','wss') And GBW.HospitalID='" + (HospitalID ?? "").Replace("'", "''") + "'";
            str += " And GBW.DeptIDServe='" + (OrderDept ?? "").Replace("'", "''") + "'";

            return CBase.myDataTable(str);
        }
        #endregion
    }
}
