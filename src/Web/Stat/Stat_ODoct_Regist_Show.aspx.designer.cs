namespace Web.Stat
{
    public partial class Stat_oDoct_Regist_Show
    {
        protected YYControls.SmartGridView sgv1;
        protected Web.UserCtrl.TitleTool TitleTool1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.TextBox tb_Form_HospitalID;
        protected System.Web.UI.WebControls.TextBox tb_Form_Con;
        protected System.Web.UI.WebControls.TextBox tb_Form_SItem;
        protected System.Web.UI.WebControls.TextBox tb_Form_Group;
        protected System.Web.UI.WebControls.TextBox tb_Form_StrCondition;
        protected System.Web.UI.WebControls.HiddenField h_groupName;
        protected System.Web.UI.WebControls.HiddenField h_ItemName;
        protected System.Web.UI.WebControls.HiddenField h_groupVlaue;
        protected System.Web.UI.WebControls.HiddenField h_ItemValue;
        protected System.Web.UI.WebControls.HiddenField hid_Sql;
        protected System.Web.UI.WebControls.RadioButtonList ck_Data;
        protected System.Web.UI.WebControls.Label Lb_Title;
        protected System.Web.UI.WebControls.Table Table_TxtCon;
    }
}
