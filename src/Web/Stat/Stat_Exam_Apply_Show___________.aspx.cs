/*
 * Shows the result grid of an exam statistics query built from fields posted by another form.
 * BindData runs only on the first request. It lays the posted condition text out as a label/value
 * table and passes the posted conditions, with the session's hospital ID, to the business layer.
 * It then binds the returned data to sgv1 and merges equal values in the first column with
 * GroupRows. Last, it labels subtotal and grand-total rows by looking for blank second-column
 * cells.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
namespace Web.Stat
{
    public class Stat_Exam_Apply_Show : System.Web.UI.Page
    {
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected HiddenField hid_Sql;
        protected TextBox Txt_Form_HospitalID;
        protected TextBox Txt_Form_Con;
        protected TextBox Txt_Form_TxtCon;
        protected TextBox Txt_Form_SItem;
        protected TextBox Txt_Form_Group;
        protected TextBox Txt_Form_Method;
        protected Web.UserCtrl.TitleTool TitleTool1;
        protected Label Lb_Title;
        protected Table Table_TxtCon;
        protected YYControls.SmartGridView sgv1;

        protected void Page_Load(object sender, EventArgs e)
        {
            HisControl.HisLogin.ChkSession("");
            TitleTool1.Add("检查统计结果", "");
            this.sgv1.Attributes.Add("style", "white-space:wrap;word-break:keep-all;word-wrap:normal");
            // Data is bound only on the initial request, not on postbacks.
            if (!IsPostBack)
            {
                BindData();
            }
        }
        public void BindData()
        {
            // All eight posted fields must be present. If any is missing, the page renders with no
            // grid and no condition table.
            if (Request.Form["Txt_Form_Stitle"] != null && Request.Form["Txt_Form_HospitalID"] != null && Request.Form["Txt_Form_Con"] != null && Request.Form["Txt_Form_ConItem"] != null && Request.Form["Txt_Form_ConApply"] != null && Request.Form["Txt_Form_SItem"] != null && Request.Form["Txt_Form_Group"] != null && Request.Form["Txt_Form_TxtCon"] != null)
            {
                InitTxtCon(Request.Form["Txt_Form_TxtCon"].ToString());
                string strTitle = Request.Form["Txt_Form_Stitle"].ToString().Trim();
                if (strTitle != "")
                {
                    this.Lb_Title.Text = HttpUtility.HtmlEncode(strTitle);
                }
                else
                {
                    this.Lb_Title.Text = "检查统计";
                }

                // The hospital comes from the session, not from the posted Txt_Form_HospitalID
                // field.
                string strHospitalID = HisControl.HisLogin.SessionHospitalID();
                string strCon = Request.Form["Txt_Form_Con"].ToString();
                string strConItem = Request.Form["Txt_Form_ConItem"].ToString();
                string strConApply = Request.Form["Txt_Form_ConApply"].ToString();
                string strSItem = Request.Form["Txt_Form_SItem"].ToString();
                string strTitleDz = Request.Form["Txt_Form_Group"].ToString();

                // Posted values are copied back into this page's own text boxes, so they become
                // part of its form.
                Txt_Form_HospitalID.Text = strHospitalID;
                Txt_Form_Con.Text = strCon;
                Txt_Form_SItem.Text = strSItem;
                Txt_Form_Group.Text = strTitleDz;
                this.Txt_Form_TxtCon.Text = Request.Form["Txt_Form_TxtCon"].ToString();
                string strSql = "";
                // Through strSql, the business layer also returns the query it built, which is
                // kept in hid_Sql.
                this.sgv1.DataSource = BLL.Stat.Stat_Exam.Get_Exam_Apply(strHospitalID, strCon, strConItem, strConApply, strSItem, strTitleDz, ref strSql);
                hid_Sql.Value = strSql;
                this.sgv1.DataBind();
                // GroupRows merges equal adjacent values in column 0. Hidden cells keep their
                // Text, so the comparisons below still see the group value.
                GroupRows(this.sgv1, 0);
                if (this.sgv1.Rows.Count > 0)
                {
                    for (int i = 0; i < this.sgv1.Rows.Count - 1; i++)
                    {
                        // A GridView renders an empty cell as &nbsp;. A blank column 1 on a row
                        // whose column 0 differs from the next row's therefore marks that row as
                        // its group's subtotal.
                        if (this.sgv1.Rows[i].Cells[1].Text.Trim() == "&nbsp;" && this.sgv1.Rows[i].Cells[0].Text != this.sgv1.Rows[i + 1].Cells[0].Text)
                        {

                            this.sgv1.Rows[i].Cells[1].Text = "<font style='font-weight:bold'>小计</font>";
                        }
                    }
                    // The final row is labelled as the grand total: in column 1 if that cell is
                    // blank, otherwise in column 0.
                    if (this.sgv1.Rows[this.sgv1.Rows.Count - 1].Cells[1].Text.Trim() == "&nbsp;")
                    {
                        this.sgv1.Rows[this.sgv1.Rows.Count - 1].Cells[1].Text = "<font style='font-weight:bold'>合计</font>";
                    }
                    else
                    {
                        this.sgv1.Rows[this.sgv1.Rows.Count - 1].Cells[0].Text = "<font style='font-weight:bold'>合计</font>";
                    }
                }


            }
        }
        /// <summary>
        /// Lays out the comma-separated condition text as alternating label and value cells,
        /// starting a new row every six entries, so three pairs per row. Input without a comma adds
        /// nothing.
        /// </summary>
        public void InitTxtCon(string txt_Con)
        {
            TableRow tbrow = null;
            TableCell tbCell = null;
            if (txt_Con.Contains(','))
            {
                string[] txtCon = txt_Con.Split(',');
                for (int i = 0; i < txtCon.Length; i++)
                {
                    if (i % 6 == 0)
                    {
                        tbrow = new TableRow();
                    }
                    // The last entry is always rendered as a value cell, whatever its index.
                    if (i != (txtCon.Length - 1))
                    {
                        if (i % 2 == 0)
                        {
                            tbCell = new TableCell();
                            tbCell.Width = Unit.Percentage(13);
                            tbCell.Text = HttpUtility.HtmlEncode(txtCon[i]) + "：";
                            tbCell.HorizontalAlign = HorizontalAlign.Right;
                            tbCell.Font.Bold = true;
                            tbrow.Cells.Add(tbCell);
                            this.Table_TxtCon.Rows.Add(tbrow);
                        }
                        else
                        {
                            tbCell = new TableCell();
                            tbCell.Width = Unit.Percentage(20);
                            tbCell.Text = HttpUtility.HtmlEncode(txtCon[i]);
                            tbCell.HorizontalAlign = HorizontalAlign.Left;
                            tbrow.Cells.Add(tbCell);
                            this.Table_TxtCon.Rows.Add(tbrow);
                        }
                    }
                    else
                    {
                        tbCell = new TableCell();
                        tbCell.Width = Unit.Percentage(20);
                        tbCell.Text = HttpUtility.HtmlEncode(txtCon[i]);
                        tbCell.HorizontalAlign = HorizontalAlign.Left;
                        tbrow.Cells.Add(tbCell);
                        // Pads the last row with one empty cell spanning the remaining columns.
                        // For example, 8 entries put 2 cells in the second row, so the filler
                        // spans 6 - 8 % 6 = 4. With 6 or fewer entries, no filler is added.
                        if (txtCon.Length % 6 != 0 && txtCon.Length > 6)
                        {
                            tbCell = new TableCell();
                            tbCell.ColumnSpan = 6 - (txtCon.Length % 6);
                            tbrow.Cells.Add(tbCell);
                            this.Table_TxtCon.Rows.Add(tbrow);
                        }
                        else
                        {
                            this.Table_TxtCon.Rows.Add(tbrow);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Merges vertically adjacent cells in column cellNum that have identical text. The first
        /// row of each run gets a RowSpan equal to the run length, and the cells of the other rows
        /// in the run are hidden.
        /// </summary>
        public static void GroupRows(GridView GridView1, int cellNum)
        {
            int i = 0;
            int rowSpanNum = 1;

            while (i < GridView1.Rows.Count - 1)
            {
                GridViewRow gvr = GridView1.Rows[i];
                ++i;
                for (; i < GridView1.Rows.Count; i++)
                {
                    GridViewRow nextGvr = GridView1.Rows[i];

                    if (gvr.Cells[cellNum].Text == nextGvr.Cells[cellNum].Text)
                    {
                        nextGvr.Cells[cellNum].Visible = false;
                        rowSpanNum++;
                    }
                    else
                    {
                        // On the first mismatch, the anchor's span is set and the loop breaks with
                        // i on the mismatching row, which becomes the next anchor. For example,
                        // with texts A, A, B, row 1's cell is hidden and row 2 mismatches, so row
                        // 0 gets RowSpan 2.
                        gvr.Cells[cellNum].RowSpan = rowSpanNum;
                        rowSpanNum = 1;
                        break;
                    }
                    // A run that reaches the last row gets its span here, because no mismatch
                    // follows it. For example, A, A, A gives row 0 RowSpan 3.
                    if (i == GridView1.Rows.Count - 1)
                    {
                        gvr.Cells[cellNum].RowSpan = rowSpanNum;
                    }
                }
            }
        }

    }
}
