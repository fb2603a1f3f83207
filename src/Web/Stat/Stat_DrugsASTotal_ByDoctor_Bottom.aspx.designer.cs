namespace Web.Stat
{
    public partial class Stat_DrugsASTotal_ByDoctor_Bottom
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::YYControls.SmartGridView grv;
        protected global::System.Web.UI.WebControls.ObjectDataSource objSrcGridView;
        protected global::System.Web.UI.WebControls.HiddenField Hid_SortFlag;
        protected global::System.Web.UI.WebControls.HiddenField Hid_GroupFlag;
        protected global::System.Web.UI.WebControls.Button Submit_SortFlag;
        protected global::System.Web.UI.UserControl UCProgress1;
    }
}
