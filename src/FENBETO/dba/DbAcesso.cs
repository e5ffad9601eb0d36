using System;
using System.Collections;
using System.Collections.Specialized;
using System.Configuration;
using System.Data;
using System.Data.Common;

namespace dba
{
	/// <summary>
	/// Acesso ao banco local. Banco is the name of a connection string in the caller's
	/// configuration; its providerName picks the ADO.NET provider through DbProviderFactories.
	/// Parameters added with addParam are bound by name (@Nome, in any order and letter case) to
	/// the next statement, which consumes them whether it succeeds or not.
	/// </summary>
	public class DbAcesso
	{
		private ArrayList _Erros = new ArrayList();
		private OrderedDictionary Parametros = new OrderedDictionary(StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// Errors of the last call only. Each call starts a new list, so a list that a business
		/// object took over (Erros = dbAcess.Erros) is never cleared or refilled under it.
		/// </summary>
		public ArrayList Erros { get { return _Erros; } }

		/// <summary>
		/// Adds a named parameter for the next statement. The same name added again replaces the
		/// value.
		/// </summary>
		public void addParam(string nome, object valor)
		{
			Parametros[nome] = valor;
		}

		/// <summary>
		/// Runs an INSERT, UPDATE or DELETE (or any other statement) with the pending parameters.
		/// </summary>
		public void execQueryUpdate(string sql, string banco)
		{
			Executar(sql, banco, false);
		}

		/// <summary>
		/// Runs any statement and returns its rows. The DataSet is never null and always holds
		/// Tables[0], which is empty for a statement without rows or when the call failed.
		/// </summary>
		public DataSet execSql(string sql, string banco)
		{
			return Executar(sql, banco, true);
		}

		private DataSet Executar(string sql, string banco, bool consulta)
		{
			_Erros = new ArrayList();
			OrderedDictionary parametros = Parametros;
			Parametros = new OrderedDictionary(StringComparer.OrdinalIgnoreCase);
			return Conexao.Executar(banco, sql, parametros, consulta, _Erros);
		}
	}

	/// <summary>
	/// Opens the connection named in the configuration, runs one command and closes it.
	/// </summary>
	internal static class Conexao
	{
		internal static DataSet Executar(string nome, string sql, IDictionary parametros, bool consulta, ArrayList erros)
		{
			DataSet ds = new DataSet();
			try
			{
				ConnectionStringSettings config = ConfigurationManager.ConnectionStrings[nome ?? ""];
				if (config == null)
					throw new ConfigurationErrorsException("Conexao '" + nome + "' nao encontrada em connectionStrings");

				DbProviderFactory fabrica = DbProviderFactories.GetFactory(config.ProviderName);
				using (DbConnection conexao = fabrica.CreateConnection())
				{
					conexao.ConnectionString = config.ConnectionString;
					conexao.Open();
					DbCommand comando = conexao.CreateCommand();
					comando.CommandText = sql;
					foreach (DictionaryEntry p in parametros)
					{
						DbParameter parametro = comando.CreateParameter();
						parametro.ParameterName = (string)p.Key;
						parametro.Value = p.Value ?? DBNull.Value;
						comando.Parameters.Add(parametro);
					}

					if (consulta)
					{
						DbDataAdapter adaptador = fabrica.CreateDataAdapter();
						adaptador.SelectCommand = comando;
						adaptador.Fill(ds);
					}
					else
					{
						comando.ExecuteNonQuery();
					}
				}
			}
			catch (Exception e)
			{
				erros.Add(e.Message);
			}

			if (ds.Tables.Count == 0)
				ds.Tables.Add(new DataTable());
			return ds;
		}
	}
}
