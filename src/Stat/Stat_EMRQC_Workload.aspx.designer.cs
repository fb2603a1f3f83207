namespace Stat
{
    public partial class Stat_EMRQC_Workload
    {
        protected global::Web.UserCtrl.TitleTool TitleTool1;
        protected global::System.Web.UI.UserControl UCProgress1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlSelect ddl_C_Date;
        protected global::System.Web.UI.WebControls.TextBox Txt_StartDate;
        protected global::System.Web.UI.WebControls.TextBox Txt_StopDate;
    }
}
