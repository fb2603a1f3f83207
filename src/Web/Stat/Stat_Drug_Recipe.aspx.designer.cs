namespace Web.Stat
{
    public partial class Stat_Drug_Recipe
    {
        protected global::Web.UserCtrl.TitleTool TitleTool1;
        protected global::System.Web.UI.WebControls.TextBox Txt_StartDate;
        protected global::System.Web.UI.WebControls.TextBox Txt_StopDate;
        protected global::System.Web.UI.WebControls.DropDownList DDL_StockDept;
        protected global::System.Web.UI.WebControls.DropDownList DDL_FeeType;
        protected global::System.Web.UI.WebControls.DropDownList DDL_DrugClass;
        protected global::System.Web.UI.WebControls.DropDownList DDL_Pharmacology_Class;
        protected global::System.Web.UI.WebControls.DropDownList DDL_Drug_Toxin;
        protected global::System.Web.UI.WebControls.DropDownList DDL_Essentialflag;
        protected global::System.Web.UI.WebControls.DropDownList DDL_SItemID;
        protected global::System.Web.UI.WebControls.HiddenField HidConfigFlag;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_Acount;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_HospitalID;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_SubSysId;
        protected global::System.Web.UI.WebControls.HiddenField Hidden_SStatID;
    }
}
