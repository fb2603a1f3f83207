namespace Web.Stat
{
    public partial class Stat_asylumPatient
    {
        protected global::Web.UserCtrl.TitleTool TitleTool1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_Flag;
        protected global::System.Web.UI.WebControls.RadioButton rbn_AdmissionDate;
        protected global::System.Web.UI.WebControls.RadioButton DischargeDate;
        protected global::System.Web.UI.HtmlControls.HtmlSelect ddl_C_Date;
        protected global::System.Web.UI.WebControls.TextBox Txt_StartDate;
        protected global::System.Web.UI.WebControls.TextBox Txt_EndDate;
        protected global::System.Web.UI.WebControls.RadioButton rbn_FeeType;
        protected global::System.Web.UI.WebControls.RadioButton rbn_AdmissionType;
        protected global::System.Web.UI.WebControls.RadioButton rbn_AdmissionAim;
        protected global::System.Web.UI.WebControls.RadioButton rbn_DischargeMethod;
    }
}
