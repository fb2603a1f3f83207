namespace Web.Stat
{
    public partial class Stat_EMRQC_MrDefects
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.UserControl UCProgress1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.DropDownList DDL_SItemID;
        protected global::System.Web.UI.WebControls.TextBox Txt_STitle;
        protected global::System.Web.UI.WebControls.TextBox Txt_HospitalID;
        protected global::System.Web.UI.HtmlControls.HtmlSelect ddl_C_Date;
        protected global::System.Web.UI.WebControls.TextBox Txt_StartDate;
        protected global::System.Web.UI.WebControls.TextBox Txt_StopDate;
        protected global::System.Web.UI.WebControls.TextBox Txt_OrderDept;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_OrderDept;
        protected global::AjaxControlToolkit.AutoCompleteExtender acName;
        protected global::System.Web.UI.WebControls.TextBox Txt_OrderDoctor;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_OrderDoctor;
        protected global::AjaxControlToolkit.AutoCompleteExtender auto_OrderDoctor;
        protected global::System.Web.UI.WebControls.HiddenField HidConfigFlag;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_HospitalID;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_SubSysId;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_SStatID;
        protected global::System.Web.UI.WebControls.TextBox Txt_SItemID;
        protected global::Web.UserCtrl.TitleTool TitleTool1;
    }
}
