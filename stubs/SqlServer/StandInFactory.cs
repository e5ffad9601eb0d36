// Stand-in for SQL Server (the local database) and the Progress ERP database ("ems2espe"):
// an ADO.NET provider over SQLite files, registered in App.config under the invariant name
// SqlServerStandIn. It implements only the members the FENBETO accessors call.
using System.Data.Common;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
	public sealed class StandInFactory : DbProviderFactory
	{
		public static readonly StandInFactory Instance = new StandInFactory();

		public override DbConnection CreateConnection() { return new StandInConnection(); }
		public override DbCommand CreateCommand() { return new StandInCommand(); }
		public override DbParameter CreateParameter() { return new SqliteParameter(); }
		public override DbDataAdapter CreateDataAdapter() { return new StandInDataAdapter(); }
	}

	public sealed class StandInDataAdapter : DbDataAdapter
	{
	}
}
