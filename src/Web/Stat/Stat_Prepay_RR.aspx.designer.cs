namespace Web.Stat
{
    public partial class Stat_Prepay_RR
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::Web.UserCtrl.TitleTool TitleTool1;

        protected global::System.Web.UI.WebControls.DropDownList DDL_SItemID;

        protected global::System.Web.UI.WebControls.TextBox TB_STitle;

        protected global::System.Web.UI.WebControls.DropDownList DDL_HospitalID;

        protected global::System.Web.UI.WebControls.RadioButton RB_Conditions_FeeDate;

        protected global::System.Web.UI.WebControls.RadioButton RB_Conditions_SettleDate;

        protected global::System.Web.UI.WebControls.TextBox TB_StartDate;

        protected global::System.Web.UI.WebControls.TextBox TB_StopDate;

        protected global::System.Web.UI.WebControls.CheckBox RB_Conditions_Prepay;

        protected global::System.Web.UI.WebControls.CheckBox RB_Conditions_OPrepay;

        protected global::System.Web.UI.WebControls.DropDownList DDL_Conditions_FeeType;

        protected global::System.Web.UI.WebControls.TextBox TXT_Conditions_PatientID;

        protected global::System.Web.UI.WebControls.DropDownList DDL_Conditions_HandleType;

        protected global::System.Web.UI.WebControls.TextBox TB_Conditions_Operator;

        protected global::System.Web.UI.WebControls.HiddenField H_OperatorID;

        protected global::AjaxControlToolkit.AutoCompleteExtender ACT_Operator;

        protected global::System.Web.UI.WebControls.TextBox Txt_Fee;

        protected global::System.Web.UI.WebControls.DropDownList DDL_Conditions_PaymentType;

        protected global::System.Web.UI.WebControls.TextBox TXT_Conditions_Bank;

        protected global::System.Web.UI.WebControls.TextBox TB_SItemID;

        protected global::System.Web.UI.WebControls.HiddenField Hidden_HospitalID;

        protected global::System.Web.UI.WebControls.HiddenField Hidden_SubSysId;

        protected global::System.Web.UI.WebControls.HiddenField Hidden_SStatID;

        protected global::System.Web.UI.WebControls.HiddenField HidConfigFlag;
    }
}
