namespace Web.Stat
{
    public partial class Stat_OBill_CheckOut_Show
    {
        protected global::Web.UserCtrl.TitleTool TitleTool1;

        protected global::System.Web.UI.WebControls.Label Lb_Title;

        protected global::System.Web.UI.WebControls.Table Table_TxtCon;

        protected global::System.Web.UI.WebControls.RadioButtonList ck_Data;

        protected global::YYControls.SmartGridView sgv1;

        protected global::System.Web.UI.WebControls.TextBox tb_Form_HospitalID;

        protected global::System.Web.UI.WebControls.TextBox tb_Form_Con;

        protected global::System.Web.UI.WebControls.TextBox tb_Form_SItem;

        protected global::System.Web.UI.WebControls.TextBox tb_Form_Group;

        protected global::System.Web.UI.WebControls.TextBox tb_Form_StrCondition;

        protected global::System.Web.UI.WebControls.HiddenField h_groupName;

        protected global::System.Web.UI.WebControls.HiddenField h_ItemName;

        protected global::System.Web.UI.WebControls.HiddenField h_groupVlaue;

        protected global::System.Web.UI.WebControls.HiddenField h_ItemValue;

        protected global::System.Web.UI.WebControls.HiddenField hid_Sql;
    }
}
