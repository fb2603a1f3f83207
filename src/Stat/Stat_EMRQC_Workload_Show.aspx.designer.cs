namespace Stat
{
    public partial class Stat_EMRQC_Workload_Show
    {
        protected global::System.Web.UI.WebControls.Label Lb_Title;
        protected global::System.Web.UI.WebControls.HiddenField hid_ResultXml;
        protected global::YYControls.SmartGridView sgv1;
    }
}
