namespace Web.Stat
{
    public partial class Stat_IBill_CheckOut
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::Web.UserCtrl.TitleTool TitleTool1;
        protected global::System.Web.UI.WebControls.DropDownList DDL_SItemID;
        protected global::System.Web.UI.WebControls.TextBox Txt_STitle;
        protected global::System.Web.UI.WebControls.TextBox Txt_HospitalID;
        protected global::System.Web.UI.WebControls.RadioButton RBL_C_CheckoutDate;
        protected global::System.Web.UI.WebControls.RadioButton RBL_C_TallyDate;
        protected global::System.Web.UI.WebControls.TextBox Txt_StartDate;
        protected global::System.Web.UI.WebControls.TextBox Txt_StopDate;
        protected global::System.Web.UI.WebControls.TextBox Txt_OperatorNo;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_OperatorNo;
        protected global::AjaxControlToolkit.AutoCompleteExtender ac_OperatorNo;
        protected global::System.Web.UI.WebControls.DropDownList DDL_TallyOperator;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_HospitalID;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_SubSysId;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_SStatID;
        protected global::System.Web.UI.WebControls.TextBox Txt_SItemID;
        protected global::System.Web.UI.WebControls.HiddenField HidConfigFlag;
    }
}
