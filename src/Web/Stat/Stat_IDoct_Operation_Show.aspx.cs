/*
 * On first load the page sets its heading, checks the session and builds an operation statistics
 * report from fields posted by a previous form. BindData renders the posted condition string as a
 * label/value table through InitTxtCon, then asks Stat_Operation for the grid data using the
 * session hospital ID and keeps the returned SQL text in a hidden field. After binding, GroupRows
 * merges equal first-column cells, and the rows are then labelled as subtotal and total. The
 * labelling relies on GroupRows hiding cells without clearing their text.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using BLL.Stat;

namespace Web.Stat
{
public partial class Stat_IDoct_Operation_Show : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // Binding happens only on the first request, so postbacks keep the grid built then.
        if (!IsPostBack)
        {
            TitleTool1.Add("住院病人手术统计结果", "");
            //检查session
            HisControl.HisLogin.ChkSession("");
            this.BindData();
        }

    }
    /// <summary>
    /// 绑定数据
    /// </summary>
    private void BindData()
    {
        // All six posted fields must be present. If any is missing, nothing is bound and the title
        // and grid keep their markup defaults.
        if (Request.Form["tb_Form_Stitle"] != null
            && Request.Form["tb_Form_HospitalID"] != null && Request.Form["tb_Form_Con"] != null
            && Request.Form["tb_Form_SItem"] != null && Request.Form["tb_Form_Group"] != null
            && Request.Form["tb_Form_StrCondition"] != null)
        {
            this.InitTxtCon(Request.Form["tb_Form_StrCondition"].ToString());
            // An empty posted title falls back to the default heading. A non-empty one is
            // HTML-encoded before display.
            if (Request.Form["tb_Form_Stitle"].ToString() == "")
            {
                this.Lb_Title.Text = "住院病人手术统计";
            }
            else
            { this.Lb_Title.Text = HttpUtility.HtmlEncode(Request.Form["tb_Form_Stitle"].ToString()); }
            string hospitalID = HisControl.HisLogin.SessionHospitalID();
            string strCon = Request.Form["tb_Form_Con"].ToString();
            string strItem = Request.Form["tb_Form_SItem"].ToString();
            string strGroup = Request.Form["tb_Form_Group"].ToString();
            string strCondition = Request.Form["tb_Form_StrCondition"].ToString();
            string strSql = "";
            // The SQL text comes back through the out parameter and is stored in hid_Sql.
            this.sgv1.DataSource = Stat_Operation.Get_IDoct_Transfusion_Master(hospitalID, strCon, strItem, strGroup, out strSql);
            hid_Sql.Value = strSql;
            this.sgv1.DataBind();
            // GroupRows only sets Visible and RowSpan, so the Cells[0].Text comparisons below
            // still see every row's value.
            GroupRows(sgv1, 0);
            #region   
            if (sgv1.Rows.Count > 0)
            {
                // Stops one row early because each row is compared with the next. A row whose
                // second cell is blank (rendered as "&nbsp;") and whose first-column value differs
                // from the next row's is labelled subtotal. For example, rows A/x, A/&nbsp;, B/y
                // label the second row.
                for (int i = 0; i < sgv1.Rows.Count - 1; i++)
                {
                    if (sgv1.Rows[i].Cells[1].Text.Trim() == "&nbsp;" && sgv1.Rows[i].Cells[0].Text != sgv1.Rows[i + 1].Cells[0].Text)
                    {
                        sgv1.Rows[i].Cells[1].Text = "<font style='font-weight:bold'>小计</font>";
                    }
                }
                // The last row is always treated as the grand total. The label goes in the second
                // cell when that cell is blank, otherwise it overwrites the first cell.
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
    }

    public void InitTxtCon(string txt_Con)
    {
        TableRow tr = null;
        TableCell td = null;
        // Only comma-separated input builds rows. A value without a comma leaves Table_TxtCon
        // empty.
        if (txt_Con.Contains(','))
        {
            string[] arryStr = txt_Con.Split(',');
            for (int i = 0; i < arryStr.Length; i++)
            {
                // A new row starts every six items, so each row holds three pairs. Even indexes
                // become bold right-aligned labels at 13% width with a colon, and odd indexes
                // become values at 20% width.
                if (i % 6 == 0)
                    tr = new TableRow();
                if (i != arryStr.Length - 1)
                {
                    if (i % 2 == 0)
                    {
                        td = new TableCell();
                        td.Width = Unit.Percentage(13);
                        td.Text = HttpUtility.HtmlEncode(arryStr[i]) + "：";
                        td.HorizontalAlign = HorizontalAlign.Right;
                        td.Font.Bold = true;
                        tr.Cells.Add(td);
                        this.Table_TxtCon.Rows.Add(tr);
                    }
                    else
                    {
                        td = new TableCell();
                        td.Width = Unit.Percentage(20);
                        td.Text = HttpUtility.HtmlEncode(arryStr[i]);
                        td.HorizontalAlign = HorizontalAlign.Left;
                        tr.Cells.Add(td);
                        this.Table_TxtCon.Rows.Add(tr);
                    }
                }
                else
                {
                    td = new TableCell();
                    td.Width = Unit.Percentage(20);
                    td.Text = HttpUtility.HtmlEncode(arryStr[i]);
                    td.HorizontalAlign = HorizontalAlign.Left;
                    tr.Cells.Add(td);
                    // Pads a short final row with one empty cell spanning the remaining columns,
                    // only when there are more than six items. For example, 8 items give a second
                    // row of 2 cells plus a cell spanning 4.
                    if (arryStr.Length % 6 != 0 && arryStr.Length > 6)
                    {
                        td = new TableCell();
                        td.ColumnSpan = 6 - arryStr.Length % 6;
                        tr.Cells.Add(td);
                        this.Table_TxtCon.Rows.Add(tr);
                    }
                    else
                        this.Table_TxtCon.Rows.Add(tr);
                }
            }
        }

    }

    #region GroupRows -- 指定单元格根据内容分组
    /// <summary>
    /// 指定单元格根据内容分组
    /// </summary>
    /// <param name="GridView1">控件</param>
    /// <param name="cellNum">列数</param>
    public static void GroupRows(GridView GridView1, int cellNum)
    {
        // gvr is the first row of a run. The inner loop hides matching cells and counts them, and
        // on the first mismatch it sets gvr's RowSpan and breaks with i on the mismatching row,
        // which starts the next run. For example, texts A, A, B give row 0 a span of 2, hide row
        // 1's cell and leave row 2 alone.
        int i = 0;
        int rowSpanNum = 1;
        while (i < GridView1.Rows.Count - 1)
        {
            GridViewRow gvr = GridView1.Rows[i];
            i++;
            for (; i < GridView1.Rows.Count; i++)
            {
                GridViewRow nextRow = GridView1.Rows[i];
                if (gvr.Cells[cellNum].Text == nextRow.Cells[cellNum].Text)
                {
                    nextRow.Cells[cellNum].Visible = false;
                    rowSpanNum++;
                }
                else
                {
                    gvr.Cells[cellNum].RowSpan = rowSpanNum;
                    rowSpanNum = 1;
                    break;
                }
                // A run that reaches the last row never meets a mismatch, so its span is set here
                // instead.
                if (i == GridView1.Rows.Count - 1)
                {
                    gvr.Cells[cellNum].RowSpan = rowSpanNum;
                }
            }
        }
    }
    #endregion


}
}
