namespace Web.Stat
{
    public partial class Stat_DrugsASTotal_ByDoctor
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::Web.UserCtrl.TitleTool TitleTool1;
        protected global::System.Web.UI.WebControls.TextBox txt_DateStart;
        protected global::System.Web.UI.WebControls.TextBox txt_DateEnd;
        protected global::System.Web.UI.WebControls.DropDownList ddl_OrderDept;
        protected global::System.Web.UI.WebControls.DropDownList ddl_OrderDoctor;
        protected global::System.Web.UI.WebControls.HiddenField Hid_HospitalID;
        protected global::System.Web.UI.WebControls.HiddenField Hid_Search;
        protected global::System.Web.UI.WebControls.DropDownList ddl_DataType;
    }
}
