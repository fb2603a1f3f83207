/*
 * Serves the inpatient charge statistics query page. On every request it checks the login session,
 * reads ConfigFlag, SItemID and Entrance from the query string, and sets hidAccount from an
 * account-access lookup. On the first load only, it also fills the ward, saved-statistic and
 * fee-type lists and the default date range. Entrance decides which department or doctor fields
 * BindData pre-fills and locks, or, for NURSE, how the department autocomplete query is narrowed.
 * The AjaxPro methods insert, update, read and delete saved statistic definitions keyed by
 * subsystem, statistic, item name and hospital, and each refuses to act unless the hospital
 * matches the session.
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
    public class Stat_IBill_Fee : System.Web.UI.Page
    {
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected ScriptManager ScriptManager1;
        protected Web.UserCtrl.TitleTool TitleTool1;
        protected DropDownList DDL_SItemID;
        protected TextBox Txt_STitle;
        protected TextBox Txt_HospitalID;
        protected RadioButton RBL_C_BillDate;
        protected RadioButton RBL_C_SettleDate;
        protected TextBox Txt_StartDate;
        protected TextBox Txt_StopDate;
        protected TextBox Txt_Fee;
        protected TextBox Txt_OrderDept;
        protected HiddenField Hidden_OrderDept;
        protected AjaxControlToolkit.AutoCompleteExtender acName;
        protected TextBox Txt_OrderDoctor;
        protected HiddenField Hidden_OrderDoctor;
        protected AjaxControlToolkit.AutoCompleteExtender auto_OrderDoctor;
        protected TextBox Txt_PerformDept;
        protected HiddenField Hidden_PerformDept;
        protected HiddenField Hidden_SysName;
        protected AjaxControlToolkit.AutoCompleteExtender ac_PerformDept;
        protected TextBox Txt_OperatorNo;
        protected HiddenField Hidden_OperatorNo;
        protected AjaxControlToolkit.AutoCompleteExtender ac_OperatorNo;
        protected DropDownList DDL_FeeFlag;
        protected DropDownList DDL_PrintFlag;
        protected TextBox Txt_PatientID;
        protected DropDownList DDL_Sex;
        protected DropDownList DDL_FeeType;
        protected TextBox Txt_PriceClass;
        protected HiddenField Hidden_PriceClass;
        protected AjaxControlToolkit.AutoCompleteExtender ac_PriceClass;
        protected TextBox Txt_PriceCode;
        protected HiddenField Hidden_PriceCode;
        protected AjaxControlToolkit.AutoCompleteExtender ac_PriceCode;
        protected TextBox Txt_InvoiceClass;
        protected HiddenField Hidden_InvoiceClass;
        protected AjaxControlToolkit.AutoCompleteExtender ac_InvoiceClass;
        protected HiddenField Hidden_HospitalID;
        protected HiddenField Hidden_SubSysId;
        protected HiddenField Hidden_SStatID;
        protected TextBox Txt_SItemID;
        protected DropDownList ddlWard;
        protected HiddenField hidAccount;
        protected HiddenField HidConfigFlag;

        /// <summary>
        /// Page_Load overwrites this with the ConfigFlag query value, so it becomes null, not "1",
        /// when the query string lacks that key; HidConfigFlag keeps "1" in that case.
        /// </summary>
        public string ConfigFlag = "1";
        public string SItemID = "";
        /// <summary>
        /// Page_Load upper-cases this, so BindData's comparisons with DOCT, EXAM, LIS and NURSE
        /// ignore the query value's case; it stays empty when absent, which matches none of them.
        /// </summary>
        public string Entrance = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            HisControl.HisLogin.ChkSession("");

            // Defaults to "1" on every request and is replaced only when ConfigFlag is present in
            // the query string.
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
            if (Request.QueryString["Entrance"] != null)
            {
                Entrance = Request.QueryString["Entrance"].ToString().ToUpper();
            }

            // Registers the page type with AjaxPro so the AjaxMethod members below can be called
            // from the browser.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Web.Stat.Stat_IBill_Fee));

            TitleTool1.Add("住院收费统计", "");

            // Reset to "0" on every request, postbacks included, and raised to "1" only if
            // getAccess returns at least one row for the session account and hospital.
            hidAccount.Value = "0";

            string accountID = "";
            // An absent AccountID leaves accountID empty, and the empty value is still passed to
            // getAccess.
            if (Session["AccountID"] != null)
            {
                accountID = System.Web.HttpContext.Current.Session["AccountID"].ToString().Trim();
            }

            //判断是否为账户管理员
            DataTable dtAccess = BLL.Stat.Stat_OBill.getAccess(accountID, Session["HospitalID"].ToString());
            if (dtAccess.Rows.Count > 0)
            {
                hidAccount.Value = "1";
            }

            // Lists and default dates are filled only on the first load; running BindWard and
            // BindData on a postback would rebind the lists and overwrite the dates the user
            // entered.
            if (!IsPostBack)
            {
                BindWard();
                BindData();
            }

        }


        /// <summary>
        /// 病区
        /// </summary>
        protected void BindWard()
        {
            // Builds filter clauses for GetDeptInfo: departments with ClinicFlag 3 in the session
            // hospital, with the hospital ID quote-escaped before it is spliced in.
            ArrayList strWhere = new ArrayList();
            strWhere.Add("ClinicFlag = 3");
            strWhere.Add("HospitalID='" + EscapeSql(Session["HospitalID"].ToString()) + "'");
            DataTable dt_Dept = BLL.Admin.Dept.GetDeptInfo(strWhere);

            // When no wards come back, the list is left without even a placeholder; otherwise
            // "请选择" goes first with an empty value, unlike InsertDDL, which uses "-1".
            if (dt_Dept != null && dt_Dept.Rows.Count > 0)
            {
                this.ddlWard.DataSource = dt_Dept;
                this.ddlWard.DataTextField = "DeptName";
                this.ddlWard.DataValueField = "DeptID";
                this.ddlWard.DataBind();
                this.ddlWard.Items.Insert(0, new ListItem("请选择", ""));
            }
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        protected void BindData()
        {
            string hospitalId = Session["HospitalID"].ToString();
            DateTime dt = System.DateTime.Now;
            // The default range runs from midnight on the first of the current month to 23:59:59
            // today; for a request at 10:30 on the 15th, start is the 1st at 00:00:00 and stop is
            // the 15th at 23:59:59.
            DateTime dtStart = new DateTime(dt.Year, dt.Month, 1);
            this.Txt_StartDate.Text = dtStart.ToString("yyyy-MM-dd HH:mm:ss");
            this.Txt_StopDate.Text = dt.ToString("yyyy-MM-dd 23:59:59");


            // These hidden fields hold the same hospital, subsystem and statistic keys used to
            // load DDL_SItemID below.
            Hidden_HospitalID.Value = hospitalId;
            Hidden_SubSysId.Value = "iBill";
            Hidden_SStatID.Value = "住院收退费";

            // Saved statistic item names for this subsystem, statistic and hospital; each name is
            // both text and value, and a "-1" placeholder is added after binding.
            DDL_SItemID.DataSource = BLL.Stat.Stat_OBill.Get_SItemIDFrom_G_S_Stat_User("iBill", "住院收退费", hospitalId);
            DDL_SItemID.DataTextField = "SItemID";
            DDL_SItemID.DataValueField = "SItemID";
            DDL_SItemID.DataBind();
            InsertDDL(DDL_SItemID, "请选择");

            this.Txt_HospitalID.Text = hospitalId;


            DDL_FeeType.DataSource = BLL.Stat.Stat_OBill.Get_G_S_FeeType(hospitalId);
            DDL_FeeType.DataTextField = "FeeType";
            DDL_FeeType.DataValueField = "FeeType";
            DDL_FeeType.DataBind();
            InsertDDL(DDL_FeeType, "请选择");
            // DOCT locks the ordering department to the session department and pre-fills the
            // ordering doctor from the session worker without locking it; EXAM and LIS lock the
            // performing department instead; NURSE changes only the autocomplete query; any other
            // Entrance leaves every field open.
            if (Entrance == "DOCT")
            {
                Txt_OrderDept.Text = Session["DeptName"].ToString();
                Hidden_OrderDept.Value = Session["DeptID"].ToString();
                Txt_OrderDept.ReadOnly = true;

                Txt_OrderDoctor.Text = Session["WorkerName"].ToString();
                Hidden_OrderDoctor.Value = Session["WorkerID"].ToString();
            }
            else if (Entrance == "EXAM" || Entrance == "LIS")
            {
                Txt_PerformDept.Text = Session["DeptName"].ToString();
                Hidden_PerformDept.Value = Session["DeptID"].ToString();
                Txt_PerformDept.ReadOnly = true;
            }
            else if (Entrance == "NURSE")
            {
                // Replaces the department autocomplete SQL with one limited to ClinicFlag 1
                // departments mapped to the session ward in G_B_Dept_VS_Ward; the ward and
                // hospital IDs are quote-escaped, while TextValue stays as literal text inside the
                // template.
                this.acName.ZK_sqlstr = "select top 10 deptID,DeptName from G_B_Dept where ClinicFlag=1 and (PhoneticCode like '%\" + TextValue + \"%' or WangCode like '%\" + TextValue + \"%') and DeptID in (select DeptCode from G_B_Dept_VS_Ward  where WardCode ='" + EscapeSql(Session["DeptID"].ToString()) + "' and HospitalID ='" + EscapeSql(hospitalId) + "')";
            }
        }

        /// <summary>
        /// Puts a placeholder at index 0 with value "-1"; call it after DataBind so the placeholder
        /// sits ahead of the bound rows.
        /// </summary>
        protected void InsertDDL(DropDownList ddl, string text)
        {
            ddl.Items.Insert(0, new ListItem(text, "-1"));
        }

        /// <summary>
        /// Session read access lets the call compare hospitalID with the session; on a mismatch it
        /// returns false without writing. stat_Item is stored under the SOrder key.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Insert_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string sTitle, string sSelect, string swhere, string sGroup, string stat_Item, string hospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return false;
            Hashtable ht = new Hashtable();
            ht.Add("subSysId", subSysId);
            ht.Add("sStatID", sStatID);
            ht.Add("sItemID", sItemID);
            ht.Add("sTitle", sTitle);
            ht.Add("swhere", swhere);
            ht.Add("sGroup", sGroup);
            ht.Add("SOrder", stat_Item);
            ht.Add("hospitalID", hospitalID);

            return BLL.Stat.Stat_OBill.Insert_G_S_Stat_User(ht);
        }

        /// <summary>
        /// Only the title, where, group and order columns are set. The four key values become
        /// quote-escaped equality clauses, e.g. subSysId "iBill" gives subSysId='iBill', and a
        /// value a'b becomes 'a''b'.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Update_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string sTitle, string sSelect, string swhere, string sGroup, string stat_Item, string hospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return false;
            Hashtable ht = new Hashtable();
            ht.Add("sTitle", sTitle);
            ht.Add("sWhere", swhere);
            ht.Add("sgroup", sGroup);
            ht.Add("Sorder", stat_Item);
            string[] whereSql = { "subSysId='" + EscapeSql(subSysId) + "'", "sStatID='" + EscapeSql(sStatID) + "'", "sItemID='" + EscapeSql(sItemID) + "'", "hospitalID='" + EscapeSql(hospitalID) + "'" };

            return BLL.Stat.Stat_OBill.Update_G_S_Stat_User(ht, whereSql);
        }

        /// <summary>
        /// 根据统计名称获取自定义统计信息
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public DataTable Get_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string hospitalID)
        {
            // Returns null rather than an empty table when the hospital does not match the
            // session; the BLL call takes the hospital ID first.
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return null;
            return BLL.Stat.Stat_OBill.Get_G_S_Stat_User(hospitalID, subSysId, sStatID, sItemID);
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Delete_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string hospitalID)
        {
            // Returns false without deleting unless the hospital matches the session; all four
            // keys are passed to the delete.
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID))
            {
                return false;
            }
            return BLL.Stat.Stat_OBill.Delete_G_S_Stat_User(subSysId, sStatID, sItemID, hospitalID);
        }

        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal: a'b becomes
        /// a''b; null is returned unchanged.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
