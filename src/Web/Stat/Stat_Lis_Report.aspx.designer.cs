namespace Web.Stat
{
    public partial class Stat_Lis_Report
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::Web.UserCtrl.TitleTool TitleTool1;
        protected global::System.Web.UI.WebControls.DropDownList DDL_SItemID;
        protected global::System.Web.UI.WebControls.TextBox Txt_STitle;
        protected global::System.Web.UI.WebControls.TextBox Txt_HospitalID;
        protected global::System.Web.UI.WebControls.RadioButton RBL_C_ReqDate;
        protected global::System.Web.UI.WebControls.RadioButton RBL_C_ExamDate;
        protected global::System.Web.UI.WebControls.RadioButton RBL_C_ReportDate;
        protected global::System.Web.UI.WebControls.TextBox Txt_StartDate;
        protected global::System.Web.UI.WebControls.TextBox Txt_StopDate;
        protected global::System.Web.UI.WebControls.DropDownList DDL_FeeType;
        protected global::System.Web.UI.WebControls.DropDownList DDL_Sex;
        protected global::System.Web.UI.WebControls.DropDownList DDL_Country;
        protected global::System.Web.UI.WebControls.TextBox Txt_PerformDept;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_PerformDept;
        protected global::AjaxControlToolkit.AutoCompleteExtender ac_PerformDept;
        protected global::System.Web.UI.WebControls.TextBox Txt_Nation;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_Nation;
        protected global::AjaxControlToolkit.AutoCompleteExtender ac_Nation;
        protected global::System.Web.UI.WebControls.DropDownList DDL_Marriage;
        protected global::System.Web.UI.WebControls.TextBox Txt_Native;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_Native;
        protected global::AjaxControlToolkit.AutoCompleteExtender ac_Native;
        protected global::System.Web.UI.WebControls.DropDownList DDL_ExamClass;
        protected global::System.Web.UI.WebControls.TextBox Txt_Age1;
        protected global::System.Web.UI.WebControls.TextBox Txt_Age2;
        protected global::System.Web.UI.WebControls.TextBox Txt_ReqDept;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_ReqDept;
        protected global::AjaxControlToolkit.AutoCompleteExtender ac_ReqDept;
        protected global::System.Web.UI.WebControls.DropDownList DDL_PatientSource;
        protected global::System.Web.UI.WebControls.TextBox Txt_PriceName;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_PriceCode;
        protected global::AjaxControlToolkit.AutoCompleteExtender ac_PriceName;
        protected global::System.Web.UI.WebControls.TextBox Txt_Fee1;
        protected global::System.Web.UI.WebControls.TextBox Txt_Fee2;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_HospitalID;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_SubSysId;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_SStatID;
        protected global::System.Web.UI.WebControls.TextBox Txt_SItemID;
        protected global::System.Web.UI.WebControls.HiddenField HidConfigFlag;
    }
}
