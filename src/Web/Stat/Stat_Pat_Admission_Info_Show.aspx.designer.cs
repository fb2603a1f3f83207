namespace Web.Stat
{
    public partial class Stat_Pat_Admission_Info_Show
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Web.UserCtrl.TitleTool TitleTool1;

        protected global::System.Web.UI.WebControls.Label Lb_Title;

        protected global::System.Web.UI.WebControls.HiddenField hid_Sql;

        protected global::System.Web.UI.WebControls.Table Table_TxtCon;

        protected global::YYControls.SmartGridView sgv1;
    }
}
