namespace Web.Stat
{
    public partial class Stat_Case_WorkLoad
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::Web.UserCtrl.TitleTool TitleTool1;
        protected global::System.Web.UI.WebControls.DropDownList DDL_SItemID;
        protected global::System.Web.UI.WebControls.TextBox TXT_STitle;
        protected global::System.Web.UI.WebControls.TextBox TXT_HospitalID;
        protected global::System.Web.UI.WebControls.RadioButton RB_Conditions_CatalogDate;
        protected global::System.Web.UI.WebControls.RadioButton RB_Conditions_DischargeDate;
        protected global::System.Web.UI.WebControls.RadioButton RB_Conditions_AdmitDate;
        protected global::System.Web.UI.WebControls.TextBox TXT_StartDate;
        protected global::System.Web.UI.WebControls.TextBox TXT_StopDate;
        protected global::System.Web.UI.WebControls.DropDownList ddlDiagnosisType;
        protected global::System.Web.UI.WebControls.TextBox txtClinicDiag;
        protected global::AjaxControlToolkit.AutoCompleteExtender acName_Diag;
        protected global::System.Web.UI.WebControls.CheckBox chkFirstDiag;
        protected global::System.Web.UI.WebControls.TextBox txtOperation;
        protected global::AjaxControlToolkit.AutoCompleteExtender acName_Operation;
        protected global::System.Web.UI.WebControls.TextBox TXT_Conditions_DischargeDept;
        protected global::System.Web.UI.WebControls.HiddenField H_DischargeDeptID;
        protected global::AjaxControlToolkit.AutoCompleteExtender ACT_DischargeDept;
        protected global::System.Web.UI.WebControls.DropDownList DDL_Conditions_DischargeType;
        protected global::System.Web.UI.WebControls.TextBox TXT_Item_Age1;
        protected global::System.Web.UI.WebControls.TextBox TXT_Item_Age2;
        protected global::System.Web.UI.WebControls.TextBox TXT_Item_Age3;
        protected global::System.Web.UI.WebControls.TextBox TXT_Item_Age4;
        protected global::System.Web.UI.WebControls.TextBox TXT_Group_Age1;
        protected global::System.Web.UI.WebControls.TextBox TXT_Group_Age2;
        protected global::System.Web.UI.WebControls.TextBox TXT_Group_Age3;
        protected global::System.Web.UI.WebControls.TextBox TXT_Group_Age4;
        protected global::System.Web.UI.WebControls.TextBox TB_SItemID;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_HospitalID;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_SubSysId;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_SStatID;
        protected global::System.Web.UI.WebControls.HiddenField hidClinicDiagCode;
        protected global::System.Web.UI.WebControls.HiddenField hidOperationCode;
    }
}
