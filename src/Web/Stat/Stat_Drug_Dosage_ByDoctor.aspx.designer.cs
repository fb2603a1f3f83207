namespace Web.Stat
{
    public partial class Stat_Drug_Dosage_ByDoctor
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Web.UserCtrl.TitleTool TitleTool1;
        protected global::System.Web.UI.WebControls.DropDownList DDL_Essentialflag;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_Flag;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_statItem;
        protected global::System.Web.UI.WebControls.DropDownList DDL_StockDept;
        protected global::System.Web.UI.WebControls.RadioButton rbn_RecipeDate;
        protected global::System.Web.UI.WebControls.RadioButton rbn_DispenseDate;
        protected global::System.Web.UI.WebControls.TextBox Txt_StartDate;
        protected global::System.Web.UI.WebControls.TextBox Txt_EndDate;
        protected global::System.Web.UI.WebControls.TextBox Txt_Manufacturer;
        protected global::System.Web.UI.WebControls.TextBox Txt_Num;
        protected global::System.Web.UI.WebControls.TextBox Txt_OrderDept;
        protected global::System.Web.UI.WebControls.DropDownList DDL_FeeType;
        protected global::System.Web.UI.WebControls.CheckBoxList Cbx_Type;
        protected global::System.Web.UI.WebControls.TextBox Txt_StatTopNum;
        protected global::System.Web.UI.WebControls.TextBox Txt_DrugCode;
        protected global::System.Web.UI.WebControls.DropDownList DDL_Pharmacology;
        protected global::System.Web.UI.WebControls.DropDownList DDL_DrugToxin;
        protected global::System.Web.UI.WebControls.DropDownList DDL_DrugForm;
        protected global::System.Web.UI.WebControls.RadioButtonList Rbl_StatItem;
        protected global::System.Web.UI.WebControls.RadioButtonList Rbl_StatOrder;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_OrderDept;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_Manufacturer;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_DrugCode;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_OperName;
    }
}
