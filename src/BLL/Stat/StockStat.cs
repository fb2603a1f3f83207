/*
 * Runs summary queries for the stock and equipment statistics and returns both the table and a SQL
 * text with parameters written in, so it can be run again. SubTotal hands the caller's measures
 * straight to StatSql.SubTotal. Pivot builds the measures itself, one per value of the group
 * column plus a total, and calls StatSql.SubTotal with no group so that the group values become
 * columns.
 */
using System.Collections.Generic;
using System.Data;
using DAL;

namespace BLL.Stat
{
    /// <summary>
    /// 物资、设备统计的公用部分：小计/合计形状，以及分组作列的交叉表。
    /// from 为含 where 的 from 部分，医院以 @HospitalID 给出；页面传来的条件片段接在其后。
    /// </summary>
    internal static class StockStat
    {
        /// <summary>小计/合计形状（StatSql.SubTotal）；sql 为可单独再执行的文本</summary>
        public static DataTable SubTotal(string group, string item, string measures, string from, string h, out string sql)
        {
            string s = StatSql.SubTotal(group, item, measures, from);
            sql = CBase.Inline(s, "@HospitalID", h);
            return CBase.myDataTable(s, "@HospitalID", h);
        }

        /// <summary>
        /// 交叉表：每个统计项目一行，分组的各个取值各成一列 sum(dataField)，末列“合计”，末行为合计行（项目列为空）。
        /// 不分组时只有“合计”列。列名为分组的取值。
        /// </summary>
        public static DataTable Pivot(string group, string item, string dataField, string from, string h, out string sql)
        {
            List<object> parms = new List<object> { "@HospitalID", h };
            List<string> measures = new List<string>();
            List<string[]> g = StatSql.Columns(group);
            if (g.Count > 0)
            {
                // parms is handed to PivotColumns and then used for both Inline and myDataTable,
                // so any parameters it adds reach both. Only the first column of the group's first
                // entry is used.
                measures.AddRange(StatSql.PivotColumns(g[0][0], dataField, from, parms));
            }
            measures.Add("sum(" + dataField + ") |合计|");
            string s = StatSql.SubTotal("", item, string.Join(", ", measures.ToArray()), from);
            sql = CBase.Inline(s, parms.ToArray());
            return CBase.myDataTable(s, parms.ToArray());
        }
    }
}
