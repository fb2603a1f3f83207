namespace Web.Stat
{
    public partial class Stat_Drug_StockInovice
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.HiddenField h_HospitalID;
        protected global::Web.UserCtrl.TitleTool TitleTool1;
        protected global::System.Web.UI.WebControls.DropDownList drop_Stat;
        protected global::System.Web.UI.WebControls.DropDownList drop_StockDept;
        protected global::System.Web.UI.HtmlControls.HtmlSelect ddl_C_Date;
        protected global::System.Web.UI.WebControls.TextBox txt_Start;
        protected global::System.Web.UI.WebControls.TextBox txt_Stop;
        protected global::System.Web.UI.WebControls.TextBox txt_InvoiceFee;
        protected global::System.Web.UI.WebControls.TextBox txt_OverFee;
    }
}
