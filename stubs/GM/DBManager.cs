// Stand-in for the audience application's data access (GM.Orm.Db), which reads its Oracle database: DBManager
// runs the Oracle SQL the pages send on a SQLite file, the connection string AudienceDB in Web.config
// ("Data Source=<file>;Schema=<create-table script>", opened through stubs/SqlServerStandIn, which expands
// %VAR% and |DataDirectory| and creates a new file from the script), after rewriting the Oracle forms they use:
// to_date('text','format'), rownum < N, the database function GetIPAddress(ip) (which looks the address up in
// the table ip_address) and the ideographic space, which Oracle reads as white space. || is SQLite's too.
using System;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.UI;
using Mono.Data.Sqlite;
using SqlServerStandIn;

namespace GM.Orm.Db
{
    public class DataBaseBindParam
    {
        public string CommandText { get; set; }
    }
}

namespace GM.Orm.Db.DB
{
    public static class DBManager
    {
        static DBManager()
        {
            SqliteFunction.RegisterFunction(typeof(IpNumber));
        }

        /// <summary>Runs the SQL; the first argument (the calling page or user control, or null) is not used.</summary>
        public static DataSet GetDs(Control owner, string sql)
        {
            DataSet ds = new DataSet();
            ds.Tables.Add(Query("AudienceDB", ToSqlite(sql)));
            return ds;
        }

        public static DataSet GetDs(GM.Orm.Db.DataBaseBindParam dataBaseBindParam)
        {
            return GetDs(null, dataBaseBindParam.CommandText);
        }

        internal static DataTable Query(string connectionName, string sql)
        {
            using (DbConnection conn = new StandInConnection { ConnectionString = ConfigurationManager.ConnectionStrings[connectionName].ConnectionString })
            {
                conn.Open();
                using (DbCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = sql;
                    DataTable table = new DataTable();
                    using (DbDataReader reader = cmd.ExecuteReader())
                    {
                        for (int i = 0; i < reader.FieldCount; i++) table.Columns.Add(reader.GetName(i), reader.GetFieldType(i));
                        object[] values = new object[reader.FieldCount];
                        while (reader.Read())
                        {
                            reader.GetValues(values);
                            table.Rows.Add(values);
                        }
                    }
                    return table;
                }
            }
        }

        public static string ToSqlite(string sql)
        {
            const RegexOptions I = RegexOptions.IgnoreCase;
            StringBuilder sb = new StringBuilder(sql);
            bool quoted = false;
            for (int i = 0; i < sb.Length; i++)
            {
                if (sb[i] == '\'') quoted = !quoted;
                else if (sb[i] == '\u3000' && !quoted) sb[i] = ' ';
            }
            sql = sb.ToString();
            // The pages write the date as the culture writes it; the database keeps 'yyyy-MM-dd HH:mm:ss'.
            sql = Regex.Replace(sql, @"\bto_date\s*\(\s*'([^']*)'\s*,\s*'[^']*'\s*\)",
                m => "'" + DateTime.Parse(m.Groups[1].Value, CultureInfo.CurrentCulture).ToString("yyyy-MM-dd HH:mm:ss") + "'", I);
            sql = Regex.Replace(sql, @"\bGetIPAddress\s*\(([^()]*)\)",
                "(select address from ip_address where ipnum($1) between ipnum(start_ip) and ipnum(end_ip))", I);
            // Oracle numbers the rows before it sorts them; the limit here is taken after the sort.
            Match rownum = Regex.Match(sql, @"\brownum\s*(<=?)\s*(\d+)", I);
            if (rownum.Success)
            {
                int n = int.Parse(rownum.Groups[2].Value) - (rownum.Groups[1].Value == "<" ? 1 : 0);
                sql = (sql.Substring(0, rownum.Index) + "1=1" + sql.Substring(rownum.Index + rownum.Length)).TrimEnd().TrimEnd(';') + " limit " + n;
            }
            return sql;
        }
    }

    /// <summary>ipnum('a.b.c.d'): the address as a number, for comparing addresses with the ranges of ip_address.</summary>
    [SqliteFunction(Name = "ipnum", Arguments = 1, FuncType = FunctionType.Scalar)]
    public class IpNumber : SqliteFunction
    {
        public override object Invoke(object[] args)
        {
            long n = 0;
            string[] parts = Convert.ToString(args[0]).Split('.');
            if (parts.Length != 4) return null;
            foreach (string p in parts)
            {
                int b;
                if (!int.TryParse(p, out b)) return null;
                n = n * 256 + b;
            }
            return n;
        }
    }
}
