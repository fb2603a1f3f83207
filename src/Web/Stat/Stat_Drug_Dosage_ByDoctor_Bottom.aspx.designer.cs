namespace Web.Stat
{
    public partial class Stat_Drug_Dosage_ByDoctor_Bottom
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::YYControls.SmartGridView sgv1;
    }
}
