namespace Web.Stat
{
    public partial class Stat_oDoct_Fee_Show
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.TextBox Txt_Form_HospitalID;
        protected global::System.Web.UI.WebControls.TextBox Txt_Form_Con;
        protected global::System.Web.UI.WebControls.HiddenField hid_Sql;
        protected global::System.Web.UI.WebControls.TextBox Txt_Form_TxtCon;
        protected global::System.Web.UI.WebControls.TextBox Txt_Form_SItem;
        protected global::System.Web.UI.WebControls.TextBox Txt_Form_Group;
        protected global::System.Web.UI.WebControls.TextBox Txt_Form_Method;
        protected global::Web.UserCtrl.TitleTool TitleTool1;
        protected global::System.Web.UI.WebControls.LinkButton LbtnPrint;
        protected global::System.Web.UI.WebControls.Label Lb_Title;
        protected global::System.Web.UI.WebControls.Table Table_TxtCon;
        protected global::YYControls.SmartGridView sgv1;
        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
