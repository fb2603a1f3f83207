namespace Web.Stat
{
    public partial class Stat_Instrm_Depreciation
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::Web.UserCtrl.TitleTool TitleTool1;
        protected global::System.Web.UI.WebControls.DropDownList DDL_SItemID;
        protected global::System.Web.UI.WebControls.TextBox TB_STitle;
        protected global::System.Web.UI.WebControls.RadioButton rad_StartDate;
        protected global::System.Web.UI.WebControls.RadioButton rad_ManDate;
        protected global::System.Web.UI.WebControls.RadioButton rad_DepreciationDate;
        protected global::System.Web.UI.WebControls.TextBox TB_StartDate;
        protected global::System.Web.UI.WebControls.TextBox TB_StopDate;
        protected global::System.Web.UI.WebControls.RadioButton rad_byYear;
        protected global::System.Web.UI.WebControls.RadioButton rad_byMonth;
        protected global::System.Web.UI.WebControls.RadioButton rad_instrm;
        protected global::System.Web.UI.WebControls.RadioButton rad_Accessory;
        protected global::System.Web.UI.WebControls.RadioButton rad_all;
        protected global::System.Web.UI.WebControls.DropDownList ddl_instrmClass;
        protected global::System.Web.UI.WebControls.TextBox txt_instrmName;
        protected global::System.Web.UI.WebControls.HiddenField h_instrmCode;
        protected global::AjaxControlToolkit.AutoCompleteExtender ACT_instrmName;
        protected global::System.Web.UI.WebControls.DropDownList ddl_statClass;
        protected global::System.Web.UI.WebControls.DropDownList ddl_Manuf;
        protected global::System.Web.UI.WebControls.TextBox TB_Conditions_SupplyDept;
        protected global::System.Web.UI.WebControls.HiddenField H_SupplyID;
        protected global::AjaxControlToolkit.AutoCompleteExtender ac_SupplyDept;
        protected global::System.Web.UI.WebControls.DropDownList DDL_Conditions_Manufacturer;
        protected global::System.Web.UI.WebControls.DropDownList ddl_StockFlag;
        protected global::System.Web.UI.WebControls.DropDownList ddl_CostingFlag;
        protected global::System.Web.UI.WebControls.DropDownList ddl_QualityGrade;
        protected global::System.Web.UI.WebControls.DropDownList ddlInstrmStatus;
        protected global::System.Web.UI.WebControls.DropDownList ddl_ABCClacc;
        protected global::System.Web.UI.WebControls.DropDownList ddl_ValuedFlag;
        protected global::System.Web.UI.WebControls.DropDownList ddl_DepreciationMethod;
        protected global::System.Web.UI.WebControls.TextBox txt_operater;
        protected global::System.Web.UI.WebControls.HiddenField h_operaterCode;
        protected global::AjaxControlToolkit.AutoCompleteExtender Auto_operater;
        protected global::System.Web.UI.WebControls.TextBox TB_SItemID;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_HospitalID;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_SubSysId;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_SStatID;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_CurrentDeptID;
    }
}
