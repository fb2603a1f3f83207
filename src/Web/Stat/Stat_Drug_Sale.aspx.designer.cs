namespace Web.Stat
{
    public partial class Stat_Drug_Sale
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Web.UserCtrl.TitleTool TitleTool1;
        protected global::System.Web.UI.WebControls.DropDownList DDL_Essentialflag;
        protected global::System.Web.UI.WebControls.DropDownList DDL_DrugClass;
        protected global::System.Web.UI.WebControls.DropDownList DDL_StockDept;
        protected global::System.Web.UI.WebControls.RadioButton rbn_RecipeDate;
        protected global::System.Web.UI.WebControls.RadioButton rbn_DispenseDate;
        protected global::System.Web.UI.WebControls.TextBox Txt_StartDate;
        protected global::System.Web.UI.WebControls.TextBox Txt_EndDate;
        protected global::System.Web.UI.WebControls.TextBox Txt_OrderDept;
        protected global::System.Web.UI.WebControls.DropDownList DDL_FeeType;
        protected global::System.Web.UI.WebControls.CheckBoxList Cbx_Type;
        protected global::System.Web.UI.WebControls.CheckBox Cbx_EssentialFlag;
        protected global::System.Web.UI.WebControls.TextBox Txt_DrugCode;
        protected global::System.Web.UI.WebControls.DropDownList DDL_Pharmacology;
        protected global::System.Web.UI.WebControls.DropDownList DDL_DrugToxin;
        protected global::System.Web.UI.WebControls.DropDownList DDL_DrugForm;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_OrderDept;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_Manufacturer;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_DrugCode;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_OperName;
        protected global::System.Web.UI.WebControls.RadioButtonList Rbl_StatItem1;
        protected global::System.Web.UI.WebControls.RadioButtonList Rbl_StatItem2;
        protected global::System.Web.UI.WebControls.RadioButtonList Rbl_StatItem3;
        protected global::System.Web.UI.WebControls.TextBox Txt_Manufacturer;
    }
}
