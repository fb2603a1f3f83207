namespace Web.Stat
{
    public partial class Stat_OBill_CheckOut
    {
        protected global::Web.UserCtrl.TitleTool TitleTool1;
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.UserControl UCProgress1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.DropDownList DDL_SItemID;
        protected global::System.Web.UI.WebControls.TextBox Txt_STitle;
        protected global::System.Web.UI.WebControls.TextBox Txt_HospitalID;
        protected global::System.Web.UI.WebControls.RadioButton RBL_C_CheckoutDate;
        protected global::System.Web.UI.WebControls.RadioButton RBL_C_TallyDate;
        protected global::System.Web.UI.HtmlControls.HtmlSelect ddl_C_Date;
        protected global::System.Web.UI.WebControls.TextBox Txt_StartDate;
        protected global::System.Web.UI.WebControls.TextBox Txt_StopDate;
        protected global::System.Web.UI.WebControls.DropDownList DDL_OperatorNo;
        protected global::System.Web.UI.WebControls.DropDownList DDL_TallyOperator;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_HospitalID;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_SubSysId;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_SStatID;
        protected global::System.Web.UI.WebControls.HiddenField HidConfigFlag;
        protected global::System.Web.UI.WebControls.TextBox Txt_SItemID;
    }
}
