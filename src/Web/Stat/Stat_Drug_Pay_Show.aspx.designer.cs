namespace Web.Stat
{
    public partial class Stat_Drug_PayShow
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Web.UserCtrl.TitleTool TitleTool1;
        protected global::YYControls.SmartGridView sgv1;
    }
}
