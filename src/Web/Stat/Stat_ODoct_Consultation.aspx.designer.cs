namespace Web.Stat
{
    public partial class Stat_ODoct_Consultation
    {
        protected global::System.Web.UI.WebControls.HiddenField HidConfigFlag;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::Web.UserCtrl.TitleTool TitleTool1;
        protected global::System.Web.UI.WebControls.DropDownList DDL_SItemID;
        protected global::System.Web.UI.WebControls.TextBox TB_STitle;
        protected global::System.Web.UI.WebControls.TextBox TB_HospitalID;
        protected global::System.Web.UI.WebControls.RadioButton RB_Conditions_C_FeeDate;
        protected global::System.Web.UI.WebControls.RadioButton RB_Conditions_VisitDate;
        protected global::System.Web.UI.WebControls.TextBox TB_StartDate;
        protected global::System.Web.UI.WebControls.TextBox TB_StopDate;
        protected global::System.Web.UI.WebControls.DropDownList DDL_Conditions_Title;
        protected global::System.Web.UI.WebControls.DropDownList DDL_Conditions_FeeType;
        protected global::System.Web.UI.WebControls.DropDownList DDL_Conditions_Sex;
        protected global::System.Web.UI.WebControls.TextBox TB_Conditions_SmallAge;
        protected global::System.Web.UI.WebControls.TextBox TB_Conditions_BigAge;
        protected global::System.Web.UI.WebControls.TextBox TB_Conditions_ConsultationDoctor;
        protected global::System.Web.UI.WebControls.HiddenField H_ConsultationDoctorID;
        protected global::AjaxControlToolkit.AutoCompleteExtender ACT_ConsultationDoctor;
        protected global::System.Web.UI.WebControls.TextBox TB_Conditions_ConsultationDept;
        protected global::System.Web.UI.WebControls.HiddenField H_ConsultationDeptID;
        protected global::AjaxControlToolkit.AutoCompleteExtender ACT_ConsultationDept;
        protected global::System.Web.UI.WebControls.TextBox TB_Item_Age1;
        protected global::System.Web.UI.WebControls.TextBox TB_Item_Age2;
        protected global::System.Web.UI.WebControls.TextBox TB_Item_Age3;
        protected global::System.Web.UI.WebControls.TextBox TB_Item_Age4;
        protected global::System.Web.UI.WebControls.TextBox TB_Group_Age1;
        protected global::System.Web.UI.WebControls.TextBox TB_Group_Age2;
        protected global::System.Web.UI.WebControls.TextBox TB_Group_Age3;
        protected global::System.Web.UI.WebControls.TextBox TB_Group_Age4;
        protected global::System.Web.UI.WebControls.TextBox TB_SItemID;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_HospitalID;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_SubSysId;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_SStatID;
    }
}
