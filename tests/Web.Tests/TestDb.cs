using System;
using System.IO;
using System.Linq;

namespace Web.Tests
{
    /// <summary>The tests' own database file, shared by the site they start and by the BLL called in-process.</summary>
    public static class TestDb
    {
        public static readonly string File;

        static TestDb()
        {
            var dir = Path.Combine(Path.GetTempPath(), "webtests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File = Path.Combine(dir, "his.db");
            Environment.SetEnvironmentVariable("HIS_DB", File);
            AppDomain.CurrentDomain.SetData("DataDirectory", Path.Combine(Site.Root, "src", "Web", "App_Data"));
            AppDomain.CurrentDomain.DomainUnload += (s, e) => { try { Directory.Delete(dir, true); } catch (IOException) { } };
        }

        /// <summary>A BLL result as the grid shows it: the header, then each row's values as "a|b|c".</summary>
        public static string[] Lines(System.Data.DataTable t)
        {
            return new[] { string.Join("|", t.Columns.Cast<System.Data.DataColumn>().Select(c => c.ColumnName)) }
                .Concat(t.Rows.Cast<System.Data.DataRow>().Select(r => string.Join("|", r.ItemArray))).ToArray();
        }

        /// <summary>Runs SQL with name/value parameter pairs.</summary>
        public static int Exec(string sql, params object[] parms)
        {
            return DAL.CBase.ExecuteSql(sql, parms);
        }
    }
}
