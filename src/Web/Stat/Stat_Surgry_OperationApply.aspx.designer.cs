namespace Web.Stat
{
    public partial class Stat_Surgry_OperationApply
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::Web.UserCtrl.TitleTool TitleTool1;
        protected global::System.Web.UI.WebControls.DropDownList ddl_SItemID;
        protected global::System.Web.UI.WebControls.TextBox txt_STitle;
        protected global::System.Web.UI.WebControls.TextBox txt_HospitalID;
        protected global::System.Web.UI.WebControls.RadioButton rb_ApplyOperDate;
        protected global::System.Web.UI.WebControls.RadioButton rb_OperateDate;
        protected global::System.Web.UI.WebControls.TextBox txt_StartDate;
        protected global::System.Web.UI.WebControls.TextBox txt_StopDate;
        protected global::System.Web.UI.WebControls.TextBox txt_OrderDept;
        protected global::System.Web.UI.WebControls.HiddenField hid_OrderDeptID;
        protected global::AjaxControlToolkit.AutoCompleteExtender act_OrderDept;
        protected global::System.Web.UI.WebControls.TextBox txt_Doctor;
        protected global::System.Web.UI.WebControls.HiddenField hid_DoctorID;
        protected global::AjaxControlToolkit.AutoCompleteExtender act_Doctor;
        protected global::System.Web.UI.WebControls.DropDownList ddl_AnesthesiaDoctor;
        protected global::System.Web.UI.WebControls.DropDownList ddl_BloodDoctor;
        protected global::System.Web.UI.WebControls.DropDownList ddl_OperationDept;
        protected global::System.Web.UI.WebControls.DropDownList ddl_AnesthesiaMethod;
        protected global::System.Web.UI.WebControls.DropDownList ddl_FeeType;
        protected global::System.Web.UI.WebControls.DropDownList ddl_Sex;
        protected global::System.Web.UI.WebControls.DropDownList ddl_OperationGrade;
        protected global::System.Web.UI.WebControls.DropDownList ddl_Nurse;
        protected global::System.Web.UI.WebControls.TextBox txt_Operator;
        protected global::System.Web.UI.WebControls.HiddenField hid_Operator;
        protected global::AjaxControlToolkit.AutoCompleteExtender act_Operator;
        protected global::System.Web.UI.WebControls.DropDownList ddl_CancelFlag;
        protected global::System.Web.UI.WebControls.DropDownList ddl_IsolationFlag;
        protected global::System.Web.UI.WebControls.CheckBox cb_EmergencyFlag;
        protected global::System.Web.UI.WebControls.TextBox TB_SItemID;
        protected global::System.Web.UI.WebControls.HiddenField hid_HospitalID;
        protected global::System.Web.UI.WebControls.HiddenField hid_SubSysId;
        protected global::System.Web.UI.WebControls.HiddenField hid_SStatID;
        protected global::System.Web.UI.WebControls.HiddenField HidConfigFlag;
    }
}
