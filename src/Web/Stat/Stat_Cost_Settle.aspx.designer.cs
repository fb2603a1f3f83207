namespace Web.Stat
{
    public partial class Stat_Cost_Settle
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::Web.UserCtrl.TitleTool TitleTool1;
        protected global::System.Web.UI.WebControls.DropDownList DDL_SItemID;
        protected global::System.Web.UI.WebControls.TextBox Txt_STitle;
        protected global::System.Web.UI.WebControls.TextBox Txt_HospitalID;
        protected global::System.Web.UI.WebControls.RadioButton RBL_C_SettleDate;
        protected global::System.Web.UI.WebControls.RadioButton RBL_C_CheckoutDate;
        protected global::System.Web.UI.WebControls.TextBox Txt_StartDate;
        protected global::System.Web.UI.WebControls.TextBox Txt_StopDate;
        protected global::System.Web.UI.WebControls.DropDownList DDL_FeeType;
        protected global::System.Web.UI.WebControls.TextBox Txt_PatientID;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_PatientID;
        protected global::AjaxControlToolkit.AutoCompleteExtender ac_PatientID;
        protected global::System.Web.UI.WebControls.DropDownList DDL_Sex;
        protected global::System.Web.UI.WebControls.TextBox Txt_Fee;
        protected global::System.Web.UI.WebControls.DropDownList DDL_PrintFlag;
        protected global::System.Web.UI.WebControls.DropDownList DDL_FeeFlag;
        protected global::System.Web.UI.WebControls.TextBox Txt_OperatorNo;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_OperatorNo;
        protected global::AjaxControlToolkit.AutoCompleteExtender ac_OperatorNo;
        protected global::System.Web.UI.WebControls.TextBox Txt_MRFeeClass;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_MRFeeClass;
        protected global::AjaxControlToolkit.AutoCompleteExtender ac_MRFeeClass;
        protected global::System.Web.UI.WebControls.DropDownList DDL_G_B_payment_type;
        protected global::System.Web.UI.WebControls.TextBox Txt_AccountantClass;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_AccountantClass;
        protected global::AjaxControlToolkit.AutoCompleteExtender ac_AccountantClass;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_HospitalID;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_SubSysId;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_SStatID;
        protected global::System.Web.UI.WebControls.TextBox Txt_SItemID;
    }
}
