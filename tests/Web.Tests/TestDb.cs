using System;
using System.IO;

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

        /// <summary>Runs SQL with name/value parameter pairs.</summary>
        public static int Exec(string sql, params object[] parms)
        {
            return DAL.CBase.ExecuteSql(sql, parms);
        }
    }
}
