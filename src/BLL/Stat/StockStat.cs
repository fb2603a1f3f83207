using System.Collections;
using System.Collections.Generic;
using System.Data;
using DAL;

namespace BLL.Stat
{
    /// <summary>
    /// 物资、设备统计的公用部分：统计项目/分组代码所对应的列（“表达式 |标题|”），小计/合计形状，以及分组作列的交叉表。
    /// from 为含 where 的 from 部分，医院以 @HospitalID 给出；页面传来的条件片段接在其后。
    /// </summary>
    internal static class StockStat
    {
        /// <summary>统计项目的列，未知代码取 dflt；分组 no 或未知代码为空</summary>
        public static string Item(Hashtable cols, string code, string dflt)
        {
            return (string)cols[(code ?? "").ToUpper()] ?? (string)cols[dflt];
        }

        public static string Group(Hashtable cols, string code)
        {
            return (string)cols[(code ?? "").ToUpper()] ?? "";
        }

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
                DataTable values = CBase.myDataTable("select distinct " + g[0][0] + " as v " + from + " and " + g[0][0] + " is not null order by v", "@HospitalID", h);
                for (int i = 0; i < values.Rows.Count; i++)
                {
                    parms.Add("@g" + i);
                    parms.Add(values.Rows[i][0].ToString());
                    measures.Add("sum(case when " + g[0][0] + "=@g" + i + " then " + dataField + " else 0 end) |" + values.Rows[i][0] + "|");
                }
            }
            measures.Add("sum(" + dataField + ") |合计|");
            string s = StatSql.SubTotal("", item, string.Join(", ", measures.ToArray()), from);
            sql = CBase.Inline(s, parms.ToArray());
            return CBase.myDataTable(s, parms.ToArray());
        }
    }
}
