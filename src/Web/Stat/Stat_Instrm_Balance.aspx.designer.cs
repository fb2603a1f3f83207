namespace Web.Stat
{
    public partial class Stat_Instrm_Balance
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::Web.UserCtrl.TitleTool TitleTool1;
        protected global::System.Web.UI.WebControls.DropDownList DDL_SItemID;
        protected global::System.Web.UI.WebControls.TextBox TB_STitle;
        protected global::System.Web.UI.WebControls.TextBox TB_StartDate;
        protected global::System.Web.UI.WebControls.TextBox TB_StopDate;
        protected global::System.Web.UI.WebControls.DropDownList DDL_StockDept;
        protected global::System.Web.UI.WebControls.DropDownList DDL_Conditions_DrugFlag;
        protected global::System.Web.UI.WebControls.TextBox TB_Conditions_DrugName;
        protected global::System.Web.UI.WebControls.HiddenField H_DrugCode;
        protected global::AjaxControlToolkit.AutoCompleteExtender ACT_DrugName;
        protected global::System.Web.UI.WebControls.DropDownList DDL_Conditions_Manufacturer;
        protected global::System.Web.UI.WebControls.TextBox TB_SItemID;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_HospitalID;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_SubSysId;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_SStatID;
    }
}
