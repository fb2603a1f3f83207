/*
 * Lets the user pick which columns of a statistics table held in Session["dt"] to chart, then
 * hands the chosen data to chart_getImage.aspx. On first load it reads the titles and the item
 * column name from the query string and keeps them in view state. It also fills the column check
 * list, the data-name radio list and the element drop-down. The filtered table is stored in
 * Session["chart_source"] on first load, and again on the chart click with the user's current
 * selection, before control transfers to the image page.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using BLL.Stat;


namespace Web.Stat
{
    public partial class chart_getchartImage : System.Web.UI.Page
    {
        /// <summary>
        /// These fields reset on every request; only the first load fills them from the query
        /// string, and the click handler refills four of them from view state.
        /// </summary>
        public string str_TitleName = "";
        public string str_DataName = "";
        public string str_GroupName = "";
        public string str_GroupValue = "";
        public string str_ItemName = "";
        public string str_ItemValue = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                this.str_TitleName = Request.QueryString["titleName"].ToString().Trim();
                this.str_DataName = Request.QueryString["DataName"].ToString().Trim(); ;
                this.str_GroupName = Request.QueryString["groupName"].ToString().Trim();
                this.str_GroupValue = Request.QueryString["groupValue"].ToString().Trim();
                this.str_ItemName = Request.QueryString["itemName"].ToString().Trim();
                this.str_ItemValue = Request.QueryString["itemValue"].ToString().Trim();

                this.txt_chartTitle.Text = str_TitleName;
                this.txt_xTitle.Text = str_GroupName;

                // Kept in view state because the public fields are re-created empty on each
                // postback.
                ViewState["titleName"] = str_TitleName;
                ViewState["dataName"] = str_DataName;
                ViewState["groupName"] = str_GroupName;
                ViewState["groupValue"] = str_GroupValue;
                ViewState["itemName"] = str_ItemName;
                ViewState["itemValue"] = str_ItemValue;

                this.lb_Item.Text = HttpUtility.HtmlEncode(this.str_ItemName);

                this.h_groupName.Value = str_GroupName;
                this.h_ItemName.Value = str_ItemName;
                this.h_groupVlaue.Value = str_GroupValue;
                this.h_ItemValue.Value = str_ItemValue;

                BindxValueByAcc();
                BindyValueByAcc();
                BindElement();

                this.Session["chart_source"] = SetDefaultDataSourse();
            }

            // Runs on postbacks too, reading the title from view state because the field is empty
            // then.
            TitleTool1.Add(ViewState["titleName"] + "图表", "");
        }

        private void BindxValueByAcc()
        {

            DataTable dt_AccType = new DataTable();
            dt_AccType.Columns.Add("columnValue", typeof(string));
            DataRow dr = null;
            DataTable dt = this.Session["dt"] as DataTable;
            // Columns after the item-name column become chart choices. With columns Dept, Item, A
            // and B and the item name Item, the index is 1, so A and B are listed. A name that is
            // not found gives IndexOf -1, so every column is listed.
            int colstartIndex = dt.Columns.IndexOf(this.str_ItemName) + 1;
            int colCounts = dt.Columns.Count;

            if (this.str_GroupValue.ToUpper() == "NO")
            {
                colCounts = dt.Columns.Count;
            }
            for (int i = colstartIndex; i < colCounts; i++)
            {
                dr = dt_AccType.NewRow();
                dr[0] = dt.Columns[i].ColumnName.ToString().Trim();
                dt_AccType.Rows.Add(dr);
            }
            this.ck_Items.DataSource = dt_AccType;
            this.ck_Items.DataTextField = "columnValue";
            this.ck_Items.DataValueField = "columnValue";
            this.ck_Items.DataBind();
            // Every choice starts checked, so the first-load chart source includes all listed
            // columns.
            for (int i = 0; i < this.ck_Items.Items.Count; i++)
            {
                this.ck_Items.Items[i].Selected = true;
            }
        }

        private void BindyValueByAcc()
        {

            DataTable dt_AccType = new DataTable();
            dt_AccType.Columns.Add("columnValue", typeof(string));
            DataRow dr = dt_AccType.NewRow();
            dr[0] = ViewState["dataName"];
            dt_AccType.Rows.Add(dr);
            this.ck_Groups.DataSource = dt_AccType;
            this.ck_Groups.DataTextField = "columnValue";
            this.ck_Groups.DataValueField = "columnValue";
            this.ck_Groups.DataBind();
            this.ck_Groups.Items[0].Selected = true;
        }



        public void BindElement()
        {
            // The group name carries the value "field" and is preselected; the item name carries
            // "columns".
            ListItem item = new ListItem(this.str_GroupName, "field");
            item.Selected = true;
            this.drop_Element.Items.Insert(0, item);
            item = new ListItem(this.str_ItemName, "columns");
            this.drop_Element.Items.Insert(1, item);
        }

        public DataTable SetDefaultDataSourse()
        {
            DataTable dt = new DataTable();

            string[] strSql = null;

            // Puts the item column first, then the selected columns. With none selected this gives
            // "Item,", and RemoveEmptyEntries drops the empty tail so only the item column is
            // kept.
            string sItemName = this.str_ItemName + "," + GetSelectItem();
            char[] balnk = { ',' };
            strSql = sItemName.Split(balnk, StringSplitOptions.RemoveEmptyEntries);
            DataView dv = new DataView(this.Session["dt"] as DataTable);
            // Rows whose item-name value is null are left out; the column name goes into the
            // filter expression exactly as given.
            dv.RowFilter = this.str_ItemName + " is not null";
            // Passing false keeps duplicate rows; the result holds only the listed columns, in
            // list order.
            dt = dv.ToTable(false, strSql);
            // The column and row counts of the filtered table are written to hidden fields.
            this.h_ColumnSize.Value = dt.Columns.Count.ToString();
            this.h_RowSize.Value = dt.Rows.Count.ToString();
            return dt;

        }

        /// <summary>
        /// 获取选择Items
        /// </summary>
        /// <returns></returns>
        public string GetSelectItem()
        {
            string str = "";
            for (int i = 0; i < this.ck_Items.Items.Count; i++)
            {
                if (this.ck_Items.Items[i].Selected)
                {
                    str += this.ck_Items.Items[i].Value + ",";

                }
            }
            // Removes the trailing comma: selecting A and B gives "A,B," and then "A,B".
            str = str.IndexOf(",") > 0 ? str.Substring(0, str.Length - 1) : str;
            return str;
        }

        public string GetSelectValue()
        {
            // Joins the selected values with no separator; with the single radio item this is just
            // that item's value.
            string str = "";
            for (int i = 0; i < this.ck_Groups.Items.Count; i++)
            {
                if (this.ck_Groups.Items[i].Selected)
                {
                    str += this.ck_Groups.Items[i].Value;

                }
            }
            str = str.IndexOf(",") > 0 ? str.Substring(0, str.Length - 1) : str;
            return str;
        }

        protected void lb_Chart_Click(object sender, EventArgs e)
        {
            // Restores the fields that SetDefaultDataSourse reads, since they are empty on a
            // postback.
            this.str_GroupName = this.ViewState["groupName"].ToString();
            this.str_GroupValue = this.ViewState["groupValue"].ToString();
            this.str_ItemName = this.ViewState["itemName"].ToString();
            this.str_ItemValue = this.ViewState["itemValue"].ToString();
            string str_xTitle = this.txt_xTitle.Text.ToString().Trim(); ;
            string str_yTitle = this.txt_yTitle.Text.ToString().Trim(); ;
            // Rebuilt here so the check-list selection posted back by the user replaces the
            // first-load selection.
            this.Session["chart_source"] = SetDefaultDataSourse();
            // Server.Transfer ends this page's processing and continues in chart_getImage.aspx
            // within the same request; the axis titles are passed in the query string.
            Server.Transfer("./chart_getImage.aspx?txt_xTitle=" + str_xTitle + "&txt_yTitle=" + str_yTitle);

        }
    }
}
