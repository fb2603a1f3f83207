/*
 * Shows the outpatient registration statistics result page from criteria posted by another form.
 * On the first load, Page_Load copies the posted values into the page's own tb_Form_* controls and
 * hidden fields. BindData reads those controls, so changing the data type in ck_Data can rebind on
 * postback with the same criteria. BindData asks Stat_ORegist.Get_Drug_Regist_Master for a table
 * aggregated over the field chosen by getdataField, keeps it in Session["dt"], binds it to sgv1
 * and merges and labels rows. lb_Chart_Click hands the title, data name and group/item selections
 * to the chart page.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using BLL.Stat;
using YYControls;
using HisControl;
using System.Collections.Generic;

namespace Web.Stat
{
    public partial class Stat_oDoct_Regist_Show : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            HisLogin.ChkSession("");
            sgv1.Attributes.Add("style", "white-space:wrap;word-break:keep-all;word-wrap:normal");
            if (!IsPostBack)
            {
                // This records the group and item selections before binding, so lb_Chart_Click can
                // read them from hidden fields on a later postback.
                BindGroup();
                TitleTool1.Add("门诊接诊统计结果", "");
                if (Request.Form["tb_Form_Stitle"] != null & Request.Form["tb_Form_HospitalID"] != null & Request.Form["tb_Form_Con"] != null & Request.Form["tb_Form_SItem"] != null & Request.Form["tb_Form_Group"] != null & Request.Form["tb_Form_StrCondition"] != null)
                {
                    if (Request.Form["tb_Form_Stitle"].ToString() == "")
                    {
                        Lb_Title.Text = "门诊接诊统计";
                    }
                    else
                    {
                        Lb_Title.Text = HttpUtility.HtmlEncode(Request.Form["tb_Form_Stitle"].ToString());
                    }
                    // The hospital ID comes from the session, not from the posted field; the
                    // posted field only takes part in the presence check above.
                    tb_Form_HospitalID.Text = HisControl.HisLogin.SessionHospitalID();
                    tb_Form_Con.Text = Request.Form["tb_Form_Con"].ToString();
                    tb_Form_SItem.Text = Request.Form["tb_Form_SItem"].ToString();
                    tb_Form_Group.Text = Request.Form["tb_Form_Group"].ToString();
                    tb_Form_StrCondition.Text = Request.Form["tb_Form_StrCondition"].ToString();
                    // BindData runs only when all six posted fields exist; otherwise the grid
                    // stays empty.
                    BindData();
                }
            }
        }

        private void BindData()
        {
            string hospitalID = HisControl.HisLogin.SessionHospitalID();
            string timeType = tb_Form_Con.Text;
            string sItemValue = tb_Form_SItem.Text;
            string sGroupValue = tb_Form_Group.Text;
            string txtCon = tb_Form_StrCondition.Text;
            string strType = "";
            // With no grouping ("no", any letter case) the data type choice is hidden, and
            // lb_Chart_Click then falls back to its default data name.
            if ((sGroupValue.ToLower() == "no"))
            {
                //隐藏数据类型选择
                ck_Data.Visible = false;
            }
            string Sqlstr = "";
            // Table_TxtCon rows are added in code on each bind, including the rebind from ck_Data.
            InitTxtCon(txtCon);
            strType = getdataField();
            // strType is a SQL fragment from getdataField. Sqlstr is filled through ref, but this
            // page does not use it afterwards.
            DataTable dt = BLL.Stat.Stat_ORegist.Get_Drug_Regist_Master(hospitalID, timeType, sItemValue, sGroupValue, strType, "col", ref Sqlstr);
            // The session entry "dt" always ends up holding the table from this bind, replacing
            // any earlier one.
            Session.Remove("dt");
            if (Session["dt"] == null)
            {
                this.Session["dt"] = dt;
            }
            sgv1.DataSource = dt;
            sgv1.DataBind();
            //分组合并
            GroupRows(sgv1, 0);
            // These are the same subtotal and total rules as the consultation page. They compare
            // cell Text, which GroupRows leaves in place on the cells it hides.
            if (sgv1.Rows.Count > 0)
            {
                //小计合并
                for (int i = 0; i < sgv1.Rows.Count - 1; i++)
                {
                    // A row is a subtotal row when its second cell is empty and the next row has a
                    // different first-column value; the last row is skipped here and becomes the
                    // total.
                    if ((sgv1.Rows[i].Cells[1].Text.Trim() == "&nbsp;") & (sgv1.Rows[i].Cells[0].Text != sgv1.Rows[i + 1].Cells[0].Text))
                    {
                        sgv1.Rows[i].Cells[1].Text = "<font style='font-weight:bold'>小计</font>";
                    }
                }
                //合计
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
        //获取数据字段
        private string getdataField()
        {
            // Maps the ck_Data choice to the expression the query aggregates, comparing
            // case-insensitively. Any unmatched value, including an empty selection, keeps the
            // default fee column; "count", for example, yields " count(*) ".
            string sqlStr = "";
            sqlStr = " obill_recipe_detail.Fee ";
            if (ck_Data.SelectedValue.ToLower() == "count")
            {
                sqlStr = " count(*) ";
            }
            else if (ck_Data.SelectedValue.ToLower() == "registfee")
            {
                sqlStr = " registfee ";
            }
            else if (ck_Data.SelectedValue.ToLower() == "clinicfee")
            {
                sqlStr = " clinicfee ";
            }
            else if (ck_Data.SelectedValue.ToLower() == "extensionfee")
            {
                sqlStr = " extensionfee ";
            }
            return sqlStr;
        }
        public void InitTxtCon(string txt_Con)
        {
            TableRow tr = null;
            TableCell td = null;
            // A condition string with no comma produces no rows. Otherwise every sixth item opens
            // a new row, giving three label/value pairs per row.
            if (txt_Con.Contains(','))
            {
                string[] str = txt_Con.Split(',');
                for (int i = 0; i < str.Length; i++)
                {
                    if (i % 6 == 0)
                    {
                        tr = new TableRow();
                    }
                    if (i != str.Length - 1)
                    {
                        // Even positions are labels: 13% wide, bold, right-aligned, with a
                        // full-width colon appended. Odd positions are 20% value cells.
                        if (i % 2 == 0)
                        {
                            td = new TableCell();
                            td.Width = Unit.Percentage(13);
                            td.Text = HttpUtility.HtmlEncode(str[i]) + "：";
                            td.HorizontalAlign = HorizontalAlign.Right;
                            td.Font.Bold = true;
                            tr.Cells.Add(td);
                            Table_TxtCon.Rows.Add(tr);
                        }
                        else
                        {
                            td = new TableCell();
                            td.Width = Unit.Percentage(20);
                            td.Text = HttpUtility.HtmlEncode(str[i]);
                            td.HorizontalAlign = HorizontalAlign.Left;
                            tr.Cells.Add(td);
                            Table_TxtCon.Rows.Add(tr);
                        }
                    }
                    else
                    {
                        td = new TableCell();
                        td.Width = Unit.Percentage(20);
                        td.Text = HttpUtility.HtmlEncode(str[i]);
                        td.HorizontalAlign = HorizontalAlign.Left;
                        tr.Cells.Add(td);
                        // This pads the last row to six columns. With 4 items, 4 % 6 = 4, so the
                        // filler spans 2; with 6 or 12 items no filler is added.
                        if (str.Length % 6 != 0)
                        {
                            td = new TableCell();
                            td.ColumnSpan = 6 - str.Length % 6;
                            tr.Cells.Add(td);
                            Table_TxtCon.Rows.Add(tr);
                        }
                        else
                        {
                            Table_TxtCon.Rows.Add(tr);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 单元格合并
        /// </summary>
        /// <param name="GridView1"></param>
        /// <param name="cellNum">第几列开始合并</param>
        public static void GroupRows(GridView GridView1, int cellNum)
        {
            //单元格合并
            int iCurrent = 0;
            // This merges runs of equal text in column cellNum. For values X,X,X, rows 1 and 2 are
            // hidden and row 0 gets RowSpan 3. For X,Y, the spans are not changed.
            int iCount = 1;
            while (iCurrent < GridView1.Rows.Count - 1)
            {
                GridViewRow current_row = GridView1.Rows[iCurrent];
                iCurrent++;
                // iCurrent is shared with the while loop. After a break it points at the first
                // differing row, which becomes the next run's start.
                for (; iCurrent < GridView1.Rows.Count; iCurrent++)
                {
                    GridViewRow NextRow = GridView1.Rows[iCurrent];
                    if (current_row.Cells[cellNum].Text == NextRow.Cells[cellNum].Text)
                    {
                        NextRow.Cells[cellNum].Visible = false;
                        iCount++;
                    }
                    else
                    {
                        current_row.Cells[cellNum].RowSpan = iCount;
                        iCount = 1;
                        break;
                    }
                    // This covers a run that continues to the final row, where no differing row
                    // exists to set the span.
                    if (iCurrent == GridView1.Rows.Count - 1)
                    {
                        current_row.Cells[cellNum].RowSpan = iCount;
                    }
                }
            }
        }

        private void BindGroup()
        {
            // Missing form values become empty strings, so the hidden fields and the chart query
            // string never receive null.
            string reqItem = Request.Form["h_itemName"] ?? "";//选择的一般分析
            string reqGrp = Request.Form["h_groupName"] ?? "";//分组内容
            h_groupName.Value = reqGrp;
            h_ItemName.Value = reqItem;
            string reqItemValue = Request.Form["tb_Form_SItem"] ?? "";//选择的一般分析中的值
            string reqGroupValue = Request.Form["tb_Form_Group"] ?? "";//分组内容中的值
            h_ItemValue.Value = reqItemValue;
            h_groupVlaue.Value = reqGroupValue;
        }
        protected void lb_Chart_Click(object sender, EventArgs e)
        {
            // "挂号" is used when ck_Data is hidden, that is, when the grouping is "no".
            string dataName = "挂号";
            if (ck_Data.Visible)
            {
                dataName = ck_Data.SelectedItem.Text.ToString();
            }
            // The title is HTML-decoded to undo the encoding applied when it was shown. The query
            // string is built from the hidden fields filled by BindGroup.
            Server.Transfer("./chart_getchartImage.aspx?titleName=" + HttpUtility.HtmlDecode(Lb_Title.Text) + "&DataName=" + dataName + "" +
                "&groupName=" + h_groupName.Value.ToString() + "&groupValue=" + h_groupVlaue.Value.ToString() + "" +
                "&itemName=" + h_ItemName.Value.ToString() + "&itemValue=" + h_ItemValue.Value.ToString());
        }

        protected void ck_Data_SelectedIndexChanged(object sender, EventArgs e)
        {
            // This rebinds with the newly selected data type, reusing the criteria kept in the
            // tb_Form_* controls.
            BindData();
        }
    }
}
