/*
 * Builds the equipment outbound statistics result page from search settings posted in hidden form
 * fields, but only on first load. BindData draws the condition text as a label/value table through
 * InitTxtCon and binds the business layer's rows to the grid. GroupRows then merges repeated
 * first-column values, and BindData finishes by writing subtotal and total labels into the merged
 * grid. Those labels are found by comparing cell text, which GroupRows does not change.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using HisControl;

namespace Web.Stat
{
    public partial class Stat_Instrm_Export_Show : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Checked on every request before anything else runs.
            HisLogin.ChkSession("");
            //在gridview中添加换行属性
            sgv1.Attributes.Add("style", "white-space:wrap;word-break:keep-all;word-wrap:normal");  
            // Postbacks skip the query; only the first load binds data.
            if (!IsPostBack)
            {
                TitleTool1.Add("设备出库统计结果", "");
                BindData();
            }
        }

        /// <summary>
        /// 数据绑定
        /// </summary>
        private void BindData()
        {
            //通过隐藏域传过来的条件进行简单查询
            if (Request.Form["tb_Form_Stitle"] != null && Request.Form["tb_Form_HospitalID"] != null
                     && Request.Form["tb_Form_Con"] != null && Request.Form["tb_Form_SItem"] != null &&
                     Request.Form["tb_Form_Group"] != null && Request.Form["tb_Form_StrCondition"] != null)
            {
                //用于表明地Lable 赋值
                if (Request.Form["tb_Form_Stitle"].ToString() == "")
                {
                    Lb_Title.Text = "设备出库统计";
                }
                else
                {
                    Lb_Title.Text = HttpUtility.HtmlEncode(Request.Form["tb_Form_Stitle"].ToString());
                } 
                // The hospital comes from the session, not from the posted tb_Form_HospitalID,
                // which only has to be present.
                string hospitalID = HisControl.HisLogin.SessionHospitalID();
                string p_Select = Request.Form["tb_Form_Con"].ToString();
                string p_SItem = Request.Form["tb_Form_SItem"].ToString();
                string p_group = Request.Form["tb_Form_Group"].ToString();
                string p_StrCondition = Request.Form["tb_Form_StrCondition"].ToString();
                //查询条件的处理函数
                InitTxtCon(p_StrCondition);
                string sql = "";
                sgv1.DataSource = BLL.Stat.Stat_Instrm.Get_Drug_Export_Master(hospitalID, p_Select,
                            p_SItem, p_group, out sql);
                // The SQL text returned by the query call is stored in the hidden field so it goes
                // out with the page.
                this.hid_Sql.Value = sql;
                sgv1.DataBind();
                // Merging needs the grid rows that DataBind creates, so it must come after
                // binding. Column 0 is merged.
                GroupRows(this.sgv1, 0);
                if (this.sgv1.Rows.Count > 0)
                {
                    // Example: column 0 values P,Q,Q,R with column 1 empty in rows 0 and 2. Row 0
                    // differs from row 1 and gets 小计. Row 2 differs from row 3 and also gets 小计.
                    // Row 3 is last and is labelled in the step below.
                    for (int i = 0; i < this.sgv1.Rows.Count - 1;i++ )
                    {
                        //不是分组头的小计
                        if (this.sgv1.Rows[i].Cells[1].Text.Trim() == "&nbsp;"
                            && this.sgv1.Rows[i].Cells[0].Text != this.sgv1.Rows[i + 1].Cells[0].Text)
                        {
                            this.sgv1.Rows[i].Cells[1].Text = "<font style='font-weight:bold'>小计</font>";
                        }
                    }
                    // An empty column 1 takes the grand-total label; otherwise column 0's text is
                    // replaced.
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
        /// 查询条件的处理函数
        /// </summary>
        /// <param name="txt_Con">传递过来的查询条件字符串</param>
        public void InitTxtCon(string txt_Con)
        {
            //定义TabRow和TabCell对象
            TableRow tr = null; 
            TableCell tc = null;
            //判断是否是以逗号隔开的
            if (txt_Con.Contains(','))
            {
                // Example: "X,1,Y,2,Z" has five entries. Indexes 0 to 3 form two pairs, and Z
                // becomes a value cell followed by a blank cell spanning 6 - 5 % 6 = 1 column.
                string[] strCon = txt_Con.Split(',');
                //循环划分部分
                for (int i = 0; i < strCon.Length; i++)
                {
                    //判断是否真的是三个了，如果是就创建新的tablerow
                    if (i % 6 == 0)
                    { tr = new TableRow(); }
                    //判断是否到最后一个，因为要拼接 ，所以要到最后一个的时候做个判断
                    if (i != strCon.Length - 1)
                    {
                        //如果是偶数就是属性，如果是奇数就是具体的值
                        if (i % 2 == 0)
                        {
                            //创建新的tablecell
                            tc = new TableCell();
                            // A 13% label plus a 20% value, three times per row, fills 99% of the
                            // width.
                            tc.Width = Unit.Percentage(13);
                            tc.Text = HttpUtility.HtmlEncode(strCon[i]) + "：";
                            tc.HorizontalAlign = HorizontalAlign.Right;
                            tc.Font.Bold = true;
                            tr.Cells.Add(tc);
                            Table_TxtCon.Rows.Add(tr);
                        }
                        else
                        {
                            tc = new TableCell();
                            tc.Width = Unit.Percentage(20);
                            tc.Text = HttpUtility.HtmlEncode(strCon[i]);
                            tc.HorizontalAlign = HorizontalAlign.Left;
                            tr.Cells.Add(tc);
                            Table_TxtCon.Rows.Add(tr);
                        }
                    }
                    //最后表示结尾
                    else
                    {
                        // Whatever its index, the final entry is drawn as a left-aligned value.
                        tc = new TableCell();
                        tc.Width = Unit.Percentage(20);
                        tc.Text = HttpUtility.HtmlEncode(strCon[i]);
                        tc.HorizontalAlign = HorizontalAlign.Left;
                        tr.Cells.Add(tc);
                        //除去一行显示3对，除不尽说明不是每行都是3对，在后面加一个空开打tablecell
                        //除去一行显示3对，除尽了说明都是3对了
                        if (strCon.Length % 6 != 0)
                        {
                            tc = new TableCell();
                            // Pads the last row so its cells cover six columns; a count divisible
                            // by six needs no padding.
                            tc.ColumnSpan = 6 - (strCon.Length % 6);
                            tr.Cells.Add(tc);
                        }
                        Table_TxtCon.Rows.Add(tr);
                    }
                }
            }
        }
        /// <summary>
        /// 合并单元格函数
        /// </summary>
        /// <param name="GridView1">要合并的GridView控件</param>
        /// <param name="cellNum">要合并的列数</param>
        public static void GroupRows(GridView GridView1, int cellNum)
        {
            // Merges runs of equal text in column cellNum. The first row of a run gets RowSpan
            // equal to the run length, and the matching cells below it are hidden.
            int j = 0, colRow = 1;
            while (j < GridView1.Rows.Count - 1)
            {
                GridViewRow gvr = GridView1.Rows[j];
                j++;
                for (; j < GridView1.Rows.Count; j++)
                {
                    GridViewRow gvrNext = GridView1.Rows[j];
                    if (gvr.Cells[cellNum].Text == gvrNext.Cells[cellNum].Text)
                    {
                        gvrNext.Cells[cellNum].Visible = false;
                        colRow++;
                    }
                    else
                    {
                        gvr.Cells[cellNum].RowSpan = colRow;
                        colRow = 1;
                        break;
                    }
                    // A run that reaches the last row never hits the else branch, so its span is
                    // set here; for example, A,A,A gives row 0 RowSpan 3.
                    if (j == GridView1.Rows.Count - 1)
                    {
                        gvr.Cells[cellNum].RowSpan = colRow;
                    }
                }
            }
        }
    }
}
