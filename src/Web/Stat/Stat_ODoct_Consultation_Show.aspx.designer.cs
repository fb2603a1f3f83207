namespace Web.Stat
{
    public partial class Stat_ODoct_Consultation_Show
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected Web.UserCtrl.TitleTool TitleTool1;
        protected System.Web.UI.WebControls.Label Lb_Title;
        protected System.Web.UI.WebControls.Table Table_TxtCon;
        protected System.Web.UI.WebControls.HiddenField hid_Sql;
        protected YYControls.SmartGridView sgv1;
    }
}
