// Stand-in for SQL Server and the Progress ERP database: a command that rewrites the T-SQL and
// ERP forms of its text for SQLite (TSql.cs), binds @parameters by name in any letter case and
// stores DateTime values as the date text that TSql gives date literals.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
	public sealed class StandInCommand : DbCommand
	{
		private readonly SqliteCommand Guardados = new SqliteCommand();
		private StandInConnection Conexao;

		public override string CommandText { get; set; }
		/// <summary>
		/// Stored but never applied to the query, unlike SqlCommand, which ends a command that runs
		/// past its timeout.
		/// </summary>
		public override int CommandTimeout { get; set; }
		/// <summary>
		/// Always Text, and setting it does nothing, so StoredProcedure is not supported as it is
		/// in SqlCommand.
		/// </summary>
		public override CommandType CommandType { get { return CommandType.Text; } set { } }
		public override bool DesignTimeVisible { get; set; }
		public override UpdateRowSource UpdatedRowSource { get; set; }
		protected override DbConnection DbConnection { get { return Conexao; } set { Conexao = (StandInConnection)value; } }
		protected override DbParameterCollection DbParameterCollection { get { return Guardados.Parameters; } }
		protected override DbTransaction DbTransaction { get; set; }

		public override void Cancel() { }
		public override void Prepare() { }
		protected override DbParameter CreateDbParameter() { return new SqliteParameter(); }

		public override int ExecuteNonQuery() { using (SqliteCommand c = Preparar()) return c.ExecuteNonQuery(); }
		public override object ExecuteScalar() { using (SqliteCommand c = Preparar()) return c.ExecuteScalar(); }
		protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
		{
			SqliteCommand comando = Preparar();
			return new StandInReader(comando.ExecuteReader(behavior), comando);
		}

		private SqliteCommand Preparar()
		{
			List<string> nomes;
			SqliteCommand comando = new SqliteCommand(TSql.Reescrever(CommandText, out nomes), Conexao.Sqlite);
			foreach (SqliteParameter p in Guardados.Parameters)
			{
				string nome = p.ParameterName.ToLowerInvariant();
				if (!nome.StartsWith("@"))
					nome = "@" + nome;
				if (!nomes.Contains(nome))
					continue;
				object valor = p.Value is DateTime ? TSql.TextoData((DateTime)p.Value) : p.Value;
				// A parameter whose Value is null is sent as NULL, where SqlCommand fails for it
				// as not supplied; parameters the rewritten text does not use are dropped.
				comando.Parameters.Add(new SqliteParameter(nome, valor ?? DBNull.Value));
			}
			return comando;
		}
	}

	/// <summary>
	/// Passes SQLite's reader through, but types a column that has no declared type (an
	/// expression such as SUM or MAX) as object: SQLite gives such a value the type of each row's
	/// value, and a table typed by the first row (Int64) would cut a later 12.5 to 12.
	/// </summary>
	internal sealed class StandInReader : DbDataReader
	{
		private readonly SqliteDataReader R;
		private readonly SqliteCommand Comando;

		internal StandInReader(SqliteDataReader leitor, SqliteCommand comando) { R = leitor; Comando = comando; }

		public override Type GetFieldType(int i)
		{
			Type tipo = R.GetFieldType(i);
			// Every Int64 or Double column, declared or not, reports object, where SqlDataReader
			// reports the column's own type.
			return tipo == typeof(long) || tipo == typeof(double) ? typeof(object) : tipo;
		}

		public override DataTable GetSchemaTable()
		{
			DataTable esquema = R.GetSchemaTable();
			foreach (DataRow linha in esquema.Rows)
				linha["DataType"] = GetFieldType((int)linha["ColumnOrdinal"]);
			return esquema;
		}

		public override int Depth { get { return R.Depth; } }
		public override int FieldCount { get { return R.FieldCount; } }
		public override bool HasRows { get { return R.HasRows; } }
		public override bool IsClosed { get { return R.IsClosed; } }
		public override int RecordsAffected { get { return R.RecordsAffected; } }
		public override object this[int i] { get { return R[i]; } }
		public override object this[string nome] { get { return R[nome]; } }
		public override bool GetBoolean(int i) { return R.GetBoolean(i); }
		public override byte GetByte(int i) { return R.GetByte(i); }
		public override long GetBytes(int i, long o, byte[] b, int bo, int n) { return R.GetBytes(i, o, b, bo, n); }
		public override char GetChar(int i) { return R.GetChar(i); }
		public override long GetChars(int i, long o, char[] b, int bo, int n) { return R.GetChars(i, o, b, bo, n); }
		public override string GetDataTypeName(int i) { return R.GetDataTypeName(i); }
		public override DateTime GetDateTime(int i) { return R.GetDateTime(i); }
		public override decimal GetDecimal(int i) { return R.GetDecimal(i); }
		public override double GetDouble(int i) { return R.GetDouble(i); }
		public override IEnumerator GetEnumerator() { return ((IEnumerable)R).GetEnumerator(); }
		public override float GetFloat(int i) { return R.GetFloat(i); }
		public override Guid GetGuid(int i) { return R.GetGuid(i); }
		public override short GetInt16(int i) { return R.GetInt16(i); }
		public override int GetInt32(int i) { return R.GetInt32(i); }
		public override long GetInt64(int i) { return R.GetInt64(i); }
		public override string GetName(int i) { return R.GetName(i); }
		public override int GetOrdinal(string nome) { return R.GetOrdinal(nome); }
		public override string GetString(int i) { return R.GetString(i); }
		public override object GetValue(int i) { return R.GetValue(i); }
		public override int GetValues(object[] valores) { return R.GetValues(valores); }
		public override bool IsDBNull(int i) { return R.IsDBNull(i); }
		public override bool NextResult() { return R.NextResult(); }
		public override bool Read() { return R.Read(); }
		/// <summary>
		/// Also disposes the command made by Preparar, which SqlDataReader.Close does not do.
		/// </summary>
		public override void Close() { R.Close(); Comando.Dispose(); }
	}
}
