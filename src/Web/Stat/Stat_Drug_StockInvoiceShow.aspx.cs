/*
 * Runs the SQL string posted in form field h_SQL, binds the result to grid sgv1, merges runs of
 * equal values in column 0 with GroupRows, and then labels the subtotal rows and the final total
 * row.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using HisControl;
using DAL;
using BLL;
using BLL.Stat;
using System.Drawing.Imaging;

namespace Web.Stat
{
    public partial class Stat_Drug_StockInvoiceShow : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            HisLogin.ChkSession("");
            if (!IsPostBack)
            {
                TitleTool1.Add("药品采购发票统计结果", "");
                // Binding runs only on the first request, not on postbacks.
                BindData();
            }
        }

        private void BindData()
        {
            // If h_SQL is absent from the post, the indexer returns null and ToString throws.
            string sql = Request.Form["h_SQL"].ToString().Trim();
            sgv1.DataSource = CBase.myDataTable(sql);
            sgv1.DataBind();

            // Merging hides cells but keeps their Text, so the column 0 comparisons below still
            // see every row's value.
            GroupRows(sgv1, 0);
            if (sgv1.Rows.Count > 0)
            {
                for (int i = 0; i < sgv1.Rows.Count - 1; i++)
                {
                    // A blank column 1 (rendered as "&nbsp;") whose column 0 differs from the next
                    // row ends its group, so that row is marked as a subtotal. For A,x / A,blank /
                    // B,y the second row gets 小计. The loop stops one row early because it reads
                    // row i+1.
                    if (sgv1.Rows[i].Cells[1].Text.Trim() == "&nbsp;")
                    {
                        if (sgv1.Rows[i].Cells[0].Text != sgv1.Rows[i + 1].Cells[0].Text)
                        {
                            sgv1.Rows[i].Cells[1].Text = "<font style='font-weight:bold'>小计</font>";
                        }
                    }
                }
                //调整合计标示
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
        /// 合并单元格
        /// </summary>
        /// <param name="GridView1">GirdView控件的ID</param>
        /// <param name="cellNum">需要合并的单元格的列索引</param>
        public static void GroupRows(GridView GridView1, int cellNum)
        {
            int recordNum = 0;    //要比较的行索引
            int intSpan = 1;      //需要合并的行数
            // Each run of equal cellNum text keeps its first cell, with RowSpan set to the run
            // length, and hides the others. For A,A,B, row 0 spans 2, row 1's cell is hidden, and
            // B stays at span 1.
            while (recordNum < GridView1.Rows.Count - 1)
            {
                GridViewRow gvr = GridView1.Rows[recordNum];
                recordNum = recordNum + 1;
                while (recordNum < GridView1.Rows.Count)
                {
                    GridViewRow gvrNext = GridView1.Rows[recordNum];
                    if (gvr.Cells[cellNum].Text == gvrNext.Cells[cellNum].Text)
                    {
                        gvrNext.Cells[cellNum].Visible = false;
                        intSpan = intSpan + 1;
                    }
                    else
                    {
                        gvr.Cells[cellNum].RowSpan = intSpan;
                        intSpan = 1;
                        break;
                    }
                    // A run that reaches the last row never meets a differing row, so its span is
                    // set here.
                    if (recordNum == GridView1.Rows.Count - 1)
                    {
                        gvr.Cells[cellNum].RowSpan = intSpan;
                    }
                    recordNum = recordNum + 1;
                }
            }
        }
    }
}
