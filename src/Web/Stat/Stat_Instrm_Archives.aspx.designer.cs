namespace Web.Stat
{
    public partial class Stat_Instrm_Archives
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::Web.UserCtrl.TitleTool TitleTool1;
        protected global::System.Web.UI.WebControls.DropDownList DDL_SItemID;
        protected global::System.Web.UI.WebControls.TextBox Txt_STitle;
        protected global::System.Web.UI.WebControls.TextBox Txt_HospitalID;
        protected global::System.Web.UI.WebControls.RadioButton RBL_C_StartDate;
        protected global::System.Web.UI.WebControls.RadioButton RBL_C_ManDate;
        protected global::System.Web.UI.WebControls.RadioButton RBL_C_PurchaseDate;
        protected global::System.Web.UI.WebControls.TextBox Txt_StartDate;
        protected global::System.Web.UI.WebControls.TextBox Txt_StopDate;
        protected global::System.Web.UI.WebControls.RadioButton Rbl_Year;
        protected global::System.Web.UI.WebControls.RadioButton Rbl_Month;
        protected global::System.Web.UI.WebControls.RadioButton Rbl_Day;
        protected global::System.Web.UI.WebControls.RadioButton Rbl_All;
        protected global::System.Web.UI.WebControls.RadioButton Rbl_Instrm;
        protected global::System.Web.UI.WebControls.RadioButton Rbl_Accessory;
        protected global::System.Web.UI.WebControls.DropDownList DDL_Instrm_Class;
        protected global::System.Web.UI.WebControls.TextBox Txt_InstrumentName;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_InstrumentCode;
        protected global::AjaxControlToolkit.AutoCompleteExtender auto_InstrumentName;
        protected global::System.Web.UI.WebControls.DropDownList DDL_StatClass;
        protected global::System.Web.UI.WebControls.TextBox Txt_ManufacturerName;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_ManufacturerID;
        protected global::AjaxControlToolkit.AutoCompleteExtender ac_ManufacturerName;
        protected global::System.Web.UI.WebControls.TextBox Txt_DeptName;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_DeptID;
        protected global::AjaxControlToolkit.AutoCompleteExtender ac_DeptName;
        protected global::System.Web.UI.WebControls.TextBox Txt_AgentCode;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_AgentCode;
        protected global::AjaxControlToolkit.AutoCompleteExtender ac_AgentCode;
        protected global::System.Web.UI.WebControls.DropDownList DDL_StockFlag;
        protected global::System.Web.UI.WebControls.DropDownList DDL_CostingFlag;
        protected global::System.Web.UI.WebControls.DropDownList DDL_QualityGrade;
        protected global::System.Web.UI.WebControls.DropDownList DDL_InstrmStatus;
        protected global::System.Web.UI.WebControls.DropDownList DDL_ABCClass;
        protected global::System.Web.UI.WebControls.DropDownList DDL_ValuedFlag;
        protected global::System.Web.UI.WebControls.TextBox Txt_Operator;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_Operator;
        protected global::AjaxControlToolkit.AutoCompleteExtender auto_Operator;
        protected global::System.Web.UI.WebControls.DropDownList DDL_MaintainFlag;
        protected global::System.Web.UI.WebControls.TextBox Txt_Price;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_HospitalID;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_SubSysId;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_SStatID;
        protected global::System.Web.UI.WebControls.TextBox Txt_SItemID;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_CurrentDeptID;
    }
}
