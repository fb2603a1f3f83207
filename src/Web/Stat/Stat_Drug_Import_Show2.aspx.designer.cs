namespace Web.Stat
{
    public partial class Stat_Drug_Import_Show2
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_Form_HospitalID;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_Form_Con;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_Form_SItem;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_Form_Group;
        protected global::System.Web.UI.WebControls.HiddenField hid_Sql;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_Form_StrCondition;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_Form_Stitle;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_SortFlag;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_Count;
        protected global::Web.UserCtrl.TitleTool TitleTool1;
        protected global::System.Web.UI.WebControls.Label Lb_Title;
        protected global::System.Web.UI.WebControls.Table Table_TxtCon;
        protected global::YYControls.SmartGridView sgv1;
    }
}
