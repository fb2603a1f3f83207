/*
 * Fills a dotnetCHARTING chart from a result table. The item column names the points or series,
 * and the other columns hold numbers. The constructor fixes the titles and the image name.
 * DataSource, PicHight and PicWidth must be set before CreateColumn, which copies them onto the
 * chart and adds one SeriesCollection. SeriesBy picks the orientation, and NewElement turns each
 * cell into a point.
 */
using System;
using System.Data;
using dotnetCHARTING;

namespace BLL.Stat
{
    /// <summary>图例的系列取法：每列一个系列，或每行一个系列</summary>
    public enum SeriesBy
    {
        Column,
        Row
    }

    /// <summary>
    /// 统计图：由结果表（首列为项目，其后为所选数值列）生成图表的系列。
    /// </summary>
    public class ChartSetData
    {
        private readonly string strID;
        private readonly string str_Title;
        private readonly string str_XTitle;
        private readonly string str_YTitle;
        private readonly string str_ImageName;

        public ChartSetData(string strID, string str_Title, string str_XTitle, string str_YTitle, string str_ImageName)
        {
            this.strID = strID;
            this.str_Title = str_Title;
            this.str_XTitle = str_XTitle;
            this.str_YTitle = str_YTitle;
            this.str_ImageName = str_ImageName;
        }

        public DataTable DataSource { get; set; }
        public int PicHight { get; set; }
        public int PicWidth { get; set; }

        /// <summary>把数据源按列（每个数值列一个系列，各行为节点）或按行（每行一个系列，各数值列为节点）加入图表</summary>
        public void CreateColumn(Chart Chart1, string strItemName, SeriesBy seriesBy)
        {
            Chart1.Title = str_Title;
            // An empty image name falls back to the ID, so the chart file still gets a name.
            Chart1.FileName = str_ImageName == "" ? strID : str_ImageName;
            Chart1.XAxis.Label = str_XTitle;
            Chart1.YAxis.Label = str_YTitle;
            Chart1.Width = PicWidth;
            Chart1.Height = PicHight;
            SeriesCollection sc = new SeriesCollection();
            // DataSource must be set before this call, because its columns and rows are read
            // directly.
            DataTable dt = DataSource;
            if (seriesBy == SeriesBy.Column)
            {
                foreach (DataColumn col in dt.Columns)
                {
                    // The item column supplies point names, so it is not a series. For example,
                    // columns 科室, 数量 and 金额 give series 数量 and 金额, each with one point per row
                    // named by its 科室 cell.
                    if (col.ColumnName == strItemName) continue;
                    Series s = new Series();
                    s.Name = col.ColumnName;
                    foreach (DataRow dr in dt.Rows)
                    {
                        s.Elements.Add(NewElement(dr[strItemName].ToString(), dr[col]));
                    }
                    sc.Add(s);
                }
            }
            else
            {
                // Row mode transposes the table: each row becomes a series named by its item cell,
                // with one point per numeric column named by the column title.
                foreach (DataRow dr in dt.Rows)
                {
                    Series s = new Series();
                    s.Name = dr[strItemName].ToString();
                    foreach (DataColumn col in dt.Columns)
                    {
                        if (col.ColumnName == strItemName) continue;
                        s.Elements.Add(NewElement(col.ColumnName, dr[col]));
                    }
                    sc.Add(s);
                }
            }
            Chart1.SeriesCollection.Add(sc);
        }

        private static Element NewElement(string name, object value)
        {
            Element e = new Element();
            e.Name = name;
            double y;
            // DBNull and text that does not parse as a double both plot as 0. For example, "12.5"
            // gives 12.5 and "n/a" gives 0.
            e.YValue = value != DBNull.Value && double.TryParse(value.ToString(), out y) ? y : 0;
            return e;
        }
    }
}
