namespace Web.Stat
{
    public partial class Stat_Regist_Fee
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::Web.UserCtrl.TitleTool TitleTool1;
        protected global::System.Web.UI.WebControls.DropDownList DDL_SItemID;
        protected global::System.Web.UI.WebControls.TextBox Txt_STitle;
        protected global::System.Web.UI.WebControls.TextBox Txt_HospitalID;
        protected global::System.Web.UI.WebControls.RadioButton RBL_C_FeeDate;
        protected global::System.Web.UI.WebControls.RadioButton RBL_C_VisitDate;
        protected global::System.Web.UI.WebControls.RadioButton RBL_C_CheckoutDate;
        protected global::System.Web.UI.WebControls.TextBox Txt_StartDate;
        protected global::System.Web.UI.WebControls.TextBox Txt_StopDate;
        protected global::System.Web.UI.WebControls.DropDownList DDL_PrintFlag;
        protected global::System.Web.UI.WebControls.DropDownList DDL_FeeType;
        protected global::System.Web.UI.WebControls.TextBox Txt_Name;
        protected global::System.Web.UI.WebControls.DropDownList DDL_Sex;
        protected global::System.Web.UI.WebControls.DropDownList DDL_OrderDept;
        protected global::AjaxControlToolkit.ListSearchExtender ListSearchExtender_OrderDept;
        protected global::System.Web.UI.WebControls.DropDownList DDL_OrderDoctor;
        protected global::AjaxControlToolkit.ListSearchExtender ListSearchExtender1;
        protected global::System.Web.UI.WebControls.DropDownList DDL_PerformDept;
        protected global::AjaxControlToolkit.ListSearchExtender ListSearchExtender2;
        protected global::System.Web.UI.WebControls.DropDownList DDL_OperatorNo;
        protected global::AjaxControlToolkit.ListSearchExtender ListSearchExtender3;
        protected global::System.Web.UI.WebControls.TextBox Txt_Fee;
        protected global::System.Web.UI.WebControls.DropDownList DDL_FeeFlag;
        protected global::System.Web.UI.WebControls.DropDownList DDL_PriceClass;
        protected global::System.Web.UI.WebControls.DropDownList DDL_PriceCode;
        protected global::System.Web.UI.WebControls.DropDownList DDL_InvoiceClass;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_HospitalID;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_SubSysId;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_SStatID;
        protected global::System.Web.UI.WebControls.TextBox Txt_SItemID;
        protected global::System.Web.UI.WebControls.TextBox Txt_PriceCode;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_PriceCode;
        protected global::System.Web.UI.WebControls.HiddenField hidAccount;
        protected global::System.Web.UI.WebControls.HiddenField HidConfigFlag;
    }
}
