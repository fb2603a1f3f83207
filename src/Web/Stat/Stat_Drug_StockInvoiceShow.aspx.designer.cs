namespace Web.Stat
{
    public partial class Stat_Drug_StockInvoiceShow
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Web.UserCtrl.TitleTool TitleTool1;
        protected global::YYControls.SmartGridView sgv1;
    }
}
