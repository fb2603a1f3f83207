namespace Web.Stat
{
    public partial class Stat_Drug_Sale_Bottom
    {
        protected global::YYControls.SmartGridView sgv1;
        protected global::System.Web.UI.WebControls.HiddenField hid_Sql;
    }
}
