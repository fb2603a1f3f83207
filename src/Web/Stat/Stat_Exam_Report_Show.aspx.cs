/*
 * Shows an examination report statistic. BindData runs only on the first request, and only when
 * all five filter fields were posted. It fetches a table with its first-column heading and query
 * text, fills combined count, cost, fee and abnormal-rate values per row, binds the grid, merges
 * repeated first-column cells and labels the last row as the total. While binding, sgv1_RowCreated
 * replaces the header with a fixed two-row layout grouping preliminary, confirmed and total
 * figures.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
namespace Web.Stat
{
    public partial class Stat_Exam_Report_Show : System.Web.UI.Page
    {
        /// <summary>
        /// Heading for the first grid column, set by BindData through the business-layer out
        /// parameter. It must be set before sgv1.DataBind, because sgv1_RowCreated reads it.
        /// </summary>
        private string textItem="";
        protected void Page_Load(object sender, EventArgs e)
        {
            HisControl.HisLogin.ChkSession("");
            TitleTool1.Add("检查报告统计结果", "");
            sgv1.Attributes.Add("style", "white-space:wrap;word-break:keep-all;word-wrap:normal");
            if (!IsPostBack)
            {
                BindData();
            }
        }

        public void BindData()
        {
            // Nothing is bound unless all five form values are present. The posted hospital ID is
            // only checked for presence; the value used comes from the session.
            if (Request.Form["Txt_Form_Stitle"] != null
                && Request.Form["Txt_Form_HospitalID"] !=null
                && Request.Form["Txt_Form_Con"]!=null
                && Request.Form["Txt_Form_SItem"]!=null
                && Request.Form["Txt_Form_TxtCon"]!=null)
            {
                InitTxtCon(Request.Form["Txt_Form_TxtCon"].ToString());
                string title = Request.Form["Txt_Form_Stitle"].ToString().Trim();
                if (title != "")
                {
                    Lb_Title.Text = HttpUtility.HtmlEncode(title);
                }
                else
                {
                    Lb_Title.Text = "检查报告统计";
                }

                string hospitalID = HisControl.HisLogin.SessionHospitalID();
                string con = Request.Form["Txt_Form_Con"].ToString();
                string sitem = Request.Form["Txt_Form_SItem"].ToString();
                Txt_Form_HospitalID.Text = hospitalID;
                Txt_Form_Con.Text = con;
                Txt_Form_SItem.Text = sitem;
                Txt_Form_TxtCon.Text = Request.Form["Txt_Form_TxtCon"].ToString();
                string sql = "";
                DataTable dt = BLL.Stat.Stat_Exam.Get_Exam_Report(hospitalID,con,sitem,out textItem, out sql);
                // The query text returned with the table is kept in a hidden field.
                hid_Sql.Value = sql;
                if (dt.Rows.Count > 0)
                {
                    // AbnormalPer is added as a string column and stays empty for rows whose
                    // AbnormalCount is "0".
                    dt.Columns.Add("AbnormalPer");
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Count, Cost and Fee are overwritten with the sums of their preliminary
                        // and confirmed parts, so each part must parse as an int or decimal,
                        // otherwise Parse throws.
                        dt.Rows[i]["Count"] = int.Parse(dt.Rows[i]["initial_Count"].ToString()) + int.Parse(dt.Rows[i]["Confirm_Count"].ToString());
                        dt.Rows[i]["Cost"] = decimal.Parse(dt.Rows[i]["initial_Cost"].ToString()) + decimal.Parse(dt.Rows[i]["Confirm_Cost"].ToString());
                        dt.Rows[i]["Fee"] = decimal.Parse(dt.Rows[i]["initial_Fee"].ToString()) + decimal.Parse(dt.Rows[i]["Confirm_Fee"].ToString());
                        // The rate uses the freshly summed Count, rounded to four decimals and
                        // then scaled to percent. Example: AbnormalCount 3 with Count 8 gives
                        // 0.375 → 37.5 → "37.5%".
                        if (dt.Rows[i]["AbnormalCount"].ToString() != "0")
                            dt.Rows[i]["AbnormalPer"] = (Math.Round(double.Parse(dt.Rows[i]["AbnormalCount"].ToString()) / int.Parse(dt.Rows[i]["Count"].ToString()), 4) * 100).ToString() + "%";
                    }

                }
                
                sgv1.DataSource = dt;
                sgv1.DataBind();
                // Merging runs before the total label is written into the last row's first cell.
                GroupRows(this.sgv1, 0);
                if (sgv1.Rows.Count > 0)
                {
                    sgv1.Rows[sgv1.Rows.Count - 1].Cells[0].Text = "<font style='font-weight:bold'>合计</font>";
                }
            }

        }

        /// <summary>
        /// Turns "label,value,label,value…" into rows of six cells (three pairs): labels bold,
        /// right-aligned and ending in a colon, values left-aligned. The last element is always a
        /// value cell, and nothing is rendered without a comma.
        /// </summary>
        public void InitTxtCon(string txt_Con)
        {
            //若模糊条件存在
            if (txt_Con.Contains(","))
            {
                TableRow tablerow = null;
                TableCell cell = null;
                string[] txtConArr = txt_Con.Split(',');
                for (int i = 0; i < txtConArr.Length; i++)
                {
                    if (i % 6 == 0)
                    {
                        tablerow = new TableRow();
                    }
                    if (i != txtConArr.Length - 1)
                    {
                        if (i % 2 == 0)
                        {
                            cell = new TableCell();
                            cell.Width = Unit.Percentage(13);
                            cell.Text = HttpUtility.HtmlEncode(txtConArr[i]) + "：";
                            cell.HorizontalAlign = HorizontalAlign.Right;
                            cell.Font.Bold = true;
                            tablerow.Cells.Add(cell);
                            Table_TxtCon.Rows.Add(tablerow);
                        }
                        else
                        {
                            cell = new TableCell();
                            cell.Width = Unit.Percentage(20);
                            cell.Text = HttpUtility.HtmlEncode(txtConArr[i]);
                            cell.HorizontalAlign = HorizontalAlign.Left;
                            tablerow.Cells.Add(cell);
                            Table_TxtCon.Rows.Add(tablerow);
                        }
                    }
                    else
                    {
                        cell = new TableCell();
                        cell.Width = Unit.Percentage(20);
                        cell.Text = HttpUtility.HtmlEncode(txtConArr[i]);
                        cell.HorizontalAlign = HorizontalAlign.Left;
                        tablerow.Cells.Add(cell);
                        // Only a short last row after at least one full row is padded. For
                        // example, 10 elements leave 4 in the second row, padded by a cell
                        // spanning 2.
                        if ((txtConArr.Length % 6 !=0) && txtConArr.Length > 6)
                        {
                            cell = new TableCell();
                            cell.ColumnSpan = 6 - txtConArr.Length % 6;
                            tablerow.Cells.Add(cell);
                            Table_TxtCon.Rows.Add(tablerow);
                        }
                        else
                        {
                            Table_TxtCon.Rows.Add(tablerow);
                        }
                    }

                }
            }
        
        }




        /// <summary>
        /// 将GridView中指定的列相同的行进行合并
        /// </summary>
        /// <param name="GridView1">对象</param>
        /// <param name="cellNum">要合并的列</param>
        public static void GroupRows(GridView GridView1, int cellNum)
        {
            // Runs of equal adjacent Text in column cellNum collapse into the run's first cell,
            // whose RowSpan is set to the run length, and the duplicates are hidden. Example: X,
            // X, X, Y gives row 0 RowSpan 3 and hides rows 1 and 2; a lone last row is not
            // touched.
            int i = 0;//当前行索引
            while (i < GridView1.Rows.Count - 1)
            {
                int RecordCount = 1;
                GridViewRow gvr = GridView1.Rows[i];
                i++;
                //合并行中单元格内容相同的行
                for (; i < GridView1.Rows.Count; i++)
                {
                    GridViewRow gvr2 = GridView1.Rows[i];
                    if (gvr.Cells[cellNum].Text == gvr2.Cells[cellNum].Text)
                    {
                        gvr2.Cells[cellNum].Visible = false;
                        //隐藏内容相同的单元格并记录内容相同的单元格
                        RecordCount++;

                    }
                    else
                    {
                        gvr.Cells[cellNum].RowSpan = RecordCount;
                        //单元格合并完成        
                        RecordCount = 1;
                        // The differing row stays at index i and starts the next run.
                        break;
                    }
                    //若到达的GridView1的最底端，则停止循环
                    if (i == GridView1.Rows.Count - 1)
                    {
                        gvr.Cells[cellNum].RowSpan = RecordCount;
                    }
                }
            }

        }

 

        /// <summary>
        /// Only the header row is changed; data rows render as bound.
        /// </summary>
        protected void sgv1_RowCreated(object sender, GridViewRowEventArgs e)
        {
            
            TableCellCollection cells;
            
            switch (e.Row.RowType)
            { 
                case DataControlRowType.Header:
                    cells = e.Row.Cells;
                    // The bound header cells are discarded and 15 are rebuilt. Six go in the first
                    // row: the first-column heading, three three-column groups, positive count and
                    // positive rate. The other nine go in the second row.
                    cells.Clear();
                    cells.Add(new TableHeaderCell());
                    cells[0].Attributes.Add("rowspan", "2");
                    cells[0].Attributes.Add("nowrap", "nowrap");
                    cells[0].Text = textItem;
                    cells.Add(new TableHeaderCell());
                    cells[1].Attributes.Add("colspan", "3");
                    cells[1].Attributes.Add("height", "24px");
                    cells[1].Attributes.Add("nowrap", "nowrap");
                    cells[1].Text = "初步报告";
                    cells.Add(new TableHeaderCell());
                    cells[2].Attributes.Add("colspan", "3");
                    cells[2].Attributes.Add("height", "24px");
                    cells[2].Attributes.Add("nowrap", "nowrap");
                    cells[2].Text = "确认报告";
                    cells.Add(new TableHeaderCell());
                    cells[3].Attributes.Add("colspan", "3");
                    cells[3].Attributes.Add("height", "24px");
                    cells[3].Attributes.Add("nowrap", "nowrap");
                    cells[3].Text = "合计";
                    cells.Add(new TableHeaderCell());
                    cells[4].Attributes.Add("rowspan", "2");
                    cells[4].Attributes.Add("nowrap", "nowrap");
                    cells[4].Text = "阳性人次";
                    cells.Add(new TableHeaderCell());
                    cells[5].Attributes.Add("rowspan", "2");
                    cells[5].Attributes.Add("nowrap", "nowrap");
                    // The closing tags in this text end the first header row inside the same
                    // GridViewRow, so the next nine cells render on a second row; cells 0, 4 and 5
                    // span both rows.
                    cells[5].Text = "阳性率</th></tr><tr>";
                    
                    // Each of the three groups gets the same three sub-columns (examinations,
                    // cost, receivable fee), in the order of the groups above.
                    cells.Add(new TableHeaderCell());
                    cells[6].Text = "检查人次";
                    cells[6].Attributes.Add("nowrap", "nowrap");
                    cells.Add(new TableHeaderCell());
                    cells[7].Text = "费用";
                    cells[7].Attributes.Add("nowrap", "nowrap");
                    cells.Add(new TableHeaderCell());
                    cells[8].Text = "应收费用";
                    cells[8].Attributes.Add("nowrap", "nowrap");

                    cells.Add(new TableHeaderCell());
                    cells[9].Text = "检查人次";
                    cells[9].Attributes.Add("nowrap", "nowrap");
                    cells.Add(new TableHeaderCell());
                    cells[10].Text = "费用";
                    cells[10].Attributes.Add("nowrap", "nowrap");
                    cells.Add(new TableHeaderCell());
                    cells[11].Text = "应收费用";
                    cells[11].Attributes.Add("nowrap", "nowrap");

                    cells.Add(new TableHeaderCell());
                    cells[12].Text = "检查人次";
                    cells[12].Attributes.Add("nowrap", "nowrap");
                    cells.Add(new TableHeaderCell());
                    cells[13].Text = "费用";
                    cells[13].Attributes.Add("nowrap", "nowrap");
                    cells.Add(new TableHeaderCell());
                    cells[14].Text = "应收费用";
                    cells[14].Attributes.Add("nowrap", "nowrap");
                    break;
            
            }
                        
        }
    }
}
