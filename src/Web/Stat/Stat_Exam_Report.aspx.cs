/*
 * Serves the exam-report statistics query page. On first load it fills the date range and the
 * item, fee-type, country and exam-class lists for the session's hospital. It also exposes four
 * AjaxPro methods that the browser calls to insert, update, read and delete saved statistic
 * settings. Page_Load must register the type with AjaxPro before those client calls can work. Each
 * AJAX method first checks the supplied hospital ID against the session and returns false or null
 * when that check fails, and all data access goes through Stat_OBill and Stat_Exam.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using BLL.Stat;
using AjaxPro;
using System.Data;
using System.Collections;

namespace Web.Stat
{
    public class Stat_Exam_Report : System.Web.UI.Page
    {
        /// <summary>
        /// Page_Load overwrites this with the ConfigFlag query value. The hidden field
        /// HidConfigFlag keeps "1" unless that query value is present.
        /// </summary>
        public string ConfigFlag = "1";
        /// <summary>
        /// Stays empty unless the request carries an SItemID query value.
        /// </summary>
        public string SItemID = "";
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected ScriptManager ScriptManager1;
        protected Web.UserCtrl.TitleTool TitleTool1;
        protected DropDownList DDL_SItemID;
        protected TextBox Txt_STitle;
        protected TextBox Txt_HospitalID;
        protected RadioButton RBL_C_ReqDate;
        protected RadioButton RBL_C_ExamDate;
        protected RadioButton RBL_C_ReportDate;
        protected TextBox Txt_StartDate;
        protected TextBox Txt_StopDate;
        protected DropDownList DDL_FeeType;
        protected DropDownList DDL_Sex;
        protected DropDownList DDL_Country;
        protected TextBox Txt_PerformDept;
        protected HiddenField Hidden_PerformDept;
        protected AjaxControlToolkit.AutoCompleteExtender ac_PerformDept;
        protected TextBox Txt_Nation;
        protected HiddenField Hidden_Nation;
        protected AjaxControlToolkit.AutoCompleteExtender ac_Nation;
        protected DropDownList DDL_Marriage;
        protected TextBox Txt_Native;
        protected HiddenField Hidden_Native;
        protected AjaxControlToolkit.AutoCompleteExtender ac_Native;
        protected DropDownList DDL_ExamClass;
        protected TextBox Txt_Age1;
        protected TextBox Txt_Age2;
        protected TextBox Txt_ReqDept;
        protected HiddenField Hidden_ReqDept;
        protected HiddenField HidConfigFlag;
        protected AjaxControlToolkit.AutoCompleteExtender ac_ReqDept;
        protected DropDownList DDL_PatientSource;
        protected TextBox Txt_PriceName;
        protected HiddenField Hidden_PriceCode;
        protected AjaxControlToolkit.AutoCompleteExtender ac_PriceName;
        protected TextBox Txt_Fee1;
        protected TextBox Txt_Fee2;
        protected HiddenField Hidden_HospitalID;
        protected HiddenField Hidden_SubSysId;
        protected HiddenField Hidden_SStatID;
        protected TextBox Txt_SItemID;

        protected void Page_Load(object sender, EventArgs e)
        {
            HisControl.HisLogin.ChkSession("");
            HidConfigFlag.Value = "1";
            ConfigFlag = Request.QueryString["ConfigFlag"];
            if (ConfigFlag != null)
            {
                HidConfigFlag.Value = ConfigFlag.ToString();
            }
            if (Request.QueryString["SItemID"] != null)
            {
                SItemID=Request.QueryString["SItemID"].ToString();
            }
            // Runs on every request, postbacks included, so that AjaxPro emits client-side proxies
            // for the AjaxMethod members below.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Stat_Exam_Report));
            TitleTool1.Add("检查报告统计", "");
            // Dates and lists are filled only on the first request, so a postback keeps what the
            // user changed instead of being reset to the defaults.
            if (!IsPostBack)
            {
                BindData();
            }
        }

        protected void BindData()
        {
            // Session["HospitalID"] must be set; calling ToString on a missing entry throws
            // NullReferenceException.
            string str_HospitalID = Session["HospitalID"].ToString();
            DateTime dtp_Now = DateTime.Now;
            // The range runs from the first day of the current month at 00:00:00 to the end of
            // today. A request at 10:30 on day 15 gives day 1 00:00:00 to day 15 23:59:59.
            DateTime dtp_Start = new DateTime(dtp_Now.Year, dtp_Now.Month, 1);
            Txt_StartDate.Text = dtp_Start.ToString("yyyy-MM-dd HH:mm:ss");
            Txt_StopDate.Text = dtp_Now.ToString("yyyy-MM-dd 23:59:59");
            Hidden_HospitalID.Value = str_HospitalID;
            // These are the same subsystem and statistic keys passed to
            // Get_SItemIDFrom_G_S_Stat_User below, also written to hidden fields for the client.
            Hidden_SubSysId.Value = "Exam";
            Hidden_SStatID.Value = "检查报告";
            DDL_SItemID.DataSource = Stat_OBill.Get_SItemIDFrom_G_S_Stat_User("Exam", "检查报告", str_HospitalID);
            DDL_SItemID.DataTextField = "SItemID";
            DDL_SItemID.DataValueField = "SItemID";
            DDL_SItemID.DataBind();
            // The placeholder is inserted after DataBind because DataBind rebuilds the item list
            // and would drop an item added before it.
            InsertDDL(DDL_SItemID, "请选择");
            Txt_HospitalID.Text = str_HospitalID;
            DDL_FeeType.DataSource = Stat_OBill.Get_G_S_FeeType(str_HospitalID);
            DDL_FeeType.DataTextField = "FeeType";
            DDL_FeeType.DataValueField = "FeeType";
            DDL_FeeType.DataBind();
            InsertDDL(DDL_FeeType, "请选择");
            DDL_Country.DataSource = Stat_Exam.Get_G_S_Country();
            DDL_Country.DataTextField = "CountryName";
            DDL_Country.DataValueField = "CountryCode";
            DDL_Country.DataBind();
            InsertDDL(DDL_Country, "请选择");
            DDL_ExamClass.DataSource = Stat_Exam.Get_ExamClass(str_HospitalID, "0");
            DDL_ExamClass.DataTextField = "ExamClass";
            DDL_ExamClass.DataValueField = "ExamClass";
            DDL_ExamClass.DataBind();
            InsertDDL(DDL_ExamClass, "请选择");
        }
        /// <summary>
        /// Puts the prompt at index 0 with an empty value, so it is the entry selected by default.
        /// </summary>
        protected void InsertDDL(DropDownList ddl, string text)
        {
            ddl.Items.Insert(0, new ListItem(text, ""));
        }
        #region AJAX方法
        /// <summary>
        /// Builds a column-to-value table for Stat_OBill.Insert_G_S_Stat_User. sSelect, sLink and
        /// sFrom are stored empty, and stat_Item is stored under SOrder.
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public bool Insert_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string sTitle, string sSelect, string swhere, string sGroup, string stat_Item, string hospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return false;
            sSelect = "";
            string sLink = "";
            string sFrom = "";
            Hashtable ht = new Hashtable();
            ht.Add("subSysId", subSysId);
            ht.Add("sStatID", sStatID);
            ht.Add("sItemID", sItemID);
            ht.Add("sTitle", sTitle);
            ht.Add("sSelect", sSelect);
            ht.Add("sLink", sLink);
            ht.Add("sFrom", sFrom);
            ht.Add("swhere", swhere);
            ht.Add("sGroup", sGroup);
            ht.Add("SOrder", stat_Item);
            ht.Add("hospitalID", hospitalID);
            return Stat_OBill.Insert_G_S_Stat_User(ht);
        }
        /// <summary>
        /// Changes only the title, select, where, group and order values. The row is chosen by the
        /// four key conditions in strwhere, each value quoted after EscapeSql.
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public bool Update_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string sTitle, string sSelect, string swhere, string sGroup, string stat_Item, string hospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return false;
            Hashtable ht = new Hashtable();
            ht.Add("sTitle", sTitle);
            ht.Add("sSelect", sSelect);
            ht.Add("sWhere", swhere);
            ht.Add("sgroup", sGroup);
            ht.Add("Sorder", stat_Item);
            string[] strwhere = new string[]
            {
                "subSysId='"+EscapeSql(subSysId)+"'",
                "sStatID='"+EscapeSql(sStatID)+"'",
                "sItemID='"+EscapeSql(sItemID)+"'",
                "hospitalID='"+EscapeSql(hospitalID)+"'"
            };
            return Stat_OBill.Update_G_S_Stat_User(ht, strwhere);

        }
        /// <summary>
        /// Returns null rather than a table when the hospital check fails, so callers must handle
        /// both results.
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public DataTable Get_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string hospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return null;
            return Stat_OBill.Get_G_S_Stat_User(hospitalID, subSysId, sStatID, sItemID);
        }
        /// <summary>
        /// Deletes by the same four keys that Update uses to select its row.
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public bool Delete_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string hospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return false;
            return Stat_OBill.Delete_G_S_Stat_User(subSysId, sStatID, sItemID, hospitalID);
        }
        #endregion

        /// <summary>
        /// Doubles each single quote so the value stays inside a quoted SQL literal, e.g. a'b
        /// becomes a''b. Null passes through, and the concatenation in Update_G_S_Stat_User turns
        /// it into ''.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

    }
}
