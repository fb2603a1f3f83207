using System.Collections.Generic;
using System.Linq;

namespace Web.Tests
{
    /// <summary>Rows for the inpatient reports' tests, and their show pages' grids.</summary>
    public static class Inpatient
    {
        /// <summary>Inserts rows into table: cols is "a,b,c", each row gives the values of those columns.</summary>
        public static void Insert(string table, string cols, params object[][] rows)
        {
            string[] names = cols.Split(',');
            foreach (object[] row in rows)
            {
                var parms = new List<object>();
                for (int i = 0; i < names.Length; i++) { parms.Add("@p" + i); parms.Add(row[i]); }
                TestDb.Exec("insert into " + table + "(" + cols + ") values(" + string.Join(",", names.Select((n, i) => "@p" + i)) + ")", parms.ToArray());
            }
        }

        public static object[] R(params object[] values) { return values; }

        /// <summary>A name-only dictionary row, once.</summary>
        public static void Dict(string table, string col, params string[] values)
        {
            foreach (string v in values)
                TestDb.Exec("insert into " + table + "(" + col + ") select @v where not exists (select 1 from " + table + " where " + col + "=@v)", "@v", v);
        }

        /// <summary>Posts the form a query page's Stat.js posts (prefix tb_Form_ or Txt_Form_) and returns the grid's rows as "a|b|c".</summary>
        public static string[] Show(Site.Browser b, string page, string prefix, string h, string con, string item, string group)
        {
            string text = prefix == "tb_Form_" ? "StrCondition" : "TxtCon";
            var html = b.Post("Stat/" + page, prefix + "Stitle", "", prefix + "HospitalID", h, prefix + "Con", con,
                prefix + "SItem", item, prefix + "Group", group, prefix + text, "开始日期,2024-03-01", "h_itemName", "", "h_groupName", "");
            return Rows(html, "sgv1");
        }

        /// <summary>A BLL result as the grid shows it: the header, then each row's values as "a|b|c".</summary>
        public static string[] Lines(System.Data.DataTable t)
        {
            return new[] { string.Join("|", t.Columns.Cast<System.Data.DataColumn>().Select(c => c.ColumnName)) }
                .Concat(t.Rows.Cast<System.Data.DataRow>().Select(r => string.Join("|", r.ItemArray))).ToArray();
        }

        public static string[] Rows(string html, string id)
        {
            return Site.Grid(html, id).Select(r => string.Join("|", r)).ToArray();
        }
    }
}
