using System;
using System.Data;
using System.IO;
using dba;
using FENBETO;

namespace FENBETO.Example
{
	/// <summary>
	/// Creates the two databases from the library's scripts when their tables are missing, adds a
	/// channel, a region and an area through Canais, Regioes and Areas, and prints them as read
	/// back from the local database and from the ERP.
	/// </summary>
	internal static class Program
	{
		private const string Banco = "sqlserver";

		private static int Main()
		{
			string pasta = AppDomain.CurrentDomain.BaseDirectory;
			DbAcesso local = new DbAcesso();
			local.execSql("SELECT COUNT(*) FROM metas_canais", Banco);
			if (local.Erros.Count > 0)
				local.execQueryUpdate(File.ReadAllText(Path.Combine(pasta, "Sql", "local.sql")), Banco);
			DbAcessoProgress erp = new DbAcessoProgress("ems2espe", false, true, Banco);
			erp.ExecSql("SELECT COUNT(*) FROM pub.[ld-metas-canais]", "ems2espe", Banco);
			if (erp.Erro.Count > 0)
				erp.Update(File.ReadAllText(Path.Combine(pasta, "Sql", "erp.sql")), "ems2espe", Banco);

			Canais canal = new Canais { CodCanal = "1", Descricao = "Varejo", Responsavel = "ana", Situacao = "S" };
			Regioes regiao = new Regioes { CodCanal = "1", CodRegiao = "10", Descricao = "Sul", Responsavel = "bruno",
				EmailGerente = "bruno@example.com", CodGrCli = 3, Situacao = "S" };
			Areas area = new Areas { CodCanal = "1", CodRegiao = "10", CodArea = "100", Descricao = "Porto Alegre",
				Responsavel = "carla", Situacao = "S" };

			// A second run finds the rows of the first: they are deleted and added again.
			if (!Gravar(canal.Localizar(Banco), canal.Excluir, canal.Incluir, canal.Erro)
				|| !Gravar(regiao.Localizar(Banco), regiao.Excluir, regiao.Incluir, regiao.Erro)
				|| !Gravar(area.Localizar(Banco), area.Excluir, area.Incluir, area.Erro))
				return 1;

			Imprimir("Local metas_canais", canal.Pesquisa("S", "N", Banco));
			Imprimir("Local metas_regioes", regiao.Pesquisa(1, "S", "N", Banco));
			Imprimir("Local metas_areas", area.Pesquisa(1, 10, "S", "N", Banco));
			Imprimir("ERP pub.[ld-metas-canais]", erp.ExecSql("SELECT * FROM pub.[ld-metas-canais]", "ems2espe", Banco));
			Imprimir("ERP pub.[ld-metas-regioes]", erp.ExecSql("SELECT * FROM pub.[ld-metas-regioes]", "ems2espe", Banco));
			Imprimir("ERP pub.[ld-metas-areas]", erp.ExecSql("SELECT * FROM pub.[ld-metas-areas]", "ems2espe", Banco));
			return 0;
		}

		private static bool Gravar(bool existe, Func<string, bool> excluir, Func<string, bool> incluir, System.Collections.ArrayList erro)
		{
			if ((existe && !excluir(Banco)) || !incluir(Banco))
			{
				Console.Error.WriteLine("Erro: " + (erro.Count > 0 ? erro[0] : ""));
				return false;
			}
			return true;
		}

		private static void Imprimir(string titulo, DataSet ds)
		{
			Console.WriteLine(titulo + ":");
			foreach (DataRow linha in ds.Tables[0].Rows)
			{
				string texto = "";
				foreach (DataColumn coluna in ds.Tables[0].Columns)
					texto += "  " + coluna.ColumnName + "=" + linha[coluna];
				Console.WriteLine(texto);
			}
		}
	}
}
