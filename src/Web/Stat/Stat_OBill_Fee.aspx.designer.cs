namespace Web.Stat
{
    public partial class Stat_OBill_Fee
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
        protected global::System.Web.UI.WebControls.DropDownList ddlPayment;
        protected global::System.Web.UI.WebControls.TextBox Txt_Name;
        protected global::System.Web.UI.WebControls.DropDownList DDL_Sex;
        protected global::System.Web.UI.WebControls.HiddenField HidConfigFlag;
        protected global::System.Web.UI.WebControls.TextBox Txt_OrderDept;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_OrderDept;
        protected global::AjaxControlToolkit.AutoCompleteExtender acName;
        protected global::System.Web.UI.WebControls.TextBox Txt_OrderDoctor;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_OrderDoctor;
        protected global::AjaxControlToolkit.AutoCompleteExtender auto_OrderDoctor;
        protected global::System.Web.UI.WebControls.TextBox Txt_PerformDept;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_PerformDept;
        protected global::AjaxControlToolkit.AutoCompleteExtender ac_PerformDept;
        protected global::System.Web.UI.WebControls.TextBox Txt_OperatorNo;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_OperatorNo;
        protected global::AjaxControlToolkit.AutoCompleteExtender ac_OperatorNo;
        protected global::System.Web.UI.WebControls.TextBox Txt_Fee;
        protected global::System.Web.UI.WebControls.DropDownList DDL_FeeFlag;
        protected global::System.Web.UI.WebControls.TextBox Txt_PriceClass;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_PriceClass;
        protected global::AjaxControlToolkit.AutoCompleteExtender ac_PriceClass;
        protected global::System.Web.UI.WebControls.TextBox Txt_PriceCode;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_PriceCode;
        protected global::AjaxControlToolkit.AutoCompleteExtender ac_PriceCode;
        protected global::System.Web.UI.WebControls.TextBox Txt_InvoiceClass;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_InvoiceClass;
        protected global::AjaxControlToolkit.AutoCompleteExtender ac_InvoiceClass;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_HospitalID;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_SubSysId;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_SStatID;
        protected global::System.Web.UI.WebControls.TextBox Txt_SItemID;
        protected global::System.Web.UI.WebControls.HiddenField hidAccount;
    }
}
