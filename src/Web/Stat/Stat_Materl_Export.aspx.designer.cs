namespace Web.Stat
{
    public partial class Stat_Materl_Export
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::Web.UserCtrl.TitleTool TitleTool1;
        protected global::System.Web.UI.WebControls.DropDownList DDL_SItemID;
        protected global::System.Web.UI.WebControls.TextBox TB_STitle;
        protected global::System.Web.UI.WebControls.TextBox h_flag111;
        protected global::System.Web.UI.WebControls.RadioButton RB_Conditions_ApplyDate;
        protected global::System.Web.UI.WebControls.RadioButton RB_Conditions_CheckDate;
        protected global::System.Web.UI.WebControls.RadioButton RB_Conditions_ExportDate;
        protected global::System.Web.UI.WebControls.RadioButton RB_Conditions_CancelDate;
        protected global::System.Web.UI.WebControls.TextBox TB_StartDate;
        protected global::System.Web.UI.WebControls.TextBox TB_StopDate;
        protected global::System.Web.UI.WebControls.DropDownList DDL_StockDept;
        protected global::System.Web.UI.WebControls.DropDownList DDL_Conditions_ExportClass;
        protected global::System.Web.UI.WebControls.DropDownList DDL_Conditions_Manufacturer;
        protected global::System.Web.UI.WebControls.TextBox TB_Conditions_ReceiverDept;
        protected global::System.Web.UI.WebControls.HiddenField H_ReceiverDept;
        protected global::AjaxControlToolkit.AutoCompleteExtender ACT_ReceiverDept;
        protected global::System.Web.UI.WebControls.TextBox TB_Conditions_ReceiverStaff;
        protected global::System.Web.UI.WebControls.HiddenField H_ReceiverStaffID;
        protected global::AjaxControlToolkit.AutoCompleteExtender ACT_ReceiverStaff;
        protected global::System.Web.UI.WebControls.TextBox TB_Conditions_ApplyOper;
        protected global::System.Web.UI.WebControls.HiddenField H_ApplyOperID;
        protected global::AjaxControlToolkit.AutoCompleteExtender ACT_ApplyOper;
        protected global::System.Web.UI.WebControls.TextBox TB_Conditions_CheckOper;
        protected global::System.Web.UI.WebControls.HiddenField H_CheckOperID;
        protected global::AjaxControlToolkit.AutoCompleteExtender ACT_CheckOper;
        protected global::System.Web.UI.WebControls.TextBox TB_Conditions_ExportOper;
        protected global::System.Web.UI.WebControls.HiddenField H_ExportOperID;
        protected global::AjaxControlToolkit.AutoCompleteExtender ACT_ExportOper;
        protected global::System.Web.UI.WebControls.TextBox TB_Conditions_Purchaser;
        protected global::System.Web.UI.WebControls.HiddenField H_PurchaserID;
        protected global::AjaxControlToolkit.AutoCompleteExtender ACT_Purchaser;
        protected global::System.Web.UI.WebControls.DropDownList DDL_Conditions_DrugFlag;
        protected global::System.Web.UI.WebControls.TextBox TB_Conditions_DrugName;
        protected global::System.Web.UI.WebControls.HiddenField H_DrugCode;
        protected global::AjaxControlToolkit.AutoCompleteExtender ACT_DrugName;
        protected global::System.Web.UI.WebControls.DropDownList DDL_Conditions_StoreHouse;
        protected global::System.Web.UI.WebControls.DropDownList DDL_Conditions_ConfirmationFlag;
        protected global::System.Web.UI.WebControls.TextBox TB_SItemID;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_HospitalID;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_SubSysId;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_SStatID;
    }
}
