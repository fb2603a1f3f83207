/*
 * Shows a workload statistic for medical-technology departments as a grid. On the first request
 * the page reads its filter, item, group and title values from a form post, or from the query
 * string if there is no post. It stores them in text boxes and hidden fields and then calls
 * BindData. BindData fetches a DataTable and a comma-separated heading list, renders the filter
 * pairs, binds the grid, writes per-row count and cost sums to a hidden XML field, merges repeated
 * first-column cells and labels the last row as the total. During binding, sgv1_RowCreated
 * rebuilds the header into two rows from that heading list and, in Item mode, makes the item cell
 * call OpenDetail.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Text;
using System.Data;
namespace Stat
{
    public partial class Stat_Exam_Workload_Show : System.Web.UI.Page
    {
        
        private DataSet ds;
        /// <summary>
        /// Last table fetched by BindData; the same object is also left in session state under the
        /// key "dt".
        /// </summary>
        private DataTable dt;        
        public string DispalyType = "";
        /// <summary>
        /// Comma-separated heading list filled by BindData's out parameter. It starts empty on
        /// every request, so sgv1_RowCreated only sees a comma in it during BindData's own
        /// DataBind.
        /// </summary>
        public string strDateColumn="";
        /// <summary>
        /// Pieces of strDateColumn, refilled by sgv1_RowCreated each time it handles a row.
        /// </summary>
        private string[] arr;
        protected void Page_Load(object sender, EventArgs e)
        {
            HisControl.HisLogin.ChkSession("");
            sgv1.Attributes.Add("style", "white-space:wrap;word-break:keep-all;word-wrap:normal");
            // Parameters are read and data bound only on the first request; postbacks do not call
            // BindData.
            if (!IsPostBack)
            {
                string title="";
                // A posted Txt_Form_SItem selects the form branch, and every other form key read
                // below must then be posted too, since ToString on a missing value throws
                // NullReferenceException. Otherwise the same values come from the query string
                // under shorter keys, with the same requirement.
                if (Request.Form["Txt_Form_SItem"] != null)
                {
                    h_groupName.Value = Request.Form["h_groupName"].ToString();
                    h_ItemName.Value = Request.Form["h_itemName"].ToString();

                    h_ItemValue.Value = Request.Form["Txt_Form_SItem"].ToString();
                    h_groupVlaue.Value = Request.Form["Txt_Form_Group"].ToString();

                    title = Request.Form["Txt_Form_Stitle"].ToString().Trim();

                    // The hospital ID always comes from the session, never from the request.
                    Txt_Form_HospitalID.Text = Web.HisControl.HisLogin.SessionHospitalID();
                    Txt_Form_Con.Text = Request.Form["Txt_Form_Con"].ToString();
                    Txt_Form_SItem.Text = Request.Form["Txt_Form_SItem"].ToString();
                    Txt_Form_Group.Text = Request.Form["Txt_Form_Group"].ToString();
                    Txt_Form_TxtCon.Text = Request.Form["Txt_Form_TxtCon"].ToString();

                }
                else
                {
                    h_groupName.Value = Request.QueryString["groupName"].ToString();
                    h_ItemName.Value = Request.QueryString["itemName"].ToString();
                    h_ItemValue.Value = Request.QueryString["SItem"].ToString();
                    h_groupVlaue.Value = Request.QueryString["Group"].ToString();
                    title = Request.QueryString["Stitle"].ToString();

                    Txt_Form_HospitalID.Text = Web.HisControl.HisLogin.SessionHospitalID();
                    Txt_Form_Con.Text = Request.QueryString["Con"].ToString();
                    Txt_Form_SItem.Text = Request.QueryString["SItem"].ToString();
                    Txt_Form_Group.Text = Request.QueryString["Group"].ToString();
                    Txt_Form_TxtCon.Text = Request.QueryString["TxtCon"].ToString();
                }

                // The title is HTML-encoded for display; lb_Chart_Click and sgv1_RowCreated decode
                // it again before passing it on.
                if (title != "")
                {
                    Lb_Title.Text = HttpUtility.HtmlEncode(title);
                }
                else
                {
                    Lb_Title.Text = "医技科室工作量统计";
                }
                BindData();
            }
        }

        /// <summary>
        /// Fetches and renders the workload table from the filter text boxes that Page_Load fills
        /// first. The hospital ID is taken from the session, not from Txt_Form_HospitalID.
        /// </summary>
        public void BindData()
        {
            string hospitalID = Web.HisControl.HisLogin.SessionHospitalID();
            string con = Txt_Form_Con.Text;
            string sitem = Txt_Form_SItem.Text;
            string group = Txt_Form_Group.Text;
            InitTxtCon(Txt_Form_TxtCon.Text);

            // This call must come before sgv1.DataBind, because DataBind raises sgv1_RowCreated,
            // which builds the header from strDateColumn.
            dt = BLL.Stat.Stat_Exam.Get_ExamWorkerloadInfo(hospitalID, con, sitem, group, out strDateColumn);
            Session["dt"] = dt;

            sgv1.DataSource = dt;
            sgv1.DataBind();
            // The XML sums are computed from the DataTable, not the grid, so the grid edits below
            // do not change them.
            hid_ResultXml.Value = GetXmlByDt(dt);

            // Adjacent rows with equal column-0 text are merged before the total label is written
            // into the last row.
            GroupRows(this.sgv1, 0);
            if (sgv1.Rows.Count > 0)
            {
                // Picks the cell of the last row that gets the bold total label. In Item mode,
                // cell 3 gets it when empty (rendered as "&nbsp;"), otherwise cell 2. In other
                // modes, cell 1 is tried the same way before cell 0.
                if (sitem == "Item")
                {
                    if (sgv1.Rows[sgv1.Rows.Count - 1].Cells[3].Text.Trim() == "&nbsp;")
                    {
                        sgv1.Rows[sgv1.Rows.Count - 1].Cells[3].Text = "<font style='font-weight:bold'>合计</font>";

                    }
                    else
                    {
                        sgv1.Rows[sgv1.Rows.Count - 1].Cells[2].Text = "<font style='font-weight:bold'>合计</font>";
                    }
                }
                else
                {
                    //防止出现序列数据未检索到,查询出一个空行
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

        }


        /// <summary>
        /// 生成DataTable的XML字符串文本
        /// <root>
	            /// <results>
		              /// <result>
			                    /// <doctorname>名称</doctorname>
                                /// <s0>工作量</s0>
                                /// <s1>费用</s1>
		              /// </result>
                /// </results>
            /// </root>
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private string GetXmlByDt(DataTable dt)
        {
            // Builds the XML by hand, one result per DataTable row; the last row is always named
            // as the total, whatever its column 0 holds.
            StringBuilder strBuilder=new StringBuilder();
            strBuilder.Append("<?xml version=\"1.0\" encoding=\"UTF-8\" ?><root>");
            strBuilder.Append("<results>");
            DataRow dataRow = null;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                dataRow = dt.Rows[i];
                // Sums are reset for each row. Every summed cell must parse as a float, or
                // float.Parse throws and no XML is returned.
                float sumCost=0;
                float sumCount=0;
                //如果统计项目是项目，则起始列为3
                int k = 1;
                if (this.Txt_Form_SItem.Text == "Item")
                    k = 3;

                //计算每行数据的费用总和，工作量总和
                for (int j = k; j < dt.Columns.Count - 2; j++)//最后两列要去掉之前生成的合计列 -2
                {
                    //费用
                    if (j % 2 == 1)
                    {
                        // Odd column indexes are summed as cost and even ones as workload,
                        // stopping before the last two columns. Example: with k = 1 and seven
                        // columns, j runs 1 to 4, so sumCost = col1 + col3 and sumCount = col2 +
                        // col4. With k = 3 the first figure column has an odd index and counts as
                        // cost.
                        sumCost = sumCost + float.Parse(dataRow[j].ToString());
                    }
                    //工作量
                    if (j % 2 == 0)
                    {
                        sumCount = sumCount + float.Parse(dataRow[j].ToString());
                    }
                }
                // sumCount is written to s0 and sumCost to s1, in float's default string form.
                strBuilder.Append("<result>"
                                    +"<doctorname>"+(i==dt.Rows.Count-1?"合计":dataRow[0].ToString())+"</doctorname>"                                      
                                    +"<s0>"+sumCount.ToString()+"</s0>" //工作量
                                    +"<s1>"+sumCost.ToString()+"</s1>" //费用
                                    +"</result>");
            }
            strBuilder.Append("</results>");
            strBuilder.Append("</root>");
            return strBuilder.ToString();
        }

        /// <summary>
        /// 初始化模糊条件显示列
        /// </summary>
        /// <param name="txt_Con"></param>
        public void InitTxtCon(string txt_Con)
        {
            //若模糊条件存在
            if (txt_Con.Contains(","))
            {
                // Input is a comma-separated list of label, value, label, value…, and nothing is
                // rendered unless it contains a comma. Each table row holds six cells, three
                // label/value pairs. Even indexes become bold, right-aligned label cells with a
                // full-width colon; odd indexes become value cells.
                TableRow tablerow = null;
                TableCell cell = null;
                string[] txtConArr = txt_Con.Split(',');
                for (int i = 0; i < txtConArr.Length; i++)
                {
                    if (i % 6 == 0)
                    {
                        // A new row starts at indexes 0, 6, 12 and so on.
                        tablerow = new TableRow();
                    }
                    // The last element is always rendered as a value cell, even when its index is
                    // even (an odd element count).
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
                        // A spanning cell pads a short last row only when there is more than one
                        // row. Example: eight elements give a full row of six and a row of two,
                        // padded with a cell spanning 6 - 8 % 6 = 4 columns. Five elements get no
                        // pad.
                        if ((txtConArr.Length % 6 != 0) && txtConArr.Length > 6)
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
        /// Copies the posted item and group names and values into the hidden fields, as the form
        /// branch of Page_Load does; all four form keys must be present or ToString throws.
        /// </summary>
        private void BindGroup()
        {
            string itemName = Request.Form["h_itemName"].ToString();
            string groupName = Request.Form["h_groupName"].ToString();
            h_groupName.Value = groupName;
            h_ItemName.Value = itemName;
            string SItem = Request.Form["Txt_Form_SItem"].ToString();
            string group = Request.Form["Txt_Form_Group"].ToString();
            h_ItemValue.Value = SItem;
            h_groupVlaue.Value = group;
        }


        /// <summary>
        /// 将GridView中指定的列相同的行进行合并
        /// </summary>
        /// <param name="GridView1">对象</param>
        /// <param name="cellNum">要合并的列</param>
        public static void GroupRows(GridView GridView1, int cellNum)
        {
            // Compares only adjacent rows by their rendered Text, so equal values separated by
            // another value form separate groups. Each run's first cell gets RowSpan equal to the
            // run length, and the rest are hidden. Example with texts A, A, B: row 0 gets RowSpan
            // 2, row 1's cell is hidden, and B, as the last row, is left alone. With zero or one
            // row nothing happens.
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
                        // Leaves i on the differing row, so the outer loop starts the next run
                        // there.
                        break;
                    }
                    //若到达的GridView1的最底端，则停止循环
                    if (i == GridView1.Rows.Count - 1)
                    {
                        // A run that reaches the last row is closed here, since no differing row
                        // follows to set its span.
                        gvr.Cells[cellNum].RowSpan = RecordCount;
                    }
                }
            }

        }

        /// <summary>
        /// Transfers on the server to the chart page with the decoded title, a fixed data name, and
        /// the group/item names and values from the hidden fields, appended to the query string as
        /// they stand.
        /// </summary>
        protected void lb_Chart_Click(object sender, EventArgs e)
        {
            string dataName = "费用";
            Server.Transfer("./chart_getchartImage.aspx?titleName=" + HttpUtility.HtmlDecode(Lb_Title.Text)
                + "&DataName=" + dataName
                + "&groupName=" + h_groupName.Value.ToString()
                + "&groupValue=" + h_groupVlaue.Value.ToString()
                + "&itemName=" + h_ItemName.Value.ToString()
                + "&itemValue=" + h_ItemValue.Value.ToString());
        }

        /// <summary>
        /// Runs as each grid row is created. The header is rewritten, and item cells are wired,
        /// only when strDateColumn holds a comma.
        /// </summary>
        protected void sgv1_RowCreated(object sender, GridViewRowEventArgs e)
        {
            TableCellCollection cells;
            string str = "";
            if (strDateColumn.Contains(","))
            {
                // Example: strDateColumn "d1,d2," gives arr of length 3 with an empty last
                // element. The first header row then holds the item cell, d1, d2 and the total,
                // each date and the total spanning two columns. The second row holds 2 × 3 = 6
                // cells alternating quantity and cost. The final element of arr is never used as a
                // label.
                arr = strDateColumn.Split(',');
                 switch (e.Row.RowType)
                {
                    case DataControlRowType.Header:

                        cells = e.Row.Cells;

                       
                        str = e.Row.Cells[0].Text;
                        // In Item mode the first header cell reads 项目 instead of keeping the bound
                        // column's heading.
                        if (Txt_Form_SItem.Text == "Item")
                        {
                            str = "项目";
                       }

                        cells.Clear();
                        cells.Add(new TableHeaderCell());//第一行
                        cells[0].Text = str;
                        cells[0].Attributes.Add("nowrap", "nowrap");
                        cells[0].Attributes.Add("rowspan", "2");

                        for (int i = 0; i < arr.Length - 1; i++)
                        {
                            cells.Add(new TableHeaderCell());
                           cells[i + 1].Attributes.Add("nowrap", "nowrap");
                            cells[i + 1].Attributes.Add("colspan", "2");
                            cells[i + 1].Text = arr[i];
                        }
                        cells.Add(new TableHeaderCell());
                        // Text ending in "</th></tr><tr>" closes the first header row inside this
                        // single GridViewRow, so the cells added after it render as a second row;
                        // cell 0's rowspan of 2 covers both.
                        cells[arr.Length].Text = "合计</th></tr><tr>";
                        cells[arr.Length].Attributes.Add("nowrap", "nowrap");
                        cells[arr.Length].Attributes.Add("colspan", "2");
                        
                        for (int i = 0; i < 2 * arr.Length; i++)//第二行 
                        {
                            cells.Add(new TableHeaderCell());
                            
                            cells[i + arr.Length + 1].Attributes.Add("nowrap", "nowrap");

                            // Second-row cells sit at index arr.Length + 1 + i; the final cost
                            // cell carries the same closing tags.
                            if (i % 2 == 0)
                            {
                                cells[i + arr.Length + 1].Text = "数量";
                            }
                            else if (i % 2 == 1)
                            {
                                if (i==2*arr.Length-1)
                                {
                                    cells[i + arr.Length + 1].Text = "费用</th></tr><tr>";
                                }
                                else
                                {
                                    cells[i + arr.Length + 1].Text = "费用";
                                }
                            }

                        
                        }
                        break;
                    case DataControlRowType.DataRow:
                        // In Item mode the two leading key columns are hidden, and their values
                        // are passed to OpenDetail from the clickable item cell in column 2.
                        if (Txt_Form_SItem.Text == "Item")
                        {
                            e.Row.Cells[0].Style.Add("display", "none");
                            e.Row.Cells[1].Style.Add("display", "none");
                            
                            if (((DataRowView)e.Row.DataItem)[2].ToString() != "")
                            {
                                e.Row.Cells[2].Style.Add("cursor", "hand");
                                e.Row.Cells[2].Style.Add("color", "blue");

                                string selection = Txt_Form_TxtCon.Text.Trim();
                                
                                // The current filter text gets a 项目 pair with this row's item
                                // appended, unless it already contains "项目,"; an empty filter
                                // becomes just that pair.
                                if (selection!="")
                                {
                                    if (selection.IndexOf("项目,") == -1)
                                        selection = selection + ",项目," + ((DataRowView)e.Row.DataItem)[2].ToString();
                                }
                                else
                                    selection = selection + "项目," + ((DataRowView)e.Row.DataItem)[2].ToString();

                                // Each argument goes through JsEncode because it is placed inside
                                // a single-quoted JavaScript string within an HTML attribute.
                                e.Row.Cells[2].Attributes.Add("onclick", "OpenDetail('" + JsEncode(((DataRowView)e.Row.DataItem)[0].ToString()) + "','" + JsEncode(((DataRowView)e.Row.DataItem)[1].ToString()) + "','" + JsEncode(HttpUtility.HtmlDecode(Lb_Title.Text)) + "','" + JsEncode(selection) + "')");
                            }
                        }
                        break;
                }

            }
        }

        private static string JsEncode(string value)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in value ?? "")
            {
                if (c == '\\' || c == '\'' || c == '"' || c == '<' || c == '>' || c == '&' || c < ' ')
                    sb.Append("\\u").Append(((int)c).ToString("x4"));
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
