namespace Web.Stat
{
    public partial class Stat_IDoct_Operation
    {
        protected global::System.Web.UI.WebControls.HiddenField HidConfigFlag;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::Web.UserCtrl.TitleTool TitleTool1;
        protected global::System.Web.UI.WebControls.DropDownList DDL_SItemID;
        protected global::System.Web.UI.WebControls.TextBox TXT_STitle;
        protected global::System.Web.UI.WebControls.TextBox TXT_HospitalID;
        protected global::System.Web.UI.WebControls.RadioButton RB_Conditions_TransfusionDate;
        protected global::System.Web.UI.WebControls.RadioButton RB_Conditions_AdmitDate;
        protected global::System.Web.UI.WebControls.RadioButton RB_Conditions_DischargeDate;
        protected global::System.Web.UI.WebControls.TextBox TXT_StartDate;
        protected global::System.Web.UI.WebControls.TextBox TXT_StopDate;
        protected global::System.Web.UI.WebControls.TextBox TXT_Conditions_AdmitDept;
        protected global::System.Web.UI.WebControls.HiddenField H_AdmitDeptID;
        protected global::AjaxControlToolkit.AutoCompleteExtender ACT_AdmitDept;
        protected global::System.Web.UI.WebControls.TextBox TXT_Conditions_AdmitWard;
        protected global::System.Web.UI.WebControls.HiddenField H_AdmitWardID;
        protected global::AjaxControlToolkit.AutoCompleteExtender ACT_AdmitWard;
        protected global::System.Web.UI.WebControls.TextBox TXT_Conditions_DischargeDept;
        protected global::System.Web.UI.WebControls.HiddenField H_DischargeDeptID;
        protected global::AjaxControlToolkit.AutoCompleteExtender ACT_DischargeDept;
        protected global::System.Web.UI.WebControls.TextBox TXT_Conditions_DischargeWard;
        protected global::System.Web.UI.WebControls.HiddenField H_DischargeWardID;
        protected global::AjaxControlToolkit.AutoCompleteExtender ACT_DischargeWard;
        protected global::System.Web.UI.WebControls.TextBox TXT_Conditions_SmallAge;
        protected global::System.Web.UI.WebControls.TextBox TXT_Conditions_BigAge;
        protected global::System.Web.UI.WebControls.DropDownList DDL_Conditions_Sex;
        protected global::System.Web.UI.WebControls.DropDownList DDL_Conditions_BloodType;
        protected global::System.Web.UI.WebControls.DropDownList DDL_Conditions_FeeType;
        protected global::System.Web.UI.WebControls.DropDownList DDL_Conditions_Marriage;
        protected global::System.Web.UI.WebControls.DropDownList DDL_Conditions_Occupation;
        protected global::System.Web.UI.WebControls.DropDownList DDL_Conditions_AdmissionType;
        protected global::System.Web.UI.WebControls.DropDownList DDL_Conditions_ADMIllnessState;
        protected global::System.Web.UI.WebControls.DropDownList DDL_Conditions_AdmissionAim;
        protected global::System.Web.UI.WebControls.DropDownList DDL_Conditions_DischargeType;
        protected global::System.Web.UI.WebControls.TextBox TXT_Conditions_AttendDoctor;
        protected global::System.Web.UI.WebControls.HiddenField H_AttendDoctorID;
        protected global::AjaxControlToolkit.AutoCompleteExtender ACT_AttendDoctor;
        protected global::System.Web.UI.WebControls.TextBox TXT_Conditions_OnDutyDoctor;
        protected global::System.Web.UI.WebControls.HiddenField H_OnDutyDoctorID;
        protected global::AjaxControlToolkit.AutoCompleteExtender ACT_OnDutyDoctor;
        protected global::System.Web.UI.WebControls.DropDownList ddlIncisionGrade;
        protected global::System.Web.UI.WebControls.DropDownList ddlHealingGrade;
        protected global::System.Web.UI.WebControls.DropDownList ddlAnaesthesiaMethod;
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
    }
}
