namespace Web.Stat
{
    public partial class Stat_asylumPatient_Bottom
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_Flag;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_Date;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_Type;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_StartDate;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_StopDate;
        protected global::YYControls.SmartGridView sgv1;
    }
}
