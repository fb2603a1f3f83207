/*
 * Shows the result grid for a drug sales statistic, using filter values carried over from a
 * cross-page postback by Stat_Drug_Sale. Page_Load copies those values into fields and, on the
 * first load, calls BindData. BindData runs Get_Drug_Sale, which also fills fieldsName and the
 * generated SQL by reference, then binds the grid. Because fieldsName is filled before DataBind,
 * sgv1_RowCreated can use it while the header row is being created, replacing the header with a
 * two-level header. Without a previous page, no data is bound.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using BLL.Stat;

namespace Web.Stat
{
    public partial class Stat_Drug_Sale_Bottom : System.Web.UI.Page
    {
        #region 页面参数

        private string strCon = "";
        private string DateFlag = "0";
        public string statItem1 = "";
        public string statItem2Text = "";
        public string statItem2 = "";
        public string statItem3 = "";
        public string EssentialFlag = "0";
        private string Flag = "0";
        private string fieldsName = "";
        private string supplyID = "";
        #endregion
        private string[] arr;
        private string[] arr1Field;
        private string[] arr2Field;

        #region 页面加载
        protected void Page_Load(object sender, EventArgs e)
        {
            HisControl.HisLogin.ChkSession("");
            //cross-page form data
            if (this.Page.PreviousPage != null)
            {
                try
                {
                    if (PreviousPage.IsCrossPagePostBack)
                    {
                        // The cast assumes the posting page is Stat_Drug_Sale; any exception,
                        // including a failed cast, is caught below and its message written into
                        // the response.
                        Stat_Drug_Sale prevPage = (Stat_Drug_Sale)this.PreviousPage;
                        strCon = prevPage.strCon;
                        DateFlag = prevPage.DateFlag;
                        statItem1 = prevPage.statItem1;
                        statItem2Text = prevPage.statItem2Text;
                        statItem2 = prevPage.statItem2;
                        statItem3 = prevPage.statItem3;
                        Flag = prevPage.Flag;
                        supplyID = prevPage.supplyID;
                        EssentialFlag = prevPage.EssentialFlag;
                        if (!IsPostBack)
                        {
                            BindData();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Response.Write(ex.Message.ToString());
                }
            }
        }

        public void BindData()
        {
            string hospitalID = Session["HospitalID"].ToString();
            string sql = "";
            // fieldsName and sql are returned by reference; sql is kept in a hidden field for the
            // client.
            DataTable dt = BLL.Stat.Stat_Drug.Get_Drug_Sale(hospitalID, strCon, DateFlag, statItem1, statItem2, statItem3,
                Flag, statItem2Text, ref fieldsName, supplyID, EssentialFlag, ref sql);
            hid_Sql.Value = sql;
            sgv1.DataSource = dt;
            sgv1.DataBind();
            // A last row whose first cell renders as "&nbsp;" (an empty value) is treated as the
            // summary row and gets a bold total label.
            if (sgv1.Rows.Count > 0 && sgv1.Rows[sgv1.Rows.Count - 1].Cells[0].Text == "&nbsp;")
            {
                sgv1.Rows[sgv1.Rows.Count - 1].Cells[0].Text = "<b>合计</b>";
            }
        }

        protected void sgv1_RowCreated(object sender, GridViewRowEventArgs e)
        {
            string strname = "";
            if (fieldsName.Contains("|"))
            {
                // arr is an instance field, so if fieldsName has no "|" it keeps any earlier value
                // and stays null on a fresh page.
                arr = fieldsName.Split('|');
            }
            // A grouped header is built only when there are exactly two "|" parts, each with a
            // comma; otherwise the grid keeps its default header.
            if (arr != null && arr.Length == 2 && arr[0].Contains(",") && arr[1].Contains(","))
            {
                arr1Field = arr[0].Split(',');
                arr2Field = arr[1].Split(',');

                //按索引列堆叠
                switch (e.Row.RowType)
                {
                    // Entry 0 of each list is skipped, because the loops start at 1, and the first
                    // cell keeps the original column 0 header text.
                    case DataControlRowType.Header:
                        TableCellCollection tc = e.Row.Cells;
                        strname = e.Row.Cells[0].Text;
                        tc.Clear();
                        tc.Add(new TableHeaderCell());
                        tc[0].Text = strname;
                        tc[0].Attributes.Add("nowrap", "nowrap");
                        tc[0].Attributes.Add("rowspan", "2");
                        for (int i = 1; i < arr1Field.Length; i++)
                        {
                            tc.Add(new TableHeaderCell());
                            tc[i].Attributes.Add("nowrap", "nowrap");
                            tc[i].Attributes.Add("colspan", (arr2Field.Length - 1).ToString());
                            tc[i].Text = arr1Field[i];
                        }
                        tc.Add(new TableHeaderCell());
                        // This text closes the first header row and opens a second one in the
                        // rendered HTML, so the cells added next show up under the group cells,
                        // with the first cell and the total cell spanning both rows.
                        tc[arr1Field.Length].Text = "合计" + "</th></tr>" + "<tr>";
                        tc[arr1Field.Length].Attributes.Add("nowrap", "nowrap");
                        tc[arr1Field.Length].Attributes.Add("rowspan", "2");
                        for (int i = 1; i < arr1Field.Length; i++)
                        {
                            for (int j = 1; j < arr2Field.Length; j++)
                            {
                                tc.Add(new TableHeaderCell());
                                // The index is the next new cell. With three entries in each list,
                                // cells 0 to 3 hold the first cell, two group cells and the total,
                                // so i=1,j=1 gives 2+1+0+1=4 and i=2,j=2 gives 2+2+2+1=7.
                                tc[arr1Field.Length - 1 + j + ((i - 1) * (arr2Field.Length - 1)) + 1].Attributes.Add("nowrap", "nowrap");
                                tc[arr1Field.Length - 1 + j + ((i - 1) * (arr2Field.Length - 1)) + 1].Text = arr2Field[j];
                            }
                        }
                        break;
                }
            }
        }
        #endregion
    }
}
