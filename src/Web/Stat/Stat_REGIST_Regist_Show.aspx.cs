/*
 * Shows the results table for an outpatient registration statistic whose parameters are posted
 * from another page, plus a summary of the chosen conditions and a link to a chart of the same
 * data. On the first request, Page_Load copies the posted fields into text boxes and hidden fields
 * and calls BindData. BindData queries Stat_ORegist with those values, keeps the table in
 * Session["dt"] and the generated SQL in hid_Sql, then binds sgv1. After binding, it merges
 * repeated first-column cells and labels subtotal and total rows. Later postbacks from ck_Data or
 * the chart button read back the values stored during that first load instead of the original
 * form.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using BLL.Stat;

namespace Web.Stat
{
    public partial class Stat_REGIST_Regist_Show : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs the session check before any posted data is read or any query is built.
            HisControl.HisLogin.ChkSession("");

            sgv1.Attributes.Add("style", "white-space:wrap;word-break:keep-all;word-wrap:normal");
 
            // Postbacks skip this block, so the text boxes filled here are what later BindData
            // calls read.
            if (!IsPostBack)
            {
                BindGroup();//得到前边的信息
                TitleTool1.Add("门诊挂号统计结果", "");
                // All six posted fields must be present; if any is missing, only the hidden fields
                // and title tool are set and the grid stays empty.
                if (Request.Form["tb_Form_Stitle"] != null && Request.Form["tb_Form_HospitalID"] != null && Request.Form["tb_Form_Con"] != null && Request.Form["tb_Form_SItem"] != null && Request.Form["tb_Form_Group"] != null && Request.Form["tb_Form_StrCondition"] != null)
                {
                    if (Request.Form["tb_Form_Stitle"].ToString() == "")
                    {
                        Lb_Title.Text = "门诊挂号统计";
                    }
                    else
                    {
                        // Encoded because the label renders as HTML; lb_Chart_Click decodes it
                        // again before building the chart request.
                        Lb_Title.Text = HttpUtility.HtmlEncode(Request.Form["tb_Form_Stitle"].ToString());
                    }
                    // The hospital ID comes from the session, not from the posted form, whose
                    // value is only checked for presence.
                    tb_Form_HospitalID.Text = HisControl.HisLogin.SessionHospitalID();
                    tb_Form_Con.Text = Request.Form["tb_Form_Con"].ToString();
                    tb_Form_SItem.Text = Request.Form["tb_Form_SItem"].ToString();
                    tb_Form_Group.Text = Request.Form["tb_Form_Group"].ToString();
                    tb_Form_StrCondition.Text = Request.Form["tb_Form_StrCondition"].ToString();
                    BindData();
                }
            }
        }

        private void BindData()
        {
            string HospitalID = HisControl.HisLogin.SessionHospitalID();
            string _Con = tb_Form_Con.Text;
            string SItem = tb_Form_SItem.Text;
            string Group = tb_Form_Group.Text;
            string StrCondition = tb_Form_StrCondition.Text;
            // A Group value of "no" in any letter case hides the data selector, and lb_Chart_Click
            // then falls back to its default data name.
            if (Group.ToLower() == "no")
            {
                ck_Data.Visible = false;
            }

            string dataField = getdataField();//设置统计项

            string strSql = "";
            #region 将各个条件放在数组里做成表格
            // Fills Table_TxtCon from the comma-separated condition string before the query runs;
            // it does not affect the query.
            InitTxtCon(StrCondition);
            #endregion

            // The "col" argument is passed as shown, and strSql is filled by reference with the
            // query text, which is kept in hid_Sql.
            DataTable dtDiag = Stat_ORegist.Get_Drug_Regist_Master(HospitalID, _Con, SItem, Group, dataField, "col", ref strSql);//此处所有表运用。
            hid_Sql.Value = strSql;
            // Each rebind overwrites the table held in Session["dt"].
            Session["dt"] = dtDiag;
            //合并table的项相同项
            sgv1.DataSource = dtDiag;
            sgv1.DataBind();
            // Column 0 is merged first; hidden cells keep their Text, so the subtotal loop below
            // can still compare first-column values.
            GroupRows(sgv1, 0);

            #region 将各个列项最后一列的合计项加粗
            if (sgv1.Rows.Count > 0)
            {
                for (int i = 0; i < sgv1.Rows.Count - 1; i++)
                {

                    // GridView renders an empty cell as "&nbsp;", so a row with a blank second
                    // cell whose first cell differs from the next row is labelled a subtotal. For
                    // example, with rows A/x, A/blank, B/y, the middle row gets the label; the
                    // last row is left to the check below.
                    if (sgv1.Rows[i].Cells[1].Text.Trim() == "&nbsp;" && sgv1.Rows[i].Cells[0].Text != sgv1.Rows[i + 1].Cells[0].Text)//第一列不相同
                    {
                        sgv1.Rows[i].Cells[1].Text = "<font style='font-weight:bold'>小计</font>";

                    }

                }
                // The last row gets the total label in column 1 when that cell is blank; otherwise
                // column 0 is overwritten.
                if (sgv1.Rows[sgv1.Rows.Count - 1].Cells[1].Text.Trim() == "&nbsp;")
                {
                    sgv1.Rows[sgv1.Rows.Count - 1].Cells[1].Text = "<font style='font-weight:bold'>合计</font>";

                }
                else
                {
                    sgv1.Rows[sgv1.Rows.Count - 1].Cells[0].Text = "<font style='font-weight:bold'>合计</font>";
                }
            }
            #endregion
        }

        /// <summary>
        /// 选择数据项统计
        /// </summary>
        private string getdataField()
        {
            // This fee column is used when the selection matches none of the four values below.
            string dataField = "";
            dataField = " obill_recipe_detail.Fee ";
            if (ck_Data.SelectedValue.ToLower() == "count")
            {
                // A literal 1 is passed instead of a column name when the count option is chosen.
                dataField = "1";
            }
            else if (ck_Data.SelectedValue.ToLower() == "registfee")
            {
                dataField = " registfee ";
            }
            else if (ck_Data.SelectedValue.ToLower() == "clinicfee")
            {
                dataField = " clinicfee ";
            }
            else if (ck_Data.SelectedValue.ToLower() == "extensionfee")
            {
                dataField = " extensionfee ";
            }
            return dataField;
        }

        /// <summary>
        /// 统计条件加入一个Table的方法
        /// </summary>
        /// <param name="txt_Con">条件字符串</param>
        public void InitTxtCon(string txt_Con)
        {
            TableRow row = null;
            TableCell cell = null;

            // A string without a comma adds no rows, so a single unpaired condition is never
            // shown.
            if (txt_Con.Contains(','))
            {
                //将所有搜索条件显示到一个Table
                string[] Con2 = txt_Con.Split(',');

                // Items alternate name and value, and a new row starts every six items, giving
                // three pairs per row at 13% plus 20% width each.
                for (int i = 0; i < Con2.Length; i++)
                {
                    if (i % 6 == 0)
                        row = new TableRow();

                    #region
                    if (i != Con2.Length - 1)
                    {
                        if (i % 2 == 0)
                        {
                            cell = new TableCell();
                            cell.Width = Unit.Percentage(13);
                            cell.Text = HttpUtility.HtmlEncode(Con2[i]) + "：";
                            cell.HorizontalAlign = HorizontalAlign.Right;
                            cell.Font.Bold = true;
                            row.Cells.Add(cell);

                            Table_TxtCon.Rows.Add(row);
                        }
                        else
                        {
                            cell = new TableCell();
                            cell.Width = Unit.Percentage(20);
                            cell.Text = HttpUtility.HtmlEncode(Con2[i]);
                            cell.HorizontalAlign = HorizontalAlign.Left;
                            row.Cells.Add(cell);

                            Table_TxtCon.Rows.Add(row);
                        }
                    }
                    else
                    {
                        // The final item is always drawn as a value cell, whatever its index
                        // parity.
                        cell = new TableCell();
                        cell.Width = Unit.Percentage(20);
                        cell.Text = HttpUtility.HtmlEncode(Con2[i]);
                        cell.HorizontalAlign = HorizontalAlign.Left;
                        row.Cells.Add(cell);

                        // Pads the last row to six columns; with 8 items, 8 % 6 = 2, so the filler
                        // cell spans 4 columns.
                        if (Con2.Length % 6 != 0)
                        {
                            cell = new TableCell();
                            cell.ColumnSpan = 6 - Con2.Length % 6;
                            row.Cells.Add(cell);

                            Table_TxtCon.Rows.Add(row);
                        }
                        else
                        {
                            Table_TxtCon.Rows.Add(row);
                        }
                    }
                    #endregion
                }
            }
        }

        /// <summary>
        /// 对GridView中的明细信息进行分组
        /// </summary>
        /// <param name="GridView1">要分组的表格</param>
        /// <param name="cellNum">分组的列号</param>
        public static void GroupRows(GridView GridView1, int cellNum)
        {
            // Walks runs of equal text in column cellNum, gives the first row of each run a
            // RowSpan of the run length, and hides that cell in the following rows. For example,
            // A, A, B sets row 0's RowSpan to 2, hides row 1's cell and leaves row 2 unchanged.
            int i = 0;
            int count = 1;
            while (i < GridView1.Rows.Count - 1)
            {
                GridViewRow currentRow = GridView1.Rows[i];
                i++;
                for (; i < GridView1.Rows.Count; i++)
                {
                    GridViewRow nextRow = GridView1.Rows[i];
                    if (currentRow.Cells[cellNum].Text == nextRow.Cells[cellNum].Text)
                    {
                        nextRow.Cells[cellNum].Visible = false;
                        count++;
                    }
                    else
                    {
                        currentRow.Cells[cellNum].RowSpan = count;
                        count = 1;
                        break;
                    }
                    // Closes a run that reaches the last row, since no differing row will trigger
                    // the else branch.
                    if (i == GridView1.Rows.Count - 1)
                    {
                        currentRow.Cells[cellNum].RowSpan = count;
                    }
                }
            }
        }

        private void BindGroup()
        {
            // Missing fields become empty strings, and the hidden fields carry these values into
            // postbacks for the chart request.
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
        /// 图标统计按钮事件
        /// </summary>
        protected void lb_Chart_Click(object sender, EventArgs e)
        {
            // This default name is used when the data selector was hidden by a Group value of
            // "no".
            string dataValue = "挂号";
            if (ck_Data.Visible)
            {
                dataValue = ck_Data.SelectedItem.Text.ToString();
            }

            // Server.Transfer hands this request to the chart page on the server, passing the
            // title, data name and group and item names and values in the query string.
            Server.Transfer("./chart_getchartImage.aspx?titleName=" + HttpUtility.HtmlDecode(Lb_Title.Text) +
                            "&DataName=" + dataValue + "&groupName=" + h_groupName.Value.ToString() +
                            "&groupValue=" + h_groupVlaue.Value.ToString() + "&itemName=" + h_ItemName.Value.ToString() +
                            "&itemValue=" + h_ItemValue.Value.ToString());

        }

        /// <summary>
        /// 改变选项选择
        /// </summary>
        protected void ck_Data_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Rebinds from the text box values kept since the first load, with getdataField now
            // reading the new selection.
            BindData();
        }
    }
}
