/*
 * Drives the exam statistics page and its saved statistic definitions. Page_Load checks the login
 * session, copies the ConfigFlag and SItemID query values into the page, registers the page's
 * AjaxPro methods and, on the first request only, fills the date boxes and dropdowns. The Ajax
 * methods insert, update, read and delete G_S_Stat_User rows keyed by subsystem, statistic, item
 * and hospital. Each of them first rejects a hospitalID that differs from the session's. The page
 * fixes the subsystem and statistic keys to "Exam" and "检查".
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
    public class Stat_Exam_Apply : System.Web.UI.Page
    {
        protected HtmlHead Head1;
        protected UserControl UCProgress1;
        protected HtmlForm form1;
        protected Web.UserCtrl.TitleTool TitleTool1;
        protected DropDownList DDL_SItemID;
        protected TextBox Txt_STitle;
        protected TextBox Txt_HospitalID;
        protected RadioButton RBL_C_ReqDate;
        protected RadioButton RBL_C_ExamDate;
        protected RadioButton RBL_C_ReportDate;
        protected HtmlSelect ddl_C_Date;
        protected TextBox Txt_StartDate;
        protected TextBox Txt_StopDate;
        protected RadioButton RBL_D_Apply;
        protected RadioButton RBL_D_Report;
        protected RadioButton RBL_D_All;
        protected RadioButton RBL_D_Other;
        protected DropDownList DDL_ResultFlag;
        protected DropDownList DDL_FeeType;
        protected DropDownList DDL_Country;
        protected TextBox Txt_PerformDept;
        protected HiddenField Hidden_PerformDept;
        protected AjaxControlToolkit.AutoCompleteExtender ac_PerformDept;
        protected TextBox Txt_Nation;
        protected HiddenField Hidden_Nation;
        protected AjaxControlToolkit.AutoCompleteExtender ac_Nation;
        protected DropDownList DDL_Sex;
        protected DropDownList DDL_Marriage;
        protected TextBox Txt_Native;
        protected HiddenField Hidden_Native;
        protected AjaxControlToolkit.AutoCompleteExtender ac_Native;
        protected DropDownList DDL_ExamClass;
        protected TextBox Txt_Age1;
        protected TextBox Txt_Age2;
        protected TextBox Txt_ReqDept;
        protected HiddenField Hidden_ReqDept;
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
        protected HiddenField HidConfigFlag;

        /// <summary>
        /// Starts as "1", but Page_Load overwrites it with the query value, leaving it null when
        /// ConfigFlag is absent; HidConfigFlag keeps "1" in that case.
        /// </summary>
        public string ConfigFlag = "1";
        public string SItemID = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            HisControl.HisLogin.ChkSession("");
            this.HidConfigFlag.Value = "1";
             ConfigFlag = Request.QueryString["ConfigFlag"];
             if (ConfigFlag != null)
            {
                HidConfigFlag.Value = ConfigFlag.ToString();
            }
             if (Request.QueryString["SItemID"] != null)
             {
                 SItemID = Request.QueryString["SItemID"].ToString();
             }
            // Registration exposes the AjaxMethod-marked members below to client script on every
            // load, postbacks included.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Stat_Exam_Apply));
            TitleTool1.Add("检查统计", "");
            // Binding happens only on the first load, so postbacks keep user edits and the
            // inserted placeholder items.
            if (!IsPostBack)
            {
                BindData();
            }

        }
        protected void BindData()
        {
            string HospitalID = Session["HospitalID"].ToString();
            DateTime Dcurdate = DateTime.Now;
            DateTime firstdate = new DateTime(Dcurdate.Year, Dcurdate.Month, 1);
            // The default range runs from the first of the current month to today.
            this.Txt_StartDate.Text = firstdate.ToString("yyyy-MM-dd");
            this.Txt_StopDate.Text = Dcurdate.ToString("yyyy-MM-dd");
            this.Hidden_HospitalID.Value = HospitalID;
            // These hidden keys match the ones passed to the item query below, so the client saves
            // and loads definitions under the same keys that list them.
            this.Hidden_SubSysId.Value = "Exam";
            this.Hidden_SStatID.Value = "检查";
            this.DDL_SItemID.DataSource = BLL.Stat.Stat_OBill.Get_SItemIDFrom_G_S_Stat_User("Exam", "检查", HospitalID);
            this.DDL_SItemID.DataTextField = "SItemID";
            this.DDL_SItemID.DataValueField = "SItemID";
            this.DDL_SItemID.DataBind();
            // The placeholder is inserted after DataBind, which would otherwise clear it; its
            // empty value means "no selection".
            InsertDDL(this.DDL_SItemID, "请选择");
            this.Txt_HospitalID.Text = HospitalID;
            this.DDL_FeeType.DataSource = BLL.Stat.Stat_OBill.Get_G_S_FeeType(HospitalID);
            this.DDL_FeeType.DataTextField = "FeeType";
            this.DDL_FeeType.DataValueField = "FeeType";
            this.DDL_FeeType.DataBind();
            InsertDDL(this.DDL_FeeType, "请选择");
            this.DDL_ExamClass.DataSource = BLL.Stat.Stat_Exam.Get_ExamClass(HospitalID, "0");
            this.DDL_ExamClass.DataTextField = "ExamClass";
            this.DDL_ExamClass.DataValueField = "ExamClass"; ;
            this.DDL_ExamClass.DataBind();
            InsertDDL(this.DDL_ExamClass, "请选择");
        }
        protected void InsertDDL(DropDownList ddl, string text)
        {
            // Index 0 puts the placeholder above all bound items.
            ddl.Items.Insert(0, new ListItem(text, ""));
        }
        /// <summary>
        /// 插入G_S_Stat_User
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Insert_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string sTitle, string sSelect, string swhere, string sGroup, string stat_Item, string hospitalID)
        {
            // A hospitalID that differs from the session's returns false without touching the
            // table.
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID))
            {
                return false;
            }
            // The posted select text is dropped and stored as empty, as are the link and from
            // clauses; stat_Item is stored under the SOrder key.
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

            return BLL.Stat.Stat_OBill.Insert_G_S_Stat_User(ht);
        }
        /// <summary>
        /// 更新G_S_Stat_User
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Update_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string sTitle, string sSelect, string swhere, string sGroup, string stat_Item, string hospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID))
            {
                return false;
            }
            Hashtable ht = new Hashtable();
            ht.Add("sTitle", sTitle);
            ht.Add("sSelect", sSelect);
            ht.Add("sWhere", swhere);
            ht.Add("sgroup", sGroup);
            ht.Add("Sorder", stat_Item);
            // Key values become quoted equality clauses after EscapeSql doubles the quotes, e.g.
            // a'b becomes 'a''b'.
            string[] strWhere = { "subSysId='" + EscapeSql(subSysId) + "'", "sStatID='" + EscapeSql(sStatID) + "'", "sItemID='" + EscapeSql(sItemID) + "'", "hospitalID='" + EscapeSql(hospitalID) + "'" };
            return BLL.Stat.Stat_OBill.Update_G_S_Stat_User(ht, strWhere);
        }
        private static string EscapeSql(string value)
        {
            // Null passes through as null, so its clause becomes an empty quoted string, e.g.
            // subSysId=''.
            return value == null ? null : value.Replace("'", "''");
        }
        /// <summary>
        /// 获取G_S_Stat_User内容
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public DataTable Get_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string hospitalID)
        {
            // A hospital mismatch returns null here rather than false, so the client must handle a
            // missing table.
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return null;
            return BLL.Stat.Stat_OBill.Get_G_S_Stat_User(hospitalID, subSysId, sStatID, sItemID);
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Delete_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string hospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID))
            {
                return false;
            }
            // The delete is addressed by all four keys, the same ones that the update's where
            // clauses use.
            return BLL.Stat.Stat_OBill.Delete_G_S_Stat_User(subSysId, sStatID, sItemID, hospitalID);
        }

    }
}
