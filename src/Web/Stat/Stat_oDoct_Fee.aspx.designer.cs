namespace Web.Stat
{
    public partial class Stat_oDoct_Fee
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::Web.UserCtrl.TitleTool TitleTool1;
        protected global::System.Web.UI.WebControls.DropDownList DDL_SItemID;
        protected global::System.Web.UI.WebControls.TextBox TB_STitle;
        protected global::System.Web.UI.WebControls.TextBox TB_HospitalID;
        protected global::System.Web.UI.WebControls.RadioButton RBL_C_VisitDate;
        protected global::System.Web.UI.WebControls.TextBox Txt_StartDate;
        protected global::System.Web.UI.WebControls.TextBox Txt_StopDate;
        protected global::System.Web.UI.WebControls.DropDownList DDL_Conditions_TimeSlice;
        protected global::System.Web.UI.WebControls.DropDownList DDL_FeeType;
        protected global::System.Web.UI.WebControls.DropDownList DDL_Sex;
        protected global::System.Web.UI.WebControls.TextBox TB_Conditions_SmallAge;
        protected global::System.Web.UI.WebControls.TextBox TB_Conditions_BigAge;
        protected global::System.Web.UI.WebControls.TextBox Txt_PriceClass;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_PriceClass;
        protected global::AjaxControlToolkit.AutoCompleteExtender ac_PriceClass;
        protected global::System.Web.UI.WebControls.TextBox Txt_PriceCode;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_PriceCode;
        protected global::AjaxControlToolkit.AutoCompleteExtender ac_PriceCode;
        protected global::System.Web.UI.WebControls.TextBox Txt_PerformDept;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_PerformDept;
        protected global::AjaxControlToolkit.AutoCompleteExtender ac_PerformDept;
        protected global::System.Web.UI.WebControls.DropDownList DDL_FeeFlag;
        protected global::System.Web.UI.WebControls.TextBox TB_Item_Age1;
        protected global::System.Web.UI.WebControls.TextBox TB_Item_Age2;
        protected global::System.Web.UI.WebControls.TextBox TB_Item_Age3;
        protected global::System.Web.UI.WebControls.TextBox TB_Item_Age4;
        protected global::System.Web.UI.WebControls.TextBox TB_Group_Age1;
        protected global::System.Web.UI.WebControls.TextBox TB_Group_Age2;
        protected global::System.Web.UI.WebControls.TextBox TB_Group_Age3;
        protected global::System.Web.UI.WebControls.TextBox TB_Group_Age4;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_HospitalID;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_SubSysId;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_SStatID;
        protected global::System.Web.UI.WebControls.TextBox TB_SItemID;
        protected global::System.Web.UI.WebControls.HiddenField HidConfigFlag;
    }
}
