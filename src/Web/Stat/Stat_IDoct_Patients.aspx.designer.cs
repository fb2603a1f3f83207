namespace Web.Stat
{
    public partial class Stat_IDoct_Patients
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::Web.UserCtrl.TitleTool TitleTool1;
        protected global::System.Web.UI.WebControls.DropDownList DDL_SItemID;
        protected global::System.Web.UI.WebControls.TextBox Txt_STitle;
        protected global::System.Web.UI.WebControls.TextBox Txt_HospitalID;
        protected global::System.Web.UI.WebControls.RadioButton RBL_C_AdmissionDate;
        protected global::System.Web.UI.WebControls.RadioButton RBL_C_DischargeDate;
        protected global::System.Web.UI.WebControls.TextBox Txt_StartDate;
        protected global::System.Web.UI.WebControls.TextBox Txt_StopDate;
        protected global::System.Web.UI.WebControls.TextBox Txt_AdmissionDept;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_AdmissionDept;
        protected global::AjaxControlToolkit.AutoCompleteExtender acName;
        protected global::System.Web.UI.WebControls.TextBox Txt_AdmissionWard;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_AdmissionWard;
        protected global::AjaxControlToolkit.AutoCompleteExtender ac_AdmissionWard;
        protected global::System.Web.UI.WebControls.TextBox Txt_DischargeDept;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_DischargeDept;
        protected global::AjaxControlToolkit.AutoCompleteExtender ac_DischargeDept;
        protected global::System.Web.UI.WebControls.TextBox Txt_DischargeWard;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_DischargeWard;
        protected global::AjaxControlToolkit.AutoCompleteExtender ac_DischargeWard;
        protected global::System.Web.UI.WebControls.TextBox Txt_Age1;
        protected global::System.Web.UI.WebControls.TextBox Txt_Age2;
        protected global::System.Web.UI.WebControls.DropDownList DDL_Sex;
        protected global::System.Web.UI.WebControls.DropDownList DDL_BloodType;
        protected global::System.Web.UI.WebControls.DropDownList DDL_FeeType;
        protected global::System.Web.UI.WebControls.DropDownList DDL_Marriage;
        protected global::System.Web.UI.WebControls.TextBox Txt_Occupation;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_Occupation;
        protected global::AjaxControlToolkit.AutoCompleteExtender ac_Occupation;
        protected global::System.Web.UI.WebControls.DropDownList DDL_AdmissionType;
        protected global::System.Web.UI.WebControls.DropDownList DDL_ADMIllnessState;
        protected global::System.Web.UI.WebControls.DropDownList DDL_AdmissionAim;
        protected global::System.Web.UI.WebControls.DropDownList DDL_DischargeType;
        protected global::System.Web.UI.WebControls.TextBox Txt_AttendDoctor;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_AttendDoctor;
        protected global::AjaxControlToolkit.AutoCompleteExtender ac_AttendDoctor;
        protected global::System.Web.UI.WebControls.TextBox Txt_OnDutyDoctor;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_OnDutyDoctor;
        protected global::AjaxControlToolkit.AutoCompleteExtender ac_OnDutyDoctor;
        protected global::System.Web.UI.WebControls.DropDownList DDL_AutopsyFlag;
        protected global::System.Web.UI.WebControls.DropDownList DDL_MRValue;
        protected global::System.Web.UI.WebControls.DropDownList DDL_MRQuality;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_HospitalID;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_SubSysId;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_SStatID;
        protected global::System.Web.UI.WebControls.TextBox Txt_SItemID;
        protected global::System.Web.UI.WebControls.HiddenField HidConfigFlag;
    }
}
