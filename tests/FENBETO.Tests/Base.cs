/*
 * Rebuilds the local and ERP databases for every test by deleting the database files named in the
 * configuration and running SQL scripts against them. It also offers short helpers to run
 * statements and read results. xUnit creates a new test class instance per test, so the Base
 * constructor runs before each test. The assembly attribute turns off parallel runs, so no two
 * tests rebuild the same files at once. AcessoTestes checks the data-access and conversion helpers
 * the other test classes rely on.
 */
using System;
using System.Configuration;
using System.Data;
using System.IO;
using dba;
using Util;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FENBETO.Tests
{
	/// <summary>Each test starts on new, empty local and ERP databases made from the library's scripts.</summary>
	public abstract class Base
	{
		/// <summary>
		/// This is passed as the back-end argument of every data call, and it also names the local
		/// connection string.
		/// </summary>
		protected const string B = "sqlserver";
		protected static readonly DateTime Mai = new DateTime(2024, 5, 1);
		protected readonly DbAcesso Local = new DbAcesso();
		/// <summary>
		/// Every ERP helper runs on the "ems2espe" connection.
		/// </summary>
		protected readonly DbAcessoProgress Erp = new DbAcessoProgress("ems2espe", false, true, B);

		protected Base()
		{
			Criar(B, "local.sql");
			Criar("ems2espe", "erp.sql");
		}

		private static void Criar(string nome, string script)
		{
			string pasta = AppDomain.CurrentDomain.BaseDirectory;
			// Stripping "Data Source=|DataDirectory|" leaves the file name, which is joined to the
			// test folder. File.Delete does not throw when the file is missing.
			File.Delete(Path.Combine(pasta, ConfigurationManager.ConnectionStrings[nome].ConnectionString.Replace("Data Source=|DataDirectory|", "")));
			DbAcessoProgress db = new DbAcessoProgress(nome, false, true, B);
			// The whole script goes in one Update call. Checking Erro makes a broken script fail
			// the constructor, so no test runs on a half-built database.
			db.Update(File.ReadAllText(Path.Combine(pasta, "Sql", script)), nome, B);
			Assert.Empty(db.Erro);
		}

		/// <summary>Runs statements on the local database (test data).</summary>
		protected void L(params string[] sqls)
		{
			foreach (string sql in sqls)
			{
				// Erros is checked after each statement, so a failure points at the statement that
				// caused it.
				Local.execQueryUpdate(sql, B);
				Assert.Empty(Local.Erros);
			}
		}

		protected DataTable Q(string sql) { return Local.execSql(sql, B).Tables[0]; }
		protected DataTable E(string sql) { return Erp.ExecSql(sql, "ems2espe", B).Tables[0]; }
		/// <summary>
		/// Q1 and E1 take the first cell of the first row and throw when the query returns no rows.
		/// </summary>
		protected object Q1(string sql) { return Q(sql).Rows[0][0]; }
		protected object E1(string sql) { return E(sql).Rows[0][0]; }
	}

	public class AcessoTestes : Base
	{
		[Fact]
		public void DbAcesso_LigaParametrosPeloNomeEmQualquerOrdemEConsomeOs()
		{
			// Parameters are added in a different order and letter case from the placeholders. The
			// asserted row shows that they bind by name, with @codcanal matching @CodCanal.
			Local.addParam("@Situacao", "S");
			Local.addParam("@codcanal", 5);
			Local.addParam("@Responsavel", "ana");
			Local.addParam("@Descricao", "Varejo");
			L("INSERT INTO metas_canais (CodCanal,Descricao,Responsavel,Situacao) VALUES (@CodCanal,@Descricao,@Responsavel,@Situacao)");
			DataRow linha = Q("SELECT * FROM metas_canais").Rows[0];
			Assert.Equal(new object[] { 5, "Varejo", "ana", "S" }, linha.ItemArray);

			// The same placeholder now fails because the previous call used up the parameters.
			Local.execQueryUpdate("INSERT INTO metas_canais (CodCanal) VALUES (@CodCanal)", B);
			Assert.NotEmpty(Local.Erros);
		}

		[Fact]
		public void DbAcesso_ErroDeSqlVaiParaErrosEAChamadaSeguinteFunciona()
		{
			// A failing query records one error and still returns a DataSet whose first table is
			// empty, rather than throwing.
			DataSet ds = Local.execSql("SELECT * FROM tabela_que_nao_existe", B);
			Assert.Single(Local.Erros);
			Assert.Empty(ds.Tables[0].Rows);
			Erp.Update("UPDATE pub.[nao-existe] SET [x] = 1", "ems2espe", B);
			Assert.Single(Erp.Erro);

			// COUNT comes back as long, hence 0L. An empty Erros here shows that the earlier error
			// does not carry over to the next call.
			Assert.Equal(0L, Q1("SELECT COUNT(*) FROM metas_canais"));
			Assert.Empty(Local.Erros);
			Assert.Equal(0L, E1("SELECT COUNT(*) FROM pub.[ld-metas-canais]"));
			Assert.Empty(Erp.Erro);
		}

		[Fact]
		public void Funcoes_ConverteDBNullETextos()
		{
			Funcoes f = new Funcoes();
			Assert.Equal("", f.getString(DBNull.Value));
			Assert.Equal("7", f.getString(7));
			Assert.Equal(0m, f.getDec(DBNull.Value));
			Assert.Equal(12.5m, f.getDec(12.5m.ToString()));
			Assert.Equal(0m, f.getDec("abc"));
			Assert.Equal(0, f.getInt(DBNull.Value));
			Assert.Equal(42, f.getInt("42"));
			// Conversion rounds rather than truncates: 12.6m gives 13.
			Assert.Equal(13, f.getInt(12.6m));
			Assert.Equal(DateTime.MinValue, f.convData(DBNull.Value));
			Assert.Equal(Mai, f.convData("2024-05-01"));
		}

		[Fact]
		public void Funcoes_TextoDeDataSelecionaOQueOParametroGravou()
		{
			Funcoes f = new Funcoes();
			DateTime hora = new DateTime(2024, 5, 1, 10, 11, 12, 345);
			foreach (DateTime d in new[] { Mai, hora })
			{
				Local.addParam("@Periodo", d);
				L("INSERT INTO metas_periodos (Periodo) VALUES (@Periodo)");
			}
			// getDataSql keeps the time of day and finds the row with the time. getDataSqlN drops
			// the time and finds the midnight row.
			Assert.Equal(hora, f.convData(Q1("SELECT Periodo FROM metas_periodos WHERE Periodo = '" + f.getDataSql(hora) + "'")));
			Assert.Equal(Mai, f.convData(Q1("SELECT Periodo FROM metas_periodos WHERE Periodo = '" + f.getDataSqlN(hora) + "'")));
			Assert.Equal(1, Q("SELECT * FROM metas_periodos WHERE Periodo = '" + f.getDataSql(Mai) + "'").Rows.Count);
		}
	}
}
