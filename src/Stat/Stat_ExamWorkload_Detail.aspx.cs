/*
 * Shows a detail grid of exam workload for one price class and price code, using filter text and a
 * title passed in the query string. Page_Load reads the session hospital and the query values into
 * public fields, and binds with group "0" on the first request. The query button rebinds with the
 * group held in hid_Group. Each bind first lays out the filter text as label/value cells, then
 * fills sgv1 from the business layer and labels the last grid row as the total.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using BLL.Stat;
using System.Data;
using System.Data.SqlClient;
using YYControls;
using HisControl;

namespace Stat
{
    public class Stat_ExamWorkload_Detail : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected Button btn_Query;
        protected Label Lb_Title;
        protected Table Table_TxtCon;
        protected HiddenField hid_Group;
        protected SmartGridView sgv1;

        public string sWhere = "";
        public string PriceCode = "";
        public string PriceClass = "";
        public string TxtCon = "";
        public string Title = "";
        public string HospitalID = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            //验证是否登录
            HisControl.HisLogin.ChkSession("");
            //清除缓存
            HisControl.HisLogin.SetHeaderNoCache();
            HospitalID = Session["HospitalID"].ToString().Trim();
            // sWhere, TxtCon and Title arrive URL-encoded. All five query keys must be present,
            // since ToString on a missing value throws.
            sWhere = HttpUtility.UrlDecode(Request.QueryString["sWhere"].ToString());
            PriceClass = Request.QueryString["PriceClass"].ToString();
            PriceCode = Request.QueryString["PriceCode"].ToString();
            TxtCon = HttpUtility.UrlDecode(Request.QueryString["TxtCon"].ToString());
            Title = HttpUtility.UrlDecode(Request.QueryString["Title"].ToString());

            // Title comes straight from the query string, so it is HTML-encoded and any markup in
            // it shows as text.
            Lb_Title.Text = HttpUtility.HtmlEncode(Title);
            if (!IsPostBack)
            {
                BindData("0");

            }
        }
        /// <summary>
        /// 绑定数据
        /// </summary>
        /// <param name="sGroup"></param>
        public void BindData(String sGroup)
        {

            ///检索条件2格显示
            InitTxtCon(TxtCon);
            // InitTxtCon runs on every bind, postbacks included, because rows added to a Table in
            // code are not kept in view state. sGroup goes to the business layer unchanged.
            DataTable dt = BLL.Stat.Stat_Exam.Get_ExamWorkerloadDetailInfo(HospitalID, sWhere, PriceClass, PriceCode, sGroup);
            sgv1.DataSource = dt;
            sgv1.DataBind();
            if (sgv1.Rows.Count > 0)
            {
                // The last returned row is treated as the totals row. An empty cell renders as
                // "&nbsp;", so when column 1 is empty the bold 合计 label goes there; otherwise it
                // replaces column 0's text.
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
        /// 检索条件2格显示
        /// </summary>
        /// <param name="txt_Con"></param>
        public void InitTxtCon(string txt_Con)
        {

            TableRow Trow = null;
            TableCell Tcell = null;

            // Text without any comma produces no cells, so a single item is never shown.
            if (txt_Con.Contains(','))
            {
                String[] sHeadArr = txt_Con.Split(',');
                for (int j = 0; j < sHeadArr.Length; j++)
                {

                    // Every sixth item starts a new row, giving three label/value pairs per row.
                    // Even indexes become bold, right-aligned labels 13% wide with a full-width
                    // colon; odd indexes become values 20% wide.
                    if (j % 6 == 0)
                    {
                        Trow = new TableRow();
                    }
                    if (j != sHeadArr.Length - 1)
                    {
                        if (j % 2 == 0)
                        {

                            Tcell = new TableCell();
                            Tcell.Width = Unit.Percentage(13);
                            Tcell.Text = HttpUtility.HtmlEncode(sHeadArr[j]) + "：";
                            Tcell.HorizontalAlign = HorizontalAlign.Right;
                            Tcell.Font.Bold = true;
                            Trow.Cells.Add(Tcell);
                            this.Table_TxtCon.Rows.Add(Trow);
                        }
                        else
                        {
                            Tcell = new TableCell();
                            Tcell.Width = Unit.Percentage(20);
                            Tcell.Text = HttpUtility.HtmlEncode(sHeadArr[j]);
                            Tcell.HorizontalAlign = HorizontalAlign.Left;
                            Trow.Cells.Add(Tcell);

                            this.Table_TxtCon.Rows.Add(Trow);
                        }
                    }
                    else//加入最后一个
                    {
                        // The last item is always drawn as a value cell, even when its index is
                        // even.
                        Tcell = new TableCell();
                        Tcell.Width = Unit.Percentage(20);
                        Tcell.Text = HttpUtility.HtmlEncode(sHeadArr[j]);
                        Tcell.HorizontalAlign = HorizontalAlign.Left;
                        Trow.Cells.Add(Tcell);
                        // Pads the final row out to six columns. For example, 8 items put items 6
                        // and 7 on the second row, plus an empty cell with ColumnSpan 6 - 8 % 6 =
                        // 4. Six or fewer items fit in one row and get no padding.
                        if (sHeadArr.Length % 6 != 0 && sHeadArr.Length > 6)
                        {
                            Tcell = new TableCell();
                            Tcell.ColumnSpan = 6 - (sHeadArr.Length % 6);
                            Trow.Cells.Add(Tcell);
                            this.Table_TxtCon.Rows.Add(Trow);
                        }
                        else
                        {
                            this.Table_TxtCon.Rows.Add(Trow);
                        }
                    }
                }
            }
        }

        
        protected void btn_Query_Click(object sender, EventArgs e)
        {
            BindData(hid_Group.Value);
        }
    }
}
