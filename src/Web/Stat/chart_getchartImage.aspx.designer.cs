namespace Web.Stat
{
    public partial class chart_getchartImage
    {
        protected global::Web.UserCtrl.TitleTool TitleTool1;
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.HiddenField h_groupName;
        protected global::System.Web.UI.WebControls.HiddenField h_ItemName;
        protected global::System.Web.UI.WebControls.HiddenField h_groupVlaue;
        protected global::System.Web.UI.WebControls.HiddenField h_ItemValue;
        protected global::System.Web.UI.WebControls.HiddenField h_ColumnSize;
        protected global::System.Web.UI.WebControls.HiddenField h_RowSize;
        protected global::System.Web.UI.WebControls.LinkButton lb_Chart;
        protected global::System.Web.UI.WebControls.TextBox txt_chartTitle;
        protected global::System.Web.UI.WebControls.DropDownList drop_Chart;
        protected global::System.Web.UI.WebControls.DropDownList drop_Element;
        protected global::System.Web.UI.WebControls.TextBox txt_Width;
        protected global::System.Web.UI.WebControls.TextBox txt_Height;
        protected global::System.Web.UI.WebControls.TextBox txt_chartImageName;
        protected global::System.Web.UI.WebControls.TextBox txt_xTitle;
        protected global::System.Web.UI.WebControls.HiddenField h_Group;
        protected global::System.Web.UI.WebControls.HiddenField h_Item;
        protected global::System.Web.UI.WebControls.TextBox txt_yTitle;
        protected global::System.Web.UI.WebControls.RadioButtonList ck_Groups;
        protected global::System.Web.UI.WebControls.Label lb_Item;
        protected global::System.Web.UI.WebControls.CheckBoxList ck_Items;
    }
}
