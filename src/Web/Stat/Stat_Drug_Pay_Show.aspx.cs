/*
 * Runs the query text posted in the h_SQL form field, shows the rows in sgv1, then marks group
 * ends and the grand total. GroupRows merges equal adjacent cells in the first column before the
 * labels are written. Hiding a cell keeps its text, so the later first-column comparisons still
 * see the original values.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using YYControls;

namespace Web.Stat
{
    public partial class Stat_Drug_PayShow : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            HisControl.HisLogin.ChkSession("");
            if (!IsPostBack)
            {
                TitleTool1.Add("药品采购发票统计结果", "");      
                BindData();
            }
        }

        private void BindData()
        {
            string lgstrSql = Request.Form["h_SQL"].ToString().Trim();
            sgv1.DataSource = DAL.CBase.myDataTable(lgstrSql);
            sgv1.DataBind();
            // Merging first means the labels below are written into cells whose RowSpan is already
            // set.
            GroupRows(sgv1, 0);
            if (sgv1.Rows.Count > 0)
            {
                // Stops one row early so that j + 1 is always a valid index; the last row is
                // handled after the loop.
                for (int j = 0; j < sgv1.Rows.Count - 1; j++)
                {
                    // GridView renders an empty value as &nbsp;. A row whose second cell is empty
                    // and whose first cell differs from the next row's is the last row of a group,
                    // so it is labelled as a subtotal.
                    if (sgv1.Rows[j].Cells[1].Text.Trim() == "&nbsp;" && sgv1.Rows[j].Cells[0].Text != sgv1.Rows[j + 1].Cells[0].Text)
                    {
                        sgv1.Rows[j].Cells[1].Text="<font style='font-weight:bold'>小计</font>";
                    }
                }
                // If the last row's second cell is empty, the label goes there and the group value
                // in cell 0 is kept. Otherwise cell 0 is overwritten.
                if (sgv1.Rows[sgv1.Rows.Count - 1].Cells[1].Text.Trim() == "&nbsp;")
                {
                    sgv1.Rows[sgv1.Rows.Count - 1].Cells[1].Text = "<font style='font-weight:bold'>合计</font>";
                }
                else
                {
                    sgv1.Rows[sgv1.Rows.Count - 1].Cells[0].Text = "<font style='font-weight:bold'>合计</font>";
                }
            }
        }


        /// <summary>
        /// 修改GridView indexColumn的列合并
        /// </summary>
        /// <param name="GridView1">GridView1</param>
        /// <param name="cellNum">列号</param>
        public static void GroupRows(GridView GridView1, int cellNum)
        {
            // Walks runs of equal text in column cellNum, hiding repeated cells and giving the
            // first cell of each run the run's length as RowSpan. For example, values A,A,B: row 0
            // starts a run, row 1 matches (hidden, rowspan 2), and row 2 differs, so row 0 gets
            // RowSpan 2. The outer loop then ends because i equals Count-1, and row 2 keeps its
            // default span.
            int i = 0;
            int rowspan = 1;
            while (i < GridView1.Rows.Count - 1)
            {
                GridViewRow gvr = GridView1.Rows[i];
                // The outer loop never resets i, so the inner loop's stopping point becomes the
                // start of the next run.
                i++;
                for (; i < GridView1.Rows.Count; i++)
                {
                    GridViewRow currentGvr = GridView1.Rows[i];


                    if (gvr.Cells[cellNum].Text == currentGvr.Cells[cellNum].Text)
                    {
                        currentGvr.Cells[cellNum].Visible = false;
                        rowspan++;
                    }
                    else
                    {
                        gvr.Cells[cellNum].RowSpan = rowspan;
                        rowspan = 1;
                        break;
                    }
                    // A run that reaches the last row never meets a differing row, so its span is
                    // written here instead of in the else branch.
                    if (i == GridView1.Rows.Count - 1)
                    {
                        gvr.Cells[cellNum].RowSpan = rowspan;
                    }
                }
            }

        }
    }
}
