// Stand-in for SQL Server and the Progress ERP database: a connection to an SQLite file,
// "Data Source=|DataDirectory|name.db" (|DataDirectory| is the program's folder).
using System;
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
	public sealed class StandInConnection : DbConnection
	{
		internal readonly SqliteConnection Sqlite = new SqliteConnection();

		public override string ConnectionString { get { return Sqlite.ConnectionString; } set { Sqlite.ConnectionString = value; } }
		public override string Database { get { return Sqlite.Database; } }
		public override string DataSource { get { return Sqlite.DataSource; } }
		public override string ServerVersion { get { return Sqlite.ServerVersion; } }
		public override ConnectionState State { get { return Sqlite.State; } }

		public override void Open() { Sqlite.Open(); }
		public override void Close() { Sqlite.Close(); }
		/// <summary>
		/// In this stub ChangeDatabase always throws NotSupportedException, unlike SqlConnection,
		/// which switches the open connection to the named database.
		/// </summary>
		public override void ChangeDatabase(string databaseName) { throw new NotSupportedException(); }
		protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) { return Sqlite.BeginTransaction(isolationLevel); }
		protected override DbCommand CreateDbCommand() { return new StandInCommand { Connection = this }; }

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				Sqlite.Dispose();
			base.Dispose(disposing);
		}
	}
}
