/*
 * Shows material intake statistics posted from a previous form. On the first request it copies the
 * posted settings into page text boxes and hidden fields, and keeps a query-variant flag in
 * ViewState. BindData reads those controls rather than Request.Form, so choosing another measure
 * in ck_Data on postback can rebind with the same settings. Binding builds the condition table,
 * picks the value expression from ck_Data, calls one of two Stat_Materl methods, stores the result
 * in Session["dt"] and the returned string in hid_Sql, then merges cells and labels subtotal and
 * total rows. The chart link forwards the title, measure, group and item through a query string.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Data;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using YYControls;
using BLL.Stat;

namespace Web.Stat
{
    public partial class Stat_Materl_Import_Show : System.Web.UI.Page
    {
        /// <summary>
        /// Backed by ViewState and defaults to an empty string, so the variant chosen on the first
        /// request persists across postbacks. Only the value "INSTRM2" selects the second query
        /// method.
        /// </summary>
        private string Flag111 { get { return (string)ViewState["Flag111"] ?? ""; } set { ViewState["Flag111"] = value; } }
        protected void Page_Load(object sender, EventArgs e)
        {
            HisControl.HisLogin.ChkSession("");//检测门户是否掉线
            sgv1.Attributes.Add("style", "white-space:wrap;word-break:keep-all;word-wrap:normal");
            if (!IsPostBack)
            {
                // Runs before the field check, so the hidden group and item fields used by the
                // chart link are filled even when the other fields are absent. Each missing posted
                // value becomes an empty string.
                BindGroup();
                TitleTool1.Add("物资入库统计结果", "");
                // Binding happens only when all six posted fields exist. Otherwise the page shows
                // just the title bar.
                if (Request.Form["tb_Form_Stitle"] != null &&
                    Request.Form["tb_Form_HospitalID"] != null &&
                    Request.Form["tb_Form_Con"] != null &&
                    Request.Form["tb_Form_SItem"] != null &&
                    Request.Form["tb_Form_Group"] != null &&
                    Request.Form["tb_Form_StrCondition"] != null)
                {
                    Flag111 = Request.Form["h_flag222"].ToString();
                    if (Request.Form["tb_Form_Stitle"].ToString() == "")
                    {
                        Lb_Title.Text = "物资入库统计";
                    }
                    else
                    {
                        Lb_Title.Text = HttpUtility.HtmlEncode(Request.Form["tb_Form_Stitle"].ToString());
                    }
                    // The posted values are copied into page controls so that later postbacks,
                    // which no longer carry these form fields, can rerun BindData.
                    tb_Form_HospitalID.Text = HisControl.HisLogin.SessionHospitalID();
                    tb_Form_Con.Text = Request.Form["tb_Form_Con"].ToString();
                    tb_Form_SItem.Text = Request.Form["tb_Form_SItem"].ToString();
                    tb_Form_Group.Text = Request.Form["tb_Form_Group"].ToString();
                    tb_Form_StrCondition.Text = Request.Form["tb_Form_StrCondition"].ToString();
                    BindData();
                }
            }
        }
        /// <summary>
        /// 绑定数据源
        /// </summary>
        private void BindData()
        {
            // Takes the hospital from the session and all other settings from the text boxes
            // filled on the first request.
            string strHosptialID = HisControl.HisLogin.SessionHospitalID();
            string strCon = tb_Form_Con.Text;
            string strSItem = tb_Form_SItem.Text;
            string strGroup = tb_Form_Group.Text;
            string StrCondition = tb_Form_StrCondition.Text;
            string tt = "";
            // The comparison ignores case. When the group is "no", the measure selector is hidden,
            // and the chart link then uses its default data name.
            if (strGroup.ToLower() == "no")
            {
                ck_Data.Visible = false;
            }
            string StrSql = "";
            // Condition rows added in code are not kept across postbacks by the Table control, so
            // each bind rebuilds them.
            InitTxtCon(StrCondition);
            // The expression depends on ck_Data's current selection and is passed to either query
            // method together with "col".
            tt = getdataField();
            DataTable ds = null;
            if (Flag111 == "INSTRM2")
            {
                ds = Stat_Materl.Get_Drug_Import_Master2(strHosptialID, strCon, strSItem, strGroup, tt, "col", ref StrSql);
            }
            else
            {
                ds = Stat_Materl.Get_Drug_Import_Master(strHosptialID, strCon, strSItem, strGroup, tt, "col", ref StrSql);
            }
            hid_Sql.Value = StrSql;
            // The bound table is also placed in the session under "dt", where other pages of the
            // session can read it.
            Session["dt"] = ds;
            sgv1.DataSource = ds;
            sgv1.DataBind();

            // Merging and labeling must follow DataBind because they read the created rows' cell
            // text.
            GroupRows(sgv1,0);
           

            if (sgv1.Rows.Count > 0)
            {
                // A row with an empty second cell that ends a run of column-0 values is labeled as
                // a subtotal. The last row is then labeled as the total, in cell 1 if that cell is
                // empty and otherwise in cell 0.
                for (int ii = 0; ii < sgv1.Rows.Count-1; ii++)
                {
                    if (sgv1.Rows[ii].Cells[1].Text.Trim() == "&nbsp;" && sgv1.Rows[ii].Cells[0].Text != sgv1.Rows[ii + 1].Cells[0].Text)
                    {
                        sgv1.Rows[ii].Cells[1].Text = "<font style='font-weight:bold'>小计</font>";
                    }
                }
                if (sgv1.Rows[sgv1.Rows.Count - 1].Cells[1].Text.Trim() == "&nbsp;")
                {
                    sgv1.Rows[sgv1.Rows.Count-1].Cells[1].Text = "<font style='font-weight:bold'>合计</font>";
                }
                else
                {
                    sgv1.Rows[sgv1.Rows.Count - 1].Cells[0].Text = "<font style='font-weight:bold'>合计</font>";
                }
            }
        }
        /// <summary>
        /// 读取查询条件字符串
        /// </summary>
        /// <param name="txt_Con"></param>
        public void InitTxtCon(string txt_Con)
        {
            TableRow row = null;
            TableCell cel = null;
            // Entries alternate label, value, three pairs per row. Text without a comma produces
            // no rows.
            if (txt_Con.Contains(","))
            {
                string[] Con = txt_Con.Split(',');
                for (int i = 0; i < Con.Length; i++)
                {
                    if (i % 6 == 0)
                    {
                        row = new TableRow();
                    }
                    if (i != Con.Length - 1)
                    {
                        if (i % 2 == 0)
                        {
                            cel = new TableCell();
                            cel.Width = Unit.Percentage(13);
                            cel.Text = HttpUtility.HtmlEncode(Con[i]) + "：";
                            cel.HorizontalAlign = HorizontalAlign.Right;
                            cel.Font.Bold = true;
                            row.Cells.Add(cel);
                            Table_TxtCon.Rows.Add(row);
                        }
                        else
                        {
                            cel = new TableCell();
                            cel.Width = Unit.Percentage(20);
                            cel.Text = HttpUtility.HtmlEncode(Con[i]);
                            cel.HorizontalAlign = HorizontalAlign.Left;
                            row.Cells.Add(cel);
                            Table_TxtCon.Rows.Add(row);
                        }
                    }
                    else
                    {
                        cel = new TableCell();
                        cel.Width = Unit.Percentage(20);
                        cel.Text = HttpUtility.HtmlEncode(Con[i]);
                        cel.HorizontalAlign = HorizontalAlign.Left;
                        row.Cells.Add(cel);
                        if (Con.Length % 6 != 0)
                        {
                            cel = new TableCell();
                            // The spacer completes the last row to six columns. For example, 8
                            // entries give 8 % 6 = 2, so the spacer spans 4 columns.
                            cel.ColumnSpan = 6 - Con.Length % 6;
                            row.Cells.Add(cel);
                            Table_TxtCon.Rows.Add(row);
                        }
                        else
                        {
                            Table_TxtCon.Rows.Add(row);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// For each run of equal column text, it hides the lower cells and sets the first cell's
        /// RowSpan to the run length. For example, X,X,X gives row 0 RowSpan 3 through the last-row
        /// check.
        /// </summary>
        public static void GroupRows(GridView GridView1, int cellNum)
        {
            int i = 0;
            int rowSpanNum = 1;
            // 获取GridView的行数
            while (i < GridView1.Rows.Count - 1)
            {
                GridViewRow gvr = GridView1.Rows[i];
                i = i + 1;
                for (; i < GridView1.Rows.Count; i++)
                {
                    // 从下一行开始于上一行比较
                    GridViewRow gvrNext = GridView1.Rows[i];
                    if (gvr.Cells[cellNum].Text == gvrNext.Cells[cellNum].Text)
                    {
                        // 如果相同，则将当前行的维度隐藏
                        gvrNext.Cells[cellNum].Visible = false;
                        // 当前行的RowSpaon加1
                        rowSpanNum++;
                    }
                    else
                    {
                        // 如果不同,则将上一行的RowSpaon赋值给当前行
                        gvr.Cells[cellNum].RowSpan = rowSpanNum;
                        rowSpanNum = 1;
                        break;
                    }
                    if (i == GridView1.Rows.Count - 1)
                    {
                        gvr.Cells[cellNum].RowSpan = rowSpanNum;
                    }
                }
            }
        }
        protected void sgv1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            for (int i = 0; i < sgv1.Rows.Count; i++)
            {
            }
        }

        /// <summary>
        /// 设置数据内容
        /// </summary>
        /// <returns></returns>
        private string getdataField()
        {
            // 全局设定
            string s = "";
            // 数据金额
            s = " b.Price*b.ImportAmount ";
            // "count" contributes 1 per row, so rows are counted. "fee", or any other selection,
            // uses price times import amount.
            if (ck_Data.SelectedValue.ToLower() == "count")
            {
                s = " 1 ";
            }//数据数量
            else if (ck_Data.SelectedValue.ToLower() == "fee")
            {
                s = " b.Price*b.ImportAmount ";
            }
            return s;
        }

        private void BindGroup()
        {
           
            // Copies the posted display names and chosen values into hidden fields, which keep
            // them on postback for the chart link.
            string itemName = Request.Form["h_itemName"] ?? "";
            string groupName = Request.Form["h_groupName"] ?? "";
            h_groupName.Value = groupName;
            h_ItemName.Value = itemName;
            string itemValue = Request.Form["tb_Form_SItem"] ?? "";
            string groupValue = Request.Form["tb_Form_Group"] ?? "";
            h_ItemValue.Value = itemValue;
            h_groupVlaue.Value = groupValue;
        }

        /// <summary>
        /// 图表查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void lb_Chart_Click(object sender, EventArgs e)
        {
            string srcName = "物资入库";
            // The data name comes from the selected measure only when the selector is visible.
            if (ck_Data.Visible == true)
            {
                srcName = ck_Data.SelectedItem.Text.ToString();
            }
            // Title, measure, group and item are passed as query parameters. The title is
            // HTML-decoded because it was encoded when it was placed in the label.
            Server.Transfer("./chart_getchartImage.aspx?titleName=" + HttpUtility.HtmlDecode(Lb_Title.Text) + "&DataName=" + srcName + "&groupName=" + h_groupName.Value.ToString() + "&groupValue=" + h_groupVlaue.Value.ToString() + "&itemName=" + h_ItemName.Value.ToString() + "&itemValue=" + h_ItemValue.Value.ToString());
        }

        /// <summary>
        /// 条件改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ck_Data_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Rebinds with the settings stored in the page controls and the newly selected
            // measure. The ViewState flag keeps the same query variant.
            BindData();
        }
    }
}
