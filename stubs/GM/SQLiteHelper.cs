// Stand-in for the audience application's access to its online-statistics SQLite database (GM.Services.SQLiteHelper):
// runs the SQL on the SQLite file of the connection string of that name in Web.config (OnlinestatisticDB).
using System;
using System.Data;
using GM.Orm.Db.DB;

namespace GM.Services
{
    public class SQLiteHelper : IDisposable
    {
        private readonly string connectionName;

        public SQLiteHelper(string connectionName)
        {
            this.connectionName = connectionName;
        }

        /// <summary>Runs finalSql, which the caller wrote for the range start..end; the other arguments are not used here.</summary>
        public DataTable GetFinalTotalDataTable(DateTime start, DateTime end, string finalSql, bool flag, string text)
        {
            return DBManager.Query(connectionName, finalSql);
        }

        public void Dispose()
        {
        }
    }
}
