// Stand-in for the hospital database server (SQL Server), which these machines don't have: an ADO.NET
// provider that runs the program's SQL on a SQLite file through Mono.Data.Sqlite, after rewriting the
// few T-SQL forms the program sends (TSql.cs). Registered in Web.config under system.data/DbProviderFactories.
// Connection string: "Data Source=<file>;Schema=<create-table script>"; %VAR% and |DataDirectory| are
// expanded, and a new file is created from the schema script.
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    public sealed class StandInFactory : DbProviderFactory
    {
        public static readonly StandInFactory Instance = new StandInFactory();

        public override DbConnection CreateConnection() { return new StandInConnection(); }
        public override DbCommand CreateCommand() { return new StandInCommand(); }
        public override DbParameter CreateParameter() { return new SqliteParameter(); }
    }

    public sealed class StandInConnection : DbConnection
    {
        internal readonly SqliteConnection Inner = new SqliteConnection();
        private string connectionString = "";
        private static readonly object createLock = new object();

        public override string ConnectionString
        {
            get { return connectionString; }
            set { connectionString = value ?? ""; }
        }
        public override string Database { get { return Inner.Database; } }
        public override string DataSource { get { return Inner.DataSource; } }
        public override string ServerVersion { get { return Inner.ServerVersion; } }
        public override ConnectionState State { get { return Inner.State; } }
        public override void ChangeDatabase(string databaseName) { Inner.ChangeDatabase(databaseName); }
        public override void Close() { Inner.Close(); }

        public override void Open()
        {
            var b = new DbConnectionStringBuilder { ConnectionString = connectionString };
            // Data Source names a SQLite file here, not a server as for SqlConnection, and a
            // missing file is created rather than refused.
            string file = Expand((string)b["Data Source"]);
            string schema = b.ContainsKey("Schema") ? Expand((string)b["Schema"]) : null;
            lock (createLock)
            {
                if (!File.Exists(file)) Create(file, schema);
            }
            Inner.ConnectionString = "Data Source=" + file + ";Version=3;Default Timeout=30;";
            Inner.Open();
        }

        private static string Expand(string path)
        {
            string dataDir = AppDomain.CurrentDomain.GetData("DataDirectory") as string ?? "";
            return Environment.ExpandEnvironmentVariables(path.Replace("|DataDirectory|", dataDir.TrimEnd('/') + "/"));
        }

        // Builds the database in a temporary file and moves it in place, so that two processes
        // opening a new file at once don't both run the script on it.
        private static void Create(string file, string schema)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
            string tmp = file + "." + Guid.NewGuid().ToString("N");
            using (var c = new SqliteConnection("Data Source=" + tmp + ";Version=3;"))
            {
                c.Open();
                if (schema != null)
                {
                    using (var cmd = c.CreateCommand())
                    {
                        cmd.CommandText = CaseInsensitive(File.ReadAllText(schema));
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            try { File.Move(tmp, file); }
            catch (IOException) { File.Delete(tmp); }
        }

        // SQL Server compares text without regard to case by default; SQLite does so for columns declared nocase.
        private static string CaseInsensitive(string script)
        {
            return Regex.Replace(script, @"\b((?:n?var)?char\s*\(\s*\d+\s*\))", "$1 collate nocase", RegexOptions.IgnoreCase);
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) { return Inner.BeginTransaction(isolationLevel); }
        protected override DbCommand CreateDbCommand() { return new StandInCommand { Connection = this }; }
        protected override void Dispose(bool disposing) { if (disposing) Inner.Dispose(); base.Dispose(disposing); }
    }

    public sealed class StandInCommand : DbCommand
    {
        private readonly SqliteCommand inner = new SqliteCommand();
        private StandInConnection connection;

        public override string CommandText { get; set; }
        public override int CommandTimeout { get { return inner.CommandTimeout; } set { inner.CommandTimeout = value; } }
        public override CommandType CommandType { get { return inner.CommandType; } set { inner.CommandType = value; } }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get { return inner.UpdatedRowSource; } set { inner.UpdatedRowSource = value; } }

        protected override DbConnection DbConnection
        {
            get { return connection; }
            set { connection = (StandInConnection)value; inner.Connection = connection == null ? null : connection.Inner; }
        }
        protected override DbParameterCollection DbParameterCollection { get { return inner.Parameters; } }
        protected override DbTransaction DbTransaction
        {
            get { return inner.Transaction; }
            set { inner.Transaction = (SqliteTransaction)value; }
        }

        private SqliteCommand Prepared()
        {
            inner.CommandText = TSql.ToSqlite(CommandText);
            return inner;
        }

        public override void Cancel() { inner.Cancel(); }
        /// <summary>
        /// Prepare does nothing here, while SqlCommand.Prepare makes a prepared version of the
        /// command on the server. The text is rewritten and run anew by each Execute call.
        /// </summary>
        public override void Prepare() { }
        public override int ExecuteNonQuery() { return Prepared().ExecuteNonQuery(); }
        public override object ExecuteScalar() { return Prepared().ExecuteScalar(); }
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) { return Prepared().ExecuteReader(behavior); }
        protected override DbParameter CreateDbParameter() { return inner.CreateParameter(); }
        protected override void Dispose(bool disposing) { if (disposing) inner.Dispose(); base.Dispose(disposing); }
    }
}
