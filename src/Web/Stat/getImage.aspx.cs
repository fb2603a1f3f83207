/*
 * Renders a chart from settings entered on the chart_getchartImage page that handed over this
 * request. Page_Load takes that page from Context.Handler on the first request. Drawing then reads
 * its text boxes, chart-type list, item check boxes and hidden row count to set size, type and
 * column width on Chart1. The data table comes from Session["chart_source"], and
 * ChartSetData.CreateColumn builds the series by column or by row depending on drop_Element.
 * getArrayData builds a series collection from Session["dt"] apart from that path.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using dotnetCHARTING;
using BLL.Stat;
using DAL;
using System.Data;

namespace Web.Stat
{
    public class chart_getImage : System.Web.UI.Page
    {
        /// <summary>
        /// Assigned in Page_Load. Drawing reads every input through this page's controls, so it
        /// must be set before Drawing runs.
        /// </summary>
        public chart_getchartImage c;
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected UserControl TitleTool1;
        protected Chart Chart1;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // Context.Handler is the handler that began the request; after Server.Transfer it
                // is still the source page, which is what this cast expects.
                c = (chart_getchartImage)Context.Handler;
                try
                {
                    Drawing();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Width and height go through Convert.ToInt32, so blank or non-numeric entries throw.
        /// </summary>
        private void Drawing()
        {
            //获取参数
            string str_ImageName = ((TextBox)c.FindControl("txt_chartImageName")).Text.ToString().Trim();
            string str_Title = ((TextBox)c.FindControl("txt_chartTitle")).Text.ToString().Trim();
            string str_XTitle = ((TextBox)c.FindControl("txt_xTitle")).Text.ToString().Trim();
            string str_YTitle = ((TextBox)c.FindControl("txt_yTitle")).Text.ToString().Trim();
            string str_Width = ((TextBox)c.FindControl("txt_Width")).Text.ToString().Trim();
            string str_Height = ((TextBox)c.FindControl("txt_Height")).Text.ToString().Trim();
            //创建对象
            ChartSetData cs = new ChartSetData("chartImage", str_Title, str_XTitle, str_YTitle, str_ImageName);
            // The as cast yields null when the session entry is missing or is not a DataTable.
            cs.DataSource = Session["chart_source"] as DataTable;
            cs.PicHight = Convert.ToInt32(str_Height);
            cs.PicWidth = Convert.ToInt32(str_Width);
            //读取页面参数

            #region 获取编辑框内容
            //图表类型
            string str_chartType = ((DropDownList)c.FindControl("drop_Chart")).SelectedValue.ToString().Trim();
            CheckBoxList ck_Items = (CheckBoxList)c.FindControl("ck_Items");
            // Counts the checked entries in ck_Items; this count is used below as the number of
            // series when series come from columns.
            int subCount = 0;
            foreach (ListItem item in ck_Items.Items)
            {
                if (item.Selected) subCount++;
            }
            // Chart types other than these four leave Chart1's type unchanged, and Line changes
            // only the default series type.
            switch (str_chartType)
            {
                case "ComboHorizontal":
                    Chart1.Type = dotnetCHARTING.ChartType.ComboHorizontal;
                    Chart1.ShadingEffectMode = dotnetCHARTING.ShadingEffectMode.Two;
                    if (((DropDownList)c.FindControl("drop_Element")).SelectedValue.ToString() == "columns")
                    {
                        // Three checked items give a width of 25*3+40 = 115 for the horizontal
                        // combo.
                        Chart1.YAxis.StaticColumnWidth = 25 * Convert.ToInt32(subCount) + 40;
                    }
                    else
                    {
                        // In row mode the width uses h_RowSize instead, parsed as Int16.
                        Chart1.YAxis.StaticColumnWidth = 25 * Convert.ToInt16(((HiddenField)c.FindControl("h_RowSize")).Value.ToString().Trim()) + 40;
                    }
                    break;
                case "Combo":
                    Chart1.Type = dotnetCHARTING.ChartType.Combo;
                    Chart1.ShadingEffectMode = dotnetCHARTING.ShadingEffectMode.Two;
                    if (((DropDownList)c.FindControl("drop_Element")).SelectedValue.ToString() == "columns")
                    {
                        // The vertical combo allows 20 per series, so three checked items give
                        // 20*3+40 = 100.
                        Chart1.XAxis.StaticColumnWidth = 20 * Convert.ToInt32(subCount) + 40;
                    }
                    else
                    {
                        Chart1.XAxis.StaticColumnWidth = 20 * Convert.ToInt16(((HiddenField)c.FindControl("h_RowSize")).Value.ToString().Trim()) + 40;
                    }
                    break;
                case "Line":
                    Chart1.DefaultSeries.Type = SeriesType.Line;
                    break;
                case "Pie":
                    Chart1.Type = dotnetCHARTING.ChartType.Pies;
                    break;
            }
            //图例
            if (((DropDownList)c.FindControl("drop_Element")).SelectedValue.ToString() == "columns")
            {
                cs.CreateColumn(Chart1, c.str_ItemName, SeriesBy.Column);
            }
            else
            {
                cs.CreateColumn(Chart1, c.str_ItemName, SeriesBy.Row);
            }
            #endregion
        }

        /// <summary>
        /// Each row up to the loop bound becomes its own series holding one element, named from
        /// column 0, with its Y value parsed from column 1. Session["dt"] must hold a DataTable, or
        /// dt is null.
        /// </summary>
        private SeriesCollection getArrayData()
        {

            SeriesCollection sListData = new SeriesCollection();

            DataTable dt = Session["dt"] as DataTable;
            for (int i = 0; i < dt.Rows.Count - 6; i++)
            {
                //定义series(柱子)
                Series s = new Series();
                s.Name = dt.Rows[i][0].ToString();
                //定义element(节点)
                Element e = new Element();

                e.Name = dt.Rows[i][0].ToString();
                e.YValue = Convert.ToDouble(dt.Rows[i][1].ToString());

                //将element加入series
                s.Elements.Add(e);

                sListData.Add(s);
            }

            return sListData;
        }
    }
}
