namespace Stat
{
    public partial class Stat_Drug_Dosage_ByDoctor_Detail
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_DrugCode;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_DrugSpec;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_Flag;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_OrderDoctor;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_DateType;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_startDate;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_stopDate;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_stockDept;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_Num;
        protected global::System.Web.UI.WebControls.Button Btn_Search;
        protected global::System.Web.UI.WebControls.GridView sgv1;
    }
}
