using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Text;

namespace DAL
{
    /// <summary>
    /// 数据库访问基础类：连接串 HIS（Web.config），提供程序由其 providerName 经 DbProviderFactories 取得。
    /// 参数以名、值成对给出：myDataTable("... where HospitalID=@HospitalID", "@HospitalID", hospitalID)。
    /// </summary>
    public static class CBase
    {
        private static DbProviderFactory factory;

        private static DbProviderFactory Factory
        {
            get
            {
                if (factory == null)
                {
                    factory = DbProviderFactories.GetFactory(ConfigurationManager.ConnectionStrings["HIS"].ProviderName);
                }
                return factory;
            }
        }

        public static DbConnection Open()
        {
            DbConnection conn = Factory.CreateConnection();
            conn.ConnectionString = ConfigurationManager.ConnectionStrings["HIS"].ConnectionString;
            conn.Open();
            return conn;
        }

        private static DbCommand Command(DbConnection conn, string strSql, object[] parms)
        {
            DbCommand cmd = conn.CreateCommand();
            cmd.CommandText = strSql;
            for (int i = 0; i + 1 < parms.Length; i += 2)
            {
                DbParameter p = cmd.CreateParameter();
                p.ParameterName = (string)parms[i];
                p.Value = parms[i + 1] ?? DBNull.Value;
                cmd.Parameters.Add(p);
            }
            return cmd;
        }

        /// <summary>执行查询，返回结果表</summary>
        public static DataTable myDataTable(string strSql, params object[] parms)
        {
            using (DbConnection conn = Open())
            using (DbCommand cmd = Command(conn, strSql, parms))
            using (DbDataReader reader = cmd.ExecuteReader())
            {
                return ToTable(reader);
            }
        }

        /// <summary>执行增删改，返回影响行数</summary>
        public static int ExecuteSql(string strSql, params object[] parms)
        {
            using (DbConnection conn = Open())
            using (DbCommand cmd = Command(conn, strSql, parms))
            {
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>执行查询，返回第一行第一列</summary>
        public static object GetSingle(string strSql, params object[] parms)
        {
            using (DbConnection conn = Open())
            using (DbCommand cmd = Command(conn, strSql, parms))
            {
                object o = cmd.ExecuteScalar();
                return o == DBNull.Value ? null : o;
            }
        }

        /// <summary>执行查询，返回读取器；关闭读取器即关闭连接</summary>
        public static DbDataReader ExecuteReader(string strSql, params object[] parms)
        {
            DbConnection conn = Open();
            DbCommand cmd = Command(conn, strSql, parms);
            return cmd.ExecuteReader(CommandBehavior.CloseConnection);
        }

        /// <summary>
        /// 把参数值写成带引号的常量，得到可单独再执行的 SQL 文本（页面存入 hid_Sql，导出时重跑）。
        /// </summary>
        public static string Inline(string strSql, params object[] parms)
        {
            for (int i = parms.Length - 2; i >= 0; i -= 2)
            {
                object v = parms[i + 1];
                string text = v == null ? "null" : "'" + Convert.ToString(v).Replace("'", "''") + "'";
                strSql = System.Text.RegularExpressions.Regex.Replace(strSql, System.Text.RegularExpressions.Regex.Escape((string)parms[i]) + @"\b", text.Replace("$", "$$"));
            }
            return strSql;
        }

        // 读入全部行；列的类型取其各行值的共同类型（数值一律为 decimal），以免同列各行类型不一。
        private static DataTable ToTable(DbDataReader reader)
        {
            DataTable dt = new DataTable();
            int n = reader.FieldCount;
            List<object[]> rows = new List<object[]>();
            while (reader.Read())
            {
                object[] values = new object[n];
                reader.GetValues(values);
                rows.Add(values);
            }
            for (int i = 0; i < n; i++)
            {
                Type type = null;
                foreach (object[] r in rows)
                {
                    if (r[i] == null || r[i] == DBNull.Value) continue;
                    Type t = r[i].GetType();
                    if (t == typeof(double) || t == typeof(float) || t == typeof(long) && type == typeof(decimal)) t = typeof(decimal);
                    if (type == null || type == t) type = t;
                    else if (type == typeof(long) && t == typeof(decimal)) type = t;
                    else { type = typeof(string); break; }
                }
                string name = reader.GetName(i);
                if (name == "" || dt.Columns.Contains(name)) name = name + "Column" + (i + 1);
                dt.Columns.Add(name, type ?? (reader.GetFieldType(i) == typeof(object) ? typeof(string) : reader.GetFieldType(i)));
            }
            dt.BeginLoadData();
            foreach (object[] r in rows)
            {
                for (int i = 0; i < n; i++)
                {
                    if (r[i] != null && r[i] != DBNull.Value && r[i].GetType() != dt.Columns[i].DataType)
                    {
                        r[i] = dt.Columns[i].DataType == typeof(string) ? Convert.ToString(r[i]) : Convert.ChangeType(r[i], dt.Columns[i].DataType);
                    }
                }
                dt.Rows.Add(r);
            }
            dt.EndLoadData();
            return dt;
        }
    }
}
