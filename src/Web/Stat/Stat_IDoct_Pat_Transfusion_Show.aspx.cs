/*
 * Shows the inpatient transfusion statistics result page. On the first request BindData reads the
 * posted criteria, fetches the rows into the grid sgv1 and lays out the posted condition text
 * through InitTxtCon. It then merges repeated first-column values through GroupRows and labels the
 * subtotal and grand-total rows.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Web.Stat
{
    public partial class Stat_IDoct_Pat_Transfusion_Show : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The session check runs first on every request, postbacks included.
            HisControl.HisLogin.ChkSession("");
            sgv1.Attributes.Add("style", "white-space:wrap;word-break:keep-all;word-wrap:normal");
            // The title and binding run only on the first request, not on postbacks.
            if (!IsPostBack)
            {
                this.TitleTool1.Add("住院病人输血统计结果", "");
                BindData();

            }
        }
        private void BindData()
        {
            // All six fields must be posted or nothing is shown. The hospital field is only
            // checked for presence, because the ID used below comes from the session.
            if (Request.Form["tb_Form_Stitle"] != null && Request.Form["tb_Form_HospitalID"] != null &&
                Request.Form["tb_Form_Con"] != null && Request.Form["tb_Form_SItem"] != null && Request.Form["tb_Form_Group"] != null && Request.Form["tb_Form_StrCondition"] != null
                )
            {
                if (Request.Form["tb_Form_Stitle"].ToString() == "")
                {
                    Lb_Title.Text = "住院病人输血统计";
                }
                else
                {
                    Lb_Title.Text = HttpUtility.HtmlEncode(Request.Form["tb_Form_Stitle"].ToString());

                }
                string HospitalID = HisControl.HisLogin.SessionHospitalID();
                string str_StatType = Request.Form["tb_Form_Con"].ToString();
                string Str_Item = Request.Form["tb_Form_SItem"].ToString();
                string Str_Group = Request.Form["tb_Form_Group"].ToString();
                string StrCondition = Request.Form["tb_Form_StrCondition"].ToString();
                this.InitTxtCon(StrCondition);
                string strSQL = "";
                // Returns the grid's data and fills strSQL by reference with the query text, which
                // is kept in hid_Sql.
                sgv1.DataSource = BLL.Stat.Stat_IDoct.Get_IDoct_Transfusion_Master(HospitalID, str_StatType, Str_Item, Str_Group, ref strSQL);
                this.hid_Sql.Value = strSQL;
                sgv1.DataBind();
                // Merging must follow DataBind because it works on rendered rows. Hidden cells
                // keep their Text, so the comparisons below still see each row's value.
                GroupRows(this.sgv1, 0);
                if (sgv1.Rows.Count > 0)
                {
                    // The loop stops before the last row so that Rows[i + 1] stays in range. A row
                    // whose second cell is empty (rendered as &nbsp;) and whose first cell differs
                    // from the next row's is labelled 小计 (subtotal). For rows A|x, A|&nbsp;, B|y,
                    // row 1 gets the label.
                    for (int i = 0; i < sgv1.Rows.Count - 1; i++)
                    {
                        if (sgv1.Rows[i].Cells[1].Text.Trim() == "&nbsp;" && sgv1.Rows[i].Cells[0].Text != sgv1.Rows[i + 1].Cells[0].Text)
                        {
                            sgv1.Rows[i].Cells[1].Text = "<font style='font-weight:bold'>小计</font>";
                        }
                    }

                    // The 合计 (total) label goes in column 1 when that cell is empty, otherwise
                    // over column 0.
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
        /// Lays out a comma-separated label,value,… list as rows of six cells. Even positions
        /// become bold, right-aligned labels at 13% with a full-width colon, and odd positions
        /// become values at 20%. Text without a comma adds nothing.
        /// </summary>
        public void InitTxtCon(string txt_Con)
        {
            TableRow Tr = null;
            TableCell Tc = null;
            if (txt_Con.Contains(','))
            {

                string[] Strary = txt_Con.Split(',');
                for (int i = 0; i < Strary.Length; i++)
                {
                    if (i % 6 == 0)
                    {
                        Tr = new TableRow();
                    }
                    // The last item always becomes a value cell, whatever its position.
                    if (i != (Strary.Length - 1))
                    {
                        if (i % 2 == 0)
                        {
                            Tc = new TableCell();
                            Tc.Width = Unit.Percentage(13);
                            Tc.Text = HttpUtility.HtmlEncode(Strary[i]) + "：";
                            Tc.HorizontalAlign = HorizontalAlign.Right;
                            Tc.Font.Bold = true;
                            Tr.Cells.Add(Tc);
                            this.Table_TxtCon.Rows.Add(Tr);
                        }
                        else
                        {
                            Tc = new TableCell();
                            Tc.Width = Unit.Percentage(20);
                            Tc.Text = HttpUtility.HtmlEncode(Strary[i]);
                            Tc.HorizontalAlign = HorizontalAlign.Left;
                            Tr.Cells.Add(Tc);
                            this.Table_TxtCon.Rows.Add(Tr);
                        }
                    }
                    else
                    {
                        Tc = new TableCell();
                        Tc.Width = Unit.Percentage(20);
                        Tc.Text = HttpUtility.HtmlEncode(Strary[i]);
                        Tc.HorizontalAlign = HorizontalAlign.Left;
                        Tr.Cells.Add(Tc);

                        // A short final row gets one filler cell. For 8 items the second row has 2
                        // cells plus a filler spanning 6 - 8 % 6 = 4 columns.
                        if (Strary.Length % 6 != 0)
                        {
                            Tc = new TableCell();
                            Tc.ColumnSpan = 6 - (Strary.Length) % 6;
                            Tr.Cells.Add(Tc);
                            this.Table_TxtCon.Rows.Add(Tr);
                        }
                        else
                        {
                            this.Table_TxtCon.Rows.Add(Tr);
                        }
                    }
                }
            }

        }

        //对Gridview进行分组合并显示，可根据具体情况调用此方法
        public static void GroupRows(GridView GridView1, int cellNum)
        {
            // Merges runs of equal adjacent Text in column cellNum: the first cell gets RowSpan
            // equal to the run length and the rest are hidden. For A, A, B, row 0 spans 2 and row
            // 1's cell is hidden. Fewer than two rows change nothing.
            int i = 0, rowSpanNum = 1;
            while (i < GridView1.Rows.Count - 1)
            {
                GridViewRow gvr = GridView1.Rows[i++];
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
                        gvr.Cells[cellNum].RowSpan = rowSpanNum;
                        rowSpanNum = 1;
                        break;
                    }

                    // A run reaching the last row has no differing row to close it, so its span is
                    // set here.
                    if (i == GridView1.Rows.Count - 1)
                    {
                        gvr.Cells[cellNum].RowSpan = rowSpanNum;
                    }
                }
            }

        }
    }
}
