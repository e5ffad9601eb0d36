using System;
using System.Collections;
using System.Data;

namespace dba
{
	/// <summary>
	/// Acesso ao banco do ERP. The database argument ("ems2espe") names the connection string in
	/// the caller's configuration; the SQL is sent as the callers write it (pub.[tabela]), with
	/// the parameters added by addParam bound by name as DbAcesso binds them.
	/// </summary>
	public class DbAcessoProgress
	{
		private ArrayList _Erro = new ArrayList();
		private string Database = "";
		private Hashtable Parametros = new Hashtable(StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// The callers always pass false, true for the two flags and nothing shows what they mean,
		/// so this accessor does not use them, nor banco: the ERP is the same for every Banco.
		/// </summary>
		public DbAcessoProgress(string database, bool opcao1, bool opcao2, string banco)
		{
			Database = database;
		}

		/// <summary>
		/// Errors of the last call only; each call starts a new list.
		/// </summary>
		public ArrayList Erro { get { return _Erro; } }

		/// <summary>
		/// Adds a named parameter (@Nome) for the next statement, which consumes it.
		/// </summary>
		public void addParam(string nome, object valor)
		{
			Parametros[nome] = valor;
		}

		public void Update(string sql, string database, string banco)
		{
			Executar(sql, database, false);
		}

		/// <summary>
		/// Runs the statement and returns its rows, with the ERP's column names (cod-canal...).
		/// Never null: Tables[0] is empty for a statement without rows or when the call failed.
		/// </summary>
		public DataSet ExecSql(string sql, string database, string banco)
		{
			return Executar(sql, database, true);
		}

		private DataSet Executar(string sql, string database, bool consulta)
		{
			_Erro = new ArrayList();
			string nome = String.IsNullOrEmpty(database) ? Database : database;
			Hashtable parametros = Parametros;
			Parametros = new Hashtable(StringComparer.OrdinalIgnoreCase);
			return Conexao.Executar(nome, sql, parametros, consulta, _Erro);
		}
	}
}
