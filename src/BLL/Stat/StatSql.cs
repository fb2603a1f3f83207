/*
 * Builds statistics SQL from column lists written as "expression |title|". Columns splits such a
 * list. SubTotal turns group, item and measure lists into a union of detail, subtotal and total
 * queries inside an ordered outer select. Pick and PivotColumns choose or generate column lists.
 * Inner columns are renamed g0, i0, m0, and the sort keys are st0 and st1, so the outer select can
 * give them quoted titles and order the rows without showing the keys.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using DAL;

namespace BLL.Stat
{
    /// <summary>
    /// 统计 SQL 的公用构造。选择列表沿用本程序的写法：“表达式 |标题|, ...”，标题成为结果列名。
    /// </summary>
    public static class StatSql
    {
        /// <summary>
        /// 小计/合计形状：每组的明细行（按分组、项目排序），其后一行该组小计（项目列为 NULL），最后一行合计（分组、项目列均为 NULL）。
        /// group 为空时不分组，只有明细行与合计行。from 为 from/join/where 部分。
        /// 以 union all 与 order by 写成，SQL Server 与 SQLite 都可执行。
        /// </summary>
        public static string SubTotal(string group, string item, string measures, string from)
        {
            List<string[]> g = Columns(group), it = Columns(item), m = Columns(measures);
            // Detail rows carry st0=0 and st1=0. Subtotals set st1=1, and the total sets st0=1, so
            // sorting on them puts each subtotal after its group's details and the total last.
            List<string> outer = new List<string>(), order = new List<string> { "st0" };
            // For example, group "d.DeptName |科室|" and item "e.DrugName |药品名称|" give the order
            // st0, g0, st1, i0. A department's rows sort together, its subtotal follows them, and
            // the total comes last.
            for (int i = 0; i < g.Count; i++) { outer.Add("g" + i + " as " + Quote(g[i][1])); order.Add("g" + i); }
            order.Add("st1");
            for (int i = 0; i < it.Count; i++) { outer.Add("i" + i + " as " + Quote(it[i][1])); order.Add("i" + i); }
            for (int i = 0; i < m.Count; i++) outer.Add("m" + i + " as " + Quote(m[i][1]));

            StringBuilder sql = new StringBuilder();
            // The outer select lists only the g, i and m columns, so st0 and st1 order the rows
            // but do not appear in the result.
            sql.Append("select ").Append(string.Join(", ", outer.ToArray())).Append(" from (");
            // Detail part: grouped by group and item, with both sort keys 0.
            sql.Append(Part(g, it, m, from, true, true, "0", "0"));
            // Subtotal rows exist only when there is a group. This part is grouped by group alone,
            // with item columns NULL and st1 set to 1.
            if (g.Count > 0) sql.Append(" union all ").Append(Part(g, it, m, from, true, false, "0", "1"));
            // Grand total part: no group by, with group and item columns NULL and both keys 1. As
            // an aggregate without group by, it yields one row even when from matches nothing.
            sql.Append(" union all ").Append(Part(g, it, m, from, false, false, "1", "1"));
            sql.Append(") t order by ").Append(string.Join(", ", order.ToArray()));
            return sql.ToString();
        }

        private static string Part(List<string[]> g, List<string[]> it, List<string[]> m, string from, bool byGroup, bool byItem, string st0, string st1)
        {
            List<string> cols = new List<string>(), groupBy = new List<string>();
            for (int i = 0; i < g.Count; i++)
            {
                // Columns not grouped in a part are selected as null under the same alias, so all
                // union branches line up column for column.
                cols.Add((byGroup ? g[i][0] : "null") + " as g" + i);
                if (byGroup) groupBy.Add(g[i][0]);
            }
            for (int i = 0; i < it.Count; i++)
            {
                cols.Add((byItem ? it[i][0] : "null") + " as i" + i);
                if (byItem) groupBy.Add(it[i][0]);
            }
            for (int i = 0; i < m.Count; i++) cols.Add(m[i][0] + " as m" + i);
            cols.Add(st0 + " as st0");
            cols.Add(st1 + " as st1");
            // from is inserted as given, so it must begin with from and may hold joins and a where
            // clause. The group by follows it.
            return "select " + string.Join(", ", cols.ToArray()) + " " + from
                + (groupBy.Count > 0 ? " group by " + string.Join(", ", groupBy.ToArray()) : "");
        }

        /// <summary>“表达式 |标题|”列表拆成 {表达式, 标题}；无标题时以表达式为标题</summary>
        public static List<string[]> Columns(string list)
        {
            List<string[]> cols = new List<string[]>();
            // Null, empty or blank lists give no columns.
            if (string.IsNullOrEmpty(list) || list.Trim() == "") return cols;
            int depth = 0, from = 0;
            bool quoted = false;
            // The loop runs one step past the end, so the last part is emitted at i == list.Length
            // even without a trailing comma.
            for (int i = 0; i <= list.Length; i++)
            {
                if (i < list.Length)
                {
                    char c = list[i];
                    // Text inside single quotes is skipped and parentheses are counted. Commas in
                    // string literals or calls such as "isnull(a, b) |x|" therefore do not split
                    // the list.
                    if (c == '\'') quoted = !quoted;
                    if (quoted) continue;
                    if (c == '(') depth++;
                    else if (c == ')') depth--;
                    if (c != ',' || depth != 0) continue;
                }
                string part = list.Substring(from, i - from).Trim();
                from = i + 1;
                if (part == "") continue;
                // For example, "sum(b.EndMoney) |期末金额|" gives {"sum(b.EndMoney)", "期末金额"}, while
                // "a.Sex" has no bars and gives {"a.Sex", "a.Sex"}.
                Match label = Regex.Match(part, @"^(.*?)\s*\|([^|]*)\|$", RegexOptions.Singleline);
                cols.Add(label.Success ? new[] { label.Groups[1].Value, label.Groups[2].Value } : new[] { part, part });
            }
            return cols;
        }

        /// <summary>统计项目（或分组）代码对应的列；未知代码（如 no）取 dflt 的列，dflt 为 null 时为空</summary>
        public static string Pick(Hashtable items, string code, string dflt)
        {
            // The code is upper-cased for the lookup, but dflt is used as given, so it must
            // already be an upper-case key.
            string s = (string)items[(code ?? "").ToUpper()];
            return s ?? (dflt == null ? "" : (string)items[dflt]);
        }

        /// <summary>
        /// 交叉表（分组成列）的列：分组表达式 group 在 from（含 where）中的各个非空取值，按值排序，每个取值一列
        /// “sum(case when group=取值 then value else 0 end) |取值|”；取值作为参数加入 parms（查取值时也用 parms）。
        /// </summary>
        public static List<string> PivotColumns(string group, string value, string from, List<object> parms)
        {
            List<string> cols = new List<string>();
            // parms must already hold every parameter that from uses. from must end in a where
            // clause, because the not-null test is appended with and.
            DataTable values = CBase.myDataTable("select distinct " + group + " as v " + from + " and " + group + " is not null order by v", parms.ToArray());
            foreach (DataRow r in values.Rows)
            {
                // Names follow the column count: values 西药 and 草药 become @pv0 and @pv1, added to
                // parms as name/value pairs. The value itself becomes the column title.
                string name = "@pv" + cols.Count;
                parms.Add(name);
                parms.Add(r[0].ToString());
                cols.Add("sum(case when " + group + "=" + name + " then " + value + " else 0 end) |" + r[0] + "|");
            }
            return cols;
        }

        public static string Quote(string label)
        {
            // Wraps a title in double quotes and doubles any inner double quote, so a"b becomes
            // "a""b". This lets titles with spaces or symbols serve as column aliases.
            return "\"" + label.Replace("\"", "\"\"") + "\"";
        }
    }
}
