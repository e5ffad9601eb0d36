/*
 * Exercises the registration classes (Canais, Regioes, Areas, SubCanais, Setores, Usuarios,
 * Clientes, BloqueioMeta, Periodos) against the databases that Base rebuilds. Each test inserts
 * its own rows, then calls Incluir, Localizar, Modificar, Excluir or a search method. It checks
 * the outcome by querying the local tables directly and, where the class also writes to the ERP,
 * the pub tables. Several tests show that Modificar on a fresh instance fails until Localizar has
 * loaded the stored row into that same instance.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace FENBETO.Tests
{
	public class CadastrosTestes : Base
	{
		/// <summary>
		/// Creates the named FENBETO class by reflection and fills whichever of the five code
		/// properties it has with the code's position plus one. For example, a Setores gets
		/// CodCanal "1" through CodSetor "5", while a Canais gets only CodCanal "1". This keeps
		/// parent codes consistent across levels. Returning dynamic lets the tests call members by
		/// name on any of these classes.
		/// </summary>
		private static dynamic Novo(string classe, string descricao)
		{
			object o = Activator.CreateInstance(typeof(Canais).Assembly.GetType("FENBETO." + classe));
			string[] codigos = { "CodCanal", "CodRegiao", "CodArea", "CodSubCanal", "CodSetor" };
			for (int i = 0; i < codigos.Length; i++)
				if (o.GetType().GetProperty(codigos[i]) != null)
					o.GetType().GetProperty(codigos[i]).SetValue(o, (i + 1).ToString());
			dynamic d = o;
			d.Descricao = descricao;
			d.Responsavel = "ana";
			d.Situacao = "S";
			return d;
		}

		[Theory]
		[InlineData("Canais", "metas_canais", "ld-metas-canais")]
		[InlineData("Regioes", "metas_regioes", "ld-metas-regioes")]
		[InlineData("Areas", "metas_areas", "ld-metas-areas")]
		[InlineData("SubCanais", "metas_sub_canais", "ld-metas-sub-canais")]
		[InlineData("Setores", "metas_setores", "ld-metas-setores")]
		public void Cadastro_IncluiModificaEExcluiNoLocalENoErp(string classe, string tabela, string tabelaErp)
		{
			dynamic a = Novo(classe, "Primeira");
			Assert.True(a.Incluir(B));
			Assert.Equal("Primeira", Q1("SELECT Descricao FROM " + tabela));
			Assert.Equal("Primeira", E1("SELECT [descricao] FROM pub.[" + tabelaErp + "]"));
			// A second insert with the same codes but a different description is refused, so
			// Incluir checks the key.
			Assert.False(Novo(classe, "Outra").Incluir(B));

			dynamic b = Novo(classe, "Nova");
			Assert.False(b.Modificar(B));
			// The first error message names Localizar as the missing step.
			Assert.Contains("Localizar", (string)b.Erro[0]);
			Assert.True(b.Localizar(B));
			// Localizar overwrites the instance's fields with the stored row, replacing "Nova".
			Assert.Equal("Primeira", b.Descricao);
			b.Descricao = "Nova";
			Assert.True(b.Modificar(B));
			Assert.Equal("Nova", Q1("SELECT Descricao FROM " + tabela));
			Assert.Equal("Nova", E1("SELECT [descricao] FROM pub.[" + tabelaErp + "]"));

			Assert.True(b.Excluir(B));
			Assert.Empty(Q("SELECT * FROM " + tabela).Rows);
			Assert.Empty(E("SELECT * FROM pub.[" + tabelaErp + "]").Rows);
		}

		[Fact]
		public void Pesquisas_FiltramSituacaoEPoemLinhaEmBrancoPrimeiro()
		{
			// For each status, S and N, this inserts one row per level, and each description ends
			// in its status. For example, "CS" is the active channel.
			foreach (string s in new[] { "S", "N" })
				L("INSERT INTO metas_canais VALUES (1, 'C" + s + "', 'ana', '" + s + "')",
				  "INSERT INTO metas_regioes VALUES (1, 2, 'R" + s + "', 'ana', 0, '" + s + "', '')",
				  "INSERT INTO metas_areas VALUES (1, 2, 3, 'A" + s + "', 'ana', '" + s + "')",
				  "INSERT INTO metas_sub_canais VALUES (1, 2, 3, 4, 'SC" + s + "', 'ana', '" + s + "')",
				  "INSERT INTO metas_setores VALUES (1, 2, 3, 4, 5, 'SE" + s + "', 'ana', '" + s + "')");
			// With these arguments each search returns a blank first row followed by only the S
			// row. Joining the descriptions of those two rows gives "|CS".
			DataSet[] resultados = {
				new Canais().Pesquisa("S", "S", B), new Regioes().Pesquisa(1, "S", "S", B),
				new Areas().Pesquisa(1, 2, "S", "S", B), new SubCanais().Pesquisar(1, 2, 3, "S", "S", B),
				new Setores().Pesquisar(1, 2, 3, 4, "S", "S", B) };
			Assert.Equal(new[] { "|CS", "|RS", "|AS", "|SCS", "|SES" },
				resultados.Select(ds => string.Join("|", ds.Tables[0].Rows.Cast<DataRow>().Select(r => r["Descricao"]))));
			// Calling Localizar on the same instance after Pesquisa leaves the DataSet it already
			// returned unchanged: it still has its blank row plus CS.
			Canais canal = new Canais { CodCanal = "1" };
			DataSet lista = canal.Pesquisa("S", "S", B);
			Assert.True(canal.Localizar(B));
			Assert.Equal(2, lista.Tables[0].Rows.Count);
		}

		[Fact]
		public void PesquisaPorUsuario_GerenteVeTudoOsOutrosOQueLhesCabe()
		{
			L("INSERT INTO metas_usuarios VALUES ('ger', 'Gerente', 'S', 'S')",
			  "INSERT INTO metas_usuarios VALUES ('ana', 'Ana', 'S', 'N')",
			  "INSERT INTO metas_usuarios VALUES ('bia', 'Bia', 'S', 'N')",
			  "INSERT INTO metas_canais VALUES (1, 'Varejo', 'ana', 'S')",
			  "INSERT INTO metas_canais VALUES (2, 'Atacado', 'ger', 'S')",
			  "INSERT INTO metas_regioes VALUES (2, 20, 'Sul', 'bia', 0, 'S', '')",
			  "INSERT INTO metas_regioes VALUES (2, 21, 'Norte', 'ger', 0, 'S', '')");
			// This formats the codes of each result row. Region results have 7 columns and print
			// "channel/region"; channel results print only the first column.
			Func<DataSet, string> codigos = ds => string.Join(",", ds.Tables[0].Rows.Cast<DataRow>().Select(r => r[0] + (ds.Tables[0].Columns.Count == 7 ? "/" + r[1] : "")));
			Canais canais = new Canais();
			// The user flagged S in the last column sees both channels. ana sees only the channel
			// she is responsible for. bia owns no channel but owns region 20 under channel 2, so
			// channel 2 is listed for her.
			Assert.Equal("1,2", codigos(canais.Pesquisa("ger", "", "N", B)));
			Assert.Equal("1", codigos(canais.Pesquisa("ana", "S", "N", B)));
			Assert.Equal("2", codigos(canais.Pesquisa("bia", "S", "N", B)));
			// An unknown user gets one row with the asserted code rather than an empty result.
			Assert.Equal("9999999", codigos(canais.Pesquisa("ninguem", "", "N", B)));
			Regioes regioes = new Regioes();
			Assert.Equal("2/20,2/21", codigos(regioes.Pesquisa(2, "ger", "", "N", B)));
			Assert.Equal("2/20", codigos(regioes.Pesquisa(2, "bia", "S", "N", B)));
			Assert.Equal("99999999/99999999", codigos(regioes.Pesquisa(2, "ninguem", "", "N", B)));
		}

		[Fact]
		public void Usuarios_IncluiModificaPesquisaEExclui()
		{
			Usuarios u = new Usuarios { CodUsuario = "ana", Nome = "Ana", Situacao = "S" };
			Assert.True(u.Incluir(B));
			// A repeated CodUsuario is refused even without the other fields.
			Assert.False(new Usuarios { CodUsuario = "ana" }.Incluir(B));
			Assert.True(new Usuarios { CodUsuario = "bia", Nome = "Bia", Situacao = "N" }.Incluir(B));
			Usuarios v = new Usuarios { CodUsuario = "ana" };
			Assert.False(v.Modificar(B));
			Assert.True(v.Localizar(B));
			v.Gerente = "S";
			Assert.True(v.Modificar(B));
			Assert.Equal("S", Q1("SELECT Gerente FROM metas_usuarios WHERE CodUsuario = 'ana'"));
			// Pesquisar("S") returns only the users whose status is S, which here is only ana.
			Assert.Equal("ana", new Usuarios().Pesquisar("S", B).Tables[0].Rows.Cast<DataRow>().Single()["CodUsuario"]);
			Assert.True(v.Excluir(B));
			Assert.False(v.Localizar(B));
		}

		[Fact]
		public void Setores_VinculaEDesvinculaRepresentantes()
		{
			L("INSERT INTO ldp_repres VALUES (1, 'Joao')", "INSERT INTO ldp_repres VALUES (2, 'Maria')");
			Setores s = Novo("Setores", "Setor");
			// Linking writes the same row to the local and the ERP link tables. Novo gave this
			// sector code 5.
			Assert.True(s.IncluirRepres(1, B));
			Assert.Equal(1, Q1("SELECT CodRep FROM metas_repres_setor WHERE CodSetor = 5"));
			Assert.Equal(1, E1("SELECT [cod-rep] FROM pub.[ld-metas-repres-setor] WHERE [cod-setor] = 5"));
			// With rep 1 linked, only Maria is not linked. The "oa" filter on the linked list
			// matches Joao by part of his name.
			Assert.Equal("Maria", s.ConsultaRepresentantesNaoVinculados("", 1, 2, 3, 4, 5, B).Tables[0].Rows.Cast<DataRow>().Single()["nome"]);
			Assert.Equal("Joao", s.ConsultaRepresentantesVinculados("oa", 1, 2, 3, 4, 5, B).Tables[0].Rows.Cast<DataRow>().Single()["nome"]);
			Assert.True(s.ExcluirRepres(1, B));
			Assert.Empty(Q("SELECT * FROM metas_repres_setor").Rows);
			Assert.Empty(E("SELECT * FROM pub.[ld-metas-repres-setor]").Rows);
		}

		[Fact]
		public void Setores_ExcluirRepresMantemOVinculoDoOutroSubCanal()
		{
			// The two sectors differ only in CodSubCanal, 4 and 6. Removing the rep from the first
			// must leave the second link in both databases, which shows that the delete matches
			// the sub-channel too.
			Setores s = Novo("Setores", "Setor");
			Setores outro = Novo("Setores", "Setor");
			outro.CodSubCanal = "6";
			Assert.True(s.IncluirRepres(1, B));
			Assert.True(outro.IncluirRepres(1, B));
			Assert.True(s.ExcluirRepres(1, B));
			Assert.Equal(6, Q("SELECT CodSubCanal FROM metas_repres_setor").Rows.Cast<DataRow>().Single()[0]);
			Assert.Equal(6, E("SELECT [cod-sub-canal] FROM pub.[ld-metas-repres-setor]").Rows.Cast<DataRow>().Single()[0]);
		}

		[Fact]
		public void Clientes_IncluiDoEmitenteConsultaEExclui()
		{
			// Both emitentes map to the hierarchy 1 to 5 through ldp_ext_emitente. metas_clientes
			// already holds a row for customer 0 under that hierarchy.
			L("INSERT INTO ldp_emitente VALUES (10, '1', 'ALFA', 'Cliente Alfa')",
			  "INSERT INTO ldp_emitente VALUES (11, '2', 'BETA', 'Cliente Beta')",
			  "INSERT INTO ldp_ext_emitente VALUES (10, 1, 2, 3, 4, 5)",
			  "INSERT INTO ldp_ext_emitente VALUES (11, 1, 2, 3, 4, 5)",
			  "INSERT INTO metas_clientes VALUES (1, 2, 3, 4, 5, 0)",
			  "INSERT INTO metas_estatisticas VALUES ('2024-05-01', 'IT1', 1, 2, 3, 4, 5, 10, 1, 1)");
			Clientes c = new Clientes();
			// Code 0 and code 99, which has no emitente, are refused. For 10, Incluir copies the
			// hierarchy from ldp_ext_emitente, giving the row 1,2,3,4,5,10.
			Assert.False(c.Incluir(0, B));
			Assert.False(c.Incluir(99, B));
			Assert.True(c.Incluir(10, B));
			Assert.Equal(new object[] { 1, 2, 3, 4, 5, 10 }, Q("SELECT * FROM metas_clientes WHERE CodCliente = 10").Rows[0].ItemArray);

			// An empty name filter returns null rather than an empty DataSet.
			Assert.Null(c.ConsultaClientesNaoVinculados(0, "", B));
			Assert.Equal(11, c.ConsultaClientesNaoVinculados(0, "Cliente", B).Tables[0].Rows.Cast<DataRow>().Single()[0]);
			Assert.Equal(10, c.ConsultaClientesVinculados(0, "Alfa", B).Tables[0].Rows.Cast<DataRow>().Single()[0]);
			// The result is a blank row, a row described GERAL, and ALFA for customer 10.
			Assert.Equal(new[] { "", "GERAL", "ALFA" },
				c.Pesquisar(1, 2, 3, 4, 5, "S", B).Tables[0].Rows.Cast<DataRow>().Select(r => (string)r["descricao"]));
			DataRow estatistica = c.PesquisarEstatistica(1, 2, 0, 0, 0, 0, Mai, "IT1", B).Tables[0].Rows[0];
			// Counts come back as long. The hierarchy now has two customers, 0 and 10, and only
			// customer 10 has a statistics row, so the counts are 2 and 1.
			Assert.Equal(new object[] { 2L, 1L }, new[] { estatistica["qtCliente"], estatistica["qtClienteVenda"] });

			// Excluir uses the CodCliente set on the instance and removes only customer 10's row,
			// which leaves customer 0.
			c.CodCliente = 10;
			Assert.True(c.Excluir(B));
			Assert.Equal(1L, Q1("SELECT COUNT(*) FROM metas_clientes"));
		}

		[Fact]
		public void BloqueioMeta_BloqueiaItemEFamiliaGuardaHistoricoEDesbloqueia()
		{
			L("INSERT INTO ldp_item VALUES ('1001', 'Item um', 1, 75, 5, '7')",
			  "INSERT INTO ldp_item VALUES ('9001', 'Item fora', 1, 75, 5, '7')",
			  "INSERT INTO ldp_familia VALUES (5, 'Familia cinco')");
			BloqueioMeta item = new BloqueioMeta { ItCodFam = "1001", TpItem = "I" };
			Assert.True(item.Incluir("ana", B));
			// A second block of the same item and type is refused. A family block with another
			// code is accepted next.
			Assert.False(item.Incluir("ana", B));
			Assert.True(new BloqueioMeta { ItCodFam = "5", TpItem = "F" }.Incluir("ana", B));
			// Modificar on an instance that has not been located fails, as it does for the other
			// classes.
			Assert.False(item.Modificar(B));
			BloqueioMeta achado = new BloqueioMeta { ItCodFam = "1001", TpItem = "I" };
			Assert.True(achado.Localizar(B));

			Assert.Equal("Item um", item.PesquisaBloqueados("I", B).Tables[0].Rows.Cast<DataRow>().Single()["descItem"]);
			Assert.Equal("Familia cinco", item.PesquisaBloqueados("F", B).Tables[0].Rows.Cast<DataRow>().Single()["descItem"]);
			// Only item 1001 is listed, not 9001.
			Assert.Equal("1001", item.PesquisaItensFamilia("I", B).Tables[0].Rows.Cast<DataRow>().Single()["cod"]);
			Assert.Equal(5, item.PesquisaItensFamilia("F", B).Tables[0].Rows.Cast<DataRow>().Single()["cod"]);

			// Unblocking keeps a history record. The action flags are sorted before comparing
			// because the query's row order is not asserted.
			Assert.True(item.Excluir("bia", B));
			Assert.False(achado.Localizar(B));
			Assert.Equal(new[] { "E", "I" }, item.PesquisaHistoricoItem(B).Tables[0].Rows.Cast<DataRow>().Select(r => (string)r["flAcao"]).OrderBy(a => a));
		}

		[Fact]
		public void Periodos_IncluiLocalizaEfetivaPesquisaEExclui()
		{
			// An Efetivo at the maximum year counts as not yet effective, so Efetivado returns
			// false until a real date and time is stored.
			DateTime aberto = new DateTime(9999, 12, 31);
			Periodos p = new Periodos { Periodo = Mai, Inicio = Mai, Fim = new DateTime(2024, 5, 31), Efetivo = aberto };
			Assert.True(p.Incluir(B));
			Assert.False(p.Incluir(B));
			Assert.False(p.Efetivado(Mai, B));
			Periodos q = new Periodos { Periodo = Mai };
			Assert.False(q.Modificar(B));
			Assert.True(q.Localizar(B));
			Assert.Equal(new DateTime(2024, 5, 31), q.Fim);
			q.Efetivo = new DateTime(2024, 6, 3, 8, 30, 0);
			Assert.True(q.Modificar(B));
			Assert.True(p.Efetivado(Mai, B));
			// The ID is built as month, slash, year, with no leading zero on the month.
			Assert.Equal("5/2024", q.Pesquisar(B).Tables[0].Rows[0]["ID"]);
			Assert.True(q.Excluir(B));
			Assert.False(q.Localizar(B));
		}
	}
}
