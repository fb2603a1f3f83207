/*
 * Drives a lab-test statistics setup page. Page_Load checks the session and reads ConfigFlag and
 * SItemID from the query string. On first load, BindData fills a date range, hidden context fields
 * and three drop-downs. The public methods are AjaxPro endpoints for client script: they create,
 * read, update and delete saved statistic definitions keyed by subsystem, statistic ID, item ID
 * and hospital. Each endpoint first compares the hospital ID with the session's before calling the
 * Stat_OBill layer.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using HisControl;
using BLL.Stat;

namespace Web.Stat
{
    public partial class Stat_Lis_Apply : System.Web.UI.Page
    {
        /// <summary>
        /// Page_Load replaces this with the ConfigFlag query value, which is null when the
        /// parameter is absent.
        /// </summary>
        public string ConfigFlag = "1";
        public string SItemID = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            HisLogin.ChkSession("");

            // The default "1" is written before the query is read, so the hidden field keeps "1"
            // whenever ConfigFlag is missing from the URL.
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
            // Registration runs on every request, postbacks included, so the client proxy for the
            // Ajax methods below is always emitted.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Stat_Lis_Apply));
            TitleTool1.Add("检验统计", "");
            // Binding only on first load keeps the user's edits and list selections across
            // postbacks, since view state restores them.
            if (!IsPostBack)
            {
                BindData();
            }
        }

        protected void BindData()
        {
            string strHospitalID = Session["HospitalID"].ToString();
            // The default range runs from the first day of the current month to today, both
            // formatted as yyyy-MM-dd.
            DateTime dtNow = DateTime.Now;
            DateTime dt = new DateTime(dtNow.Year, dtNow.Month, 1);
            Txt_StartDate.Text = dt.ToString("yyyy-MM-dd");
            Txt_StopDate.Text = dtNow.ToString("yyyy-MM-dd");
            Hidden_HospitalID.Value = strHospitalID;
            Hidden_SubSysId.Value = "Exam";
            Hidden_SStatID.Value = "检验";

            DDL_SItemID.DataSource = BLL.Stat.Stat_OBill.Get_SItemIDFrom_G_S_Stat_User("Exam", "检验", strHospitalID);
            DDL_SItemID.DataTextField = "SItemID";
            DDL_SItemID.DataValueField = "SItemID";
            DDL_SItemID.DataBind();
            // Each list gets an empty-value placeholder at index 0 after binding, so an unselected
            // list posts an empty string.
            InsertDDL(DDL_SItemID, "请选择");

            Txt_HospitalID.Text = strHospitalID;
            DDL_FeeType.DataSource = BLL.Stat.Stat_OBill.Get_G_S_FeeType(strHospitalID);
            DDL_FeeType.DataTextField = "FeeType";
            DDL_FeeType.DataValueField = "FeeType";
            DDL_FeeType.DataBind();
            InsertDDL(DDL_FeeType, "请选择");

            DDL_ExamClass.DataSource = BLL.Stat.Stat_Exam.Get_ExamClass(strHospitalID, "1");
            DDL_ExamClass.DataTextField = "ExamClass";
            DDL_ExamClass.DataValueField = "ExamClass";
            DDL_ExamClass.DataBind();
            InsertDDL(DDL_ExamClass, "请选择");
        }
        protected void InsertDDL(DropDownList ddl, string text)
        {
            ddl.Items.Insert(0, new ListItem(text, ""));
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Insert_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string sTitle, string sSelect, string swhere, string sGroup, string stat_Item, string hospitalID)
        {
            // A hospital ID that differs from the session's returns false before anything is
            // stored.
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return false;
            // Whatever the client passes as sSelect is replaced, so the row is stored with empty
            // select, link and from parts.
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
            // The stat_Item argument is saved under the SOrder key.
            ht.Add("SOrder", stat_Item);
            ht.Add("hospitalID", hospitalID);

            return BLL.Stat.Stat_OBill.Insert_G_S_Stat_User(ht);
        }
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Update_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string sTitle, string sSelect, string swhere, string sGroup, string stat_Item, string hospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return false;
            Hashtable ht = new Hashtable();
            ht.Add("sTitle", sTitle);
            ht.Add("sSelect", sSelect);
            ht.Add("sWhere", swhere);
            ht.Add("sgroup", sGroup);
            ht.Add("Sorder", stat_Item);
            // The four conditions identify the row to change, while the hashtable holds the new
            // column values. SqlQuote doubles each single quote in the key values before they are
            // embedded as quoted SQL text.
            string[] strWhereArr = { "subSysId='" + SqlQuote(subSysId) + "'", "sStatID='" + SqlQuote(sStatID) + "'", "sItemID='" + SqlQuote(sItemID) + "'", "hospitalID='" + SqlQuote(hospitalID) + "'" };

            return BLL.Stat.Stat_OBill.Update_G_S_Stat_User(ht, strWhereArr);
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public DataTable Get_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string hospitalID)
        {
            // Returns null, not an empty table, on a hospital mismatch.
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return null;
            return BLL.Stat.Stat_OBill.Get_G_S_Stat_User(hospitalID, subSysId, sStatID, sItemID);
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Delete_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string hospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return false;
            return BLL.Stat.Stat_OBill.Delete_G_S_Stat_User(subSysId, sStatID, sItemID, hospitalID);
        }

        private static string SqlQuote(string value)
        {
            // Example: a'b becomes a''b, and null becomes an empty string.
            return value == null ? "" : value.Replace("'", "''");
        }
    }
}
