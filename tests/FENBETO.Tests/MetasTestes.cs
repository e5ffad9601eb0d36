/*
 * Exercises the goal classes Metas, MetasHistorico, MetaAdicional, ItensMetaNaoValida,
 * EspecGrpCatLn and CodsArmazenagem on the databases that Base rebuilds. A goal is keyed by six
 * level codes, a period and an item. The Meta helper turns a comma-separated code string into
 * those fields and asserts the insert. MetasDoCanal and MetasDoSetor set up small hierarchies. The
 * query, price, statistics, export and history tests then read these back from the local tables
 * and from the ERP pub tables.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace FENBETO.Tests
{
	public class MetasTestes : Base
	{
		private static readonly DateTime Jun = new DateTime(2024, 6, 1);

		private static string Linhas(DataSet ds, string coluna)
		{
			return Linhas(ds.Tables[0], coluna);
		}

		private static string Linhas(DataTable t, string coluna)
		{
			// Values are formatted with the invariant culture so decimals always print with a
			// point, as in "12.5", whatever the machine's culture.
			return string.Join(",", t.Rows.Cast<DataRow>().Select(r => Convert.ToString(r[coluna], System.Globalization.CultureInfo.InvariantCulture)));
		}

		private void Meta(string codigos, string item, decimal volume, decimal preco)
		{
			// The six codes go in order: channel, region, area, sub-channel, sector, customer.
			// Every goal uses period Mai.
			string[] c = codigos.Split(',');
			Metas m = new Metas { CodCanal = c[0], CodRegiao = c[1], CodArea = c[2], CodSubCanal = c[3], CodSetor = c[4],
				CodCliente = c[5], Periodo = Mai, Item = item, Volume = volume, Preco = preco };
			// The class's own error list becomes the assertion message, so a setup failure shows
			// why the insert was refused.
			Assert.True(m.Incluir(B), string.Join(";", m.Erro.ToArray()));
		}

		private void MetasDoCanal()
		{
			// This creates three goals for IT1 at channel, region and customer level. Rows above
			// customer level carry customer code 999999, the same code used throughout these
			// tests.
			L("INSERT INTO ldp_item VALUES ('IT1', 'Item um', 1, 75, 3, '7')", "INSERT INTO ldp_fam_comerc VALUES ('7', 'Sete')");
			Meta("1,0,0,0,0,999999", "IT1", 100, 2);
			Meta("1,2,0,0,0,999999", "IT1", 60, 2.5m);
			Meta("1,2,3,4,5,10", "IT1", 12.5m, 3);
		}

		[Fact]
		public void Metas_IncluiLocalizaModificaExcluiENovoItem()
		{
			Meta("1,2,3,4,5,10", "IT1", 12.5m, 3);
			Metas m = new Metas { CodCanal = "1", CodRegiao = "2", CodArea = "3", CodSubCanal = "4", CodSetor = "5", CodCliente = "10", Periodo = Mai, Item = "IT1" };
			// An insert that repeats the key is refused, and Modificar needs Localizar first.
			Assert.False(m.Incluir(B));
			Assert.False(m.Modificar(B));
			Assert.True(m.Localizar(B));
			Assert.Equal(12.5m, m.Volume);
			m.Volume = 20;
			Assert.True(m.Modificar(B));
			Assert.Equal(20m, Q1("SELECT Volume FROM metas_metas"));
			Assert.True(m.Excluir(B));
			Assert.Empty(Q("SELECT * FROM metas_metas").Rows);

			Metas novo = new Metas { Item = "NOVO" };
			// Calling IncluirNovoItem twice still leaves one row. Its period is the first day of
			// the current month, not Mai.
			Assert.True(novo.IncluirNovoItem(B));
			Assert.True(novo.IncluirNovoItem(B));
			DateTime inicioDoMes = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
			Assert.Equal(inicioDoMes, Q("SELECT Periodo FROM metas_metas WHERE Item = 'NOVO'").Rows.Cast<DataRow>().Single()[0]);
		}

		[Fact]
		public void Metas_ConsultasPorNivelEPrecos()
		{
			MetasDoCanal();
			Metas m = new Metas();
			Assert.Equal("1", Linhas(m.ConsultarLocaisFilhos(Mai, 0, 0, 0, 0, 0, 0, B), "CodCanal"));
			Assert.Equal("2", Linhas(m.ConsultarLocaisFilhos(Mai, 1, 0, 0, 0, 0, 0, B), "CodRegiao"));
			Assert.Equal("10", Linhas(m.ConsultarLocaisFilhos(Mai, 1, 2, 3, 4, 5, 10, B), "10"));
			// The children of channel 1 are the region-level goal, so its volume of 60 is
			// returned.
			Assert.Equal("60", Linhas(m.ConsultarMetasFilhos(Mai, 1, 0, 0, 0, 0, 0, B), "Volume"));
			Assert.Equal("12.5", Linhas(m.ConsultarMeta(Mai, 1, 2, 3, 4, 5, 10, "IT1", B), "Volume"));
			Assert.Equal("IT1", Linhas(m.ConsultarItensFilhos(Mai, 7, B), "Item"));
			Assert.Equal("7", Linhas(m.ConsultarFamiliasPeriodo(Mai, B), "fmCodCom"));
			Assert.Equal("7", Linhas(m.ConsultarFamiliasDoComercialPeriodo(Mai, B), "fmCodCom"));
			Assert.Equal("3", Linhas(m.ConsultarPrecoPeriodo(Mai, 1, B), "preco"));
			DataRow porCanal = m.ConsultarPrecoPeriodo(Mai, 0, 0, 0, 0, 0, 0, B).Tables[0].Rows[0];
			// The first column is the channel and item joined by a hyphen.
			Assert.Equal(new object[] { "1-IT1", 3m }, new[] { porCanal[0], Convert.ToDecimal(porCanal[1]) });

			// Updating channel 1 with lower levels at 0 changes the channel and region goals to
			// 4.5 but keeps the customer goal at 3. Ordered by region and then area, the rows
			// (0,0), (2,0) and (2,3) give 4.5, 4.5, 3.
			Assert.True(m.AtualizaPreco(1, 0, 0, 0, 0, "IT1", Mai, 4.5m, B));
			Assert.Equal("4.5,4.5,3", Linhas(Q("SELECT Preco FROM metas_metas ORDER BY CodRegiao, CodArea"), "Preco"));
			Metas chave = new Metas { CodCanal = "1", CodRegiao = "2", CodArea = "0", CodSubCanal = "0", CodSetor = "0", Periodo = Mai, Item = "IT1" };
			Assert.True(chave.ConsultaSeHaPreco(B));
		}

		[Fact]
		public void Metas_AtualizaPrecoDeUmSubCanalMantemOOutro()
		{
			// The two sector goals differ only in sub-channel, 4 and 6. Updating sub-channel 4
			// must leave 6 at its price of 2.
			Meta("1,2,3,4,5,999999", "IT1", 0, 2);
			Meta("1,2,3,6,5,999999", "IT1", 0, 2);
			Assert.True(new Metas().AtualizaPreco(1, 2, 3, 4, 5, "IT1", Mai, 4.5m, B));
			Assert.Equal("4:4.5,6:2", string.Join(",", Q("SELECT CodSubCanal, Preco FROM metas_metas ORDER BY CodSubCanal").Rows.Cast<DataRow>()
				.Select(r => r[0] + ":" + Convert.ToString(r[1], System.Globalization.CultureInfo.InvariantCulture))));
		}

		[Fact]
		public void Metas_EstatisticasERelatoriosPorFamilia()
		{
			MetasDoCanal();
			// Statistics rows are added for the Mai month and the two months before it, with
			// volumes 10, 5, 1 and values 100, 50, 10.
			L("INSERT INTO metas_estatisticas VALUES ('2024-05-01', 'IT1', 1, 2, 3, 4, 5, 10, 10, 100)",
			  "INSERT INTO metas_estatisticas VALUES ('2024-04-01', 'IT1', 1, 2, 3, 4, 5, 10, 5, 50)",
			  "INSERT INTO metas_estatisticas VALUES ('2024-03-01', 'IT1', 1, 2, 3, 4, 5, 10, 1, 10)");
			Metas m = new Metas();
			DataRow e = m.ConsultarEstatisticas(Mai, 0, 0, 0, 0, 0, 0, "IT1", B).Tables[0].Rows[0];
			// volMes and valMes come from the Mai month and volAnt from the month before. The
			// three-month totals are 10+5+1=16 and 100+50+10=160.
			Assert.Equal(new[] { 10m, 100m, 5m, 16m, 160m }, new[] { "volMes", "valMes", "volAnt", "volTri", "valTri" }.Select(c => Convert.ToDecimal(e[c])));
			DataRow r = m.RelatorioMetasPorFamiliasFilhos(Mai, 0, 0, 0, 0, 0, 0, B).Tables[0].Rows.Cast<DataRow>().Single();
			// Volume adds every goal: 100+60+12.5=172.5. Revenue is volume times price: 100*2 +
			// 60*2.5 + 12.5*3 = 387.5.
			Assert.Equal(new[] { 172.5m, 387.5m }, new[] { r["volume"], r["faturamento"] }.Select(Convert.ToDecimal));
			DataRow n = m.RelatorioMetasPorFamiliasFilhosNivelado(Mai, 0, 0, 0, 0, 0, 0, B).Tables[0].Rows.Cast<DataRow>().Single();
			// The levelled report counts only the channel-level goal: 100 and 100*2=200.
			Assert.Equal(new[] { 100m, 200m }, new[] { n["volume"], n["faturamento"] }.Select(Convert.ToDecimal));
			Meta("1,2,3,4,5,0", "IT1", 5, 3);
			// After a goal for customer 0 is added, the levelled report at sector level still
			// returns one row, for customer 10.
			Assert.Equal(10, m.RelatorioMetasPorFamiliasFilhosNivelado(Mai, 1, 2, 3, 4, 5, 0, B).Tables[0].Rows.Cast<DataRow>().Single()["CodCliente"]);
		}

		[Fact]
		public void MetasHistorico_GuardaVolumeEPrecoELePrecoDaMeta()
		{
			Meta("1,2,3,4,5,999999", "IT1", 100, 2.5m);
			MetasHistorico h = new MetasHistorico();
			Assert.True(h.Incluir(B, "1", "2", "3", "4", "5", Mai, "IT1", 100, 120, DateTime.Now, "ana"));
			Assert.True(h.IncluirPreco(B, "1", "2", "3", "4", "5", Mai, "IT1", DateTime.Now, "ana", 2, 2.5m));
			// The volume history row has VolumeAtual 120. The price history row leaves it null,
			// which prints empty and gives "120,".
			Assert.Equal("120,", string.Join(",", Q("SELECT VolumeAtual FROM metas_metas_historico").Rows.Cast<DataRow>().Select(r => r[0].ToString())));
			Assert.Equal(2.5m, h.PesquisaPrecoMeta(B, "1", "2", "3", "4", "5", Mai, "IT1"));
		}

		/// <summary>
		/// CodCliente is left unset.
		/// </summary>
		private MetaAdicional Adicional(decimal volume)
		{
			return new MetaAdicional { CodCanal = "1", CodRegiao = "2", CodArea = "3", CodSubCanal = "4", CodSetor = "5",
				Item = "IT1", Periodo = Mai, VolumeADD = volume };
		}

		private void MetasDoSetor()
		{
			L("INSERT INTO ldp_item VALUES ('IT1', 'Item um', 1, 75, 3, '7')");
			// The sector goal has volume 0 and price 2, and its customer 10 goal has volume 50 and
			// price 3.
			Meta("1,2,3,4,5,999999", "IT1", 0, 2);
			Meta("1,2,3,4,5,10", "IT1", 50, 3);
		}

		[Fact]
		public void MetaAdicional_ConfereSaldoGravaNoErpEGuardaHistorico()
		{
			MetasDoSetor();
			MetaAdicional a = Adicional(-60);
			// Adding -60 is refused, and the first error mentions the negative balance.
			Assert.False(a.Incluir("ana", B));
			Assert.Contains("saldo negativo", (string)a.Erro[0]);
			a.VolumeADD = 12.5m;
			Assert.True(a.Incluir("ana", B));
			// The accepted 12.5 goes to the ERP goal row for customer 999999 and to
			// metas_metas_add. Repeating the same addition is refused.
			Assert.False(a.Incluir("ana", B));
			Assert.Equal(12.5m, E1("SELECT [volume-add] FROM pub.[ld-metas-metas] WHERE [cod-cliente] = 999999 AND [periodo] = '2024-05-01'"));
			Assert.Equal(12.5m, Q1("SELECT VolumeADD FROM metas_metas_add"));

			MetaAdicional b = Adicional(20);
			// As with the other classes, Modificar needs Localizar first. The change then replaces
			// the ERP volume-add and the local value with 20.
			Assert.False(b.Modificar("ana", B));
			Assert.True(b.Localizar(B));
			b.VolumeADD = 20;
			Assert.True(b.Modificar("bia", B));
			Assert.Equal("20", Linhas(E("SELECT * FROM pub.[ld-metas-metas]"), "volume-add"));
			Assert.Equal(20m, Q1("SELECT VolumeADD FROM metas_metas_add"));
			// The history keeps both new volumes in the order they were written.
			Assert.Equal("12.5,20", Linhas(b.PesquisaHistorico(Mai, "IT1", "1", 2, 3, 4, 5, B), "VolumeNovo"));
			DataRow canal = b.PesquisaMetasCanal("IT1", Mai, 1, 2, 3, 4, 5, B).Tables[0].Rows[0];
			Assert.Equal(new object[] { 20m, "Item um" }, new[] { Convert.ToDecimal(canal["volumeAdd"]), canal["descItem"] });
		}

		[Fact]
		public void MetaAdicional_ExportaParaOErpEEqualizaDeVolta()
		{
			MetasDoSetor();
			MetaAdicional a = Adicional(7);
			Assert.True(a.AtualizaMetaAddCanal(Mai, "IT1", "1", "2", "3", "4", "5", 7, B));
			Assert.True(a.ExportarMetas(Mai, B));
			// After export the ERP holds both local goals, the sector row (volume 0, price 2, add
			// 7) and the customer row (volume 50, price 3, no add), ordered by customer code
			// descending.
			Assert.Equal("999999:0:2:7,10:50:3:", string.Join(",", E("SELECT * FROM pub.[ld-metas-metas] ORDER BY [cod-cliente] DESC").Rows.Cast<DataRow>()
				.Select(r => r["cod-cliente"] + ":" + r["volume"] + ":" + r["preco"] + ":" + r["volume-add"])));

			// The local row for item VELHO has no match in the ERP. After EqualizaMetaAdicional
			// only the IT1 row with 7 remains, so the local table is rebuilt from the ERP.
			L("INSERT INTO metas_metas_add VALUES (9, 9, 9, 9, 9, '2024-05-01', 'VELHO', 1)");
			Assert.True(a.EqualizaMetaAdicional(B, Mai));
			Assert.Equal(new object[] { 1, 2, 3, 4, 5, Mai, "IT1", 7m }, Q("SELECT * FROM metas_metas_add").Rows.Cast<DataRow>().Single().ItemArray);

			// An item code with an apostrophe must survive the update, export and equalize round
			// trip. The check query doubles the quote.
			Meta("1,2,3,4,5,999999", "O'X", 0, 2);
			Assert.True(a.AtualizaMetaAddCanal(Mai, "O'X", "1", "2", "3", "4", "5", 3, B));
			Assert.True(a.ExportarMetas(Mai, B));
			Assert.True(a.EqualizaMetaAdicional(B, Mai));
			Assert.Equal(3m, Q1("SELECT VolumeADD FROM metas_metas_add WHERE Item = 'O''X'"));
		}

		[Fact]
		public void MetaAdicional_CadastraItemCopiaPrecoEGuardaHistoricoDePreco()
		{
			MetasDoSetor();
			MetaAdicional a = Adicional(0);
			// Calling CadastrarMetaItem with a date nine days into Mai and with Mai itself gives
			// one channel-0 row at Mai, so the date is moved to the start of the month and a
			// repeat does not duplicate the row.
			Assert.True(a.CadastrarMetaItem(Mai.AddDays(9), "IT2", B));
			Assert.True(a.CadastrarMetaItem(Mai, "IT2", B));
			Assert.Equal(1L, Q1("SELECT COUNT(*) FROM metas_metas WHERE Item = 'IT2' AND CodCanal = 0 AND Periodo = '2024-05-01'"));

			// The sector key returns 0. For the new area-9 goal saved with price 0, the call
			// returns 2 and also writes 2 into that row.
			Assert.Equal(0m, a.PesquisaSeHaPrecoCadastrado(B));
			Meta("1,2,9,0,0,999999", "IT1", 0, 0);
			a.CodArea = "9"; a.CodSubCanal = "0"; a.CodSetor = "0";
			Assert.Equal(2m, a.PesquisaSeHaPrecoCadastrado(B));
			Assert.Equal(2m, Q1("SELECT Preco FROM metas_metas WHERE CodArea = 9"));

			Assert.True(a.InsereHistoricoMeta(DateTime.Now, Mai, "IT1", "1", "2", "3", "4", "5", 2.5m));
			Assert.Equal(2.5m, Q1("SELECT PrecoAtual FROM metas_metas_historico"));
		}

		[Fact]
		public void ItensMetaNaoValida_LocalizaReplicaEApaga()
		{
			L("INSERT INTO ldp_item VALUES ('IT1', 'Item um', 1, 75, 3, '7')", "INSERT INTO ldp_item VALUES ('IT2', 'Item dois', 1, 75, 3, '7')",
			  "INSERT INTO ldp_ld_ext_item VALUES ('IT1', 1, 1, 1)", "INSERT INTO ldp_ld_ext_item VALUES ('IT2', 1, 1, 1)",
			  "INSERT INTO ldp_ld_item_nao_trava_meta VALUES ('2024-05-01', 'IT1')", "INSERT INTO metas_periodos (Periodo) VALUES ('2024-05-01')");
			ItensMetaNaoValida i = new ItensMetaNaoValida();
			// IT1 is on the no-lock list for the period, so LocalizarItemMes returns only IT2 and
			// LocalizarItemMesNaoTrava returns only IT1.
			Assert.Equal("IT2", Linhas(i.LocalizarItemMes("A", "Z", 3, 1, 1, 1, Mai, B), "Cod"));
			Assert.Equal("IT1", Linhas(i.LocalizarItemMesNaoTrava("A", "Z", 3, 1, 1, 1, Mai, B), "Cod"));

			// Replicating to Jun writes the copied list to both the local and the ERP tables.
			Assert.True(i.ReplicarDadosMes(Mai, Jun, B));
			Assert.Equal("IT1", Q1("SELECT itCodigo FROM ldp_ld_item_nao_trava_meta WHERE dtValidade = '2024-06-01'"));
			Assert.Equal("IT1", E1("SELECT [it-codigo] FROM pub.[ld-item-nao-trava-meta] WHERE [dt-validade] = '2024-06-01'"));
			Assert.True(i.ApagarDadosReplicados(Jun, B));
			// Deleting Jun leaves the local Mai row, and the ERP table, which held only the copy,
			// becomes empty.
			Assert.Equal(1L, Q1("SELECT COUNT(*) FROM ldp_ld_item_nao_trava_meta"));
			Assert.Empty(E("SELECT * FROM pub.[ld-item-nao-trava-meta]").Rows);
			// The period prints with a two-digit day and a month without a leading zero.
			Assert.Equal("01/5/2024", Linhas(i.PesquisaPeriodos(B), "dtValidade"));
		}

		[Fact]
		public void Listas_DeEspeciesGruposCategoriasLinhasEArmazenagem()
		{
			L("INSERT INTO ldp_familia VALUES (3, 'Especie')", "INSERT INTO ldp_ld_grupo_valor VALUES (1, 'Grupo')",
			  "INSERT INTO ldp_ld_categoria_linha VALUES (2, 'Categoria', 1)", "INSERT INTO ldp_ld_linha VALUES (4, 'Linha', 1, 2)",
			  "INSERT INTO ldp_ld_despesa_armazenagem VALUES ('E1', '2024-05-01', 9.5)");
			EspecGrpCatLn e = new EspecGrpCatLn();
			ItensMetaNaoValida i = new ItensMetaNaoValida();
			// Both classes must return the same four lists, one row each, in the order species,
			// group, category, line.
			foreach (DataSet[] ds in new[] {
				new[] { e.PesquisaEspecies(B), e.PesquisaGrupos(B), e.PesquisaCategorias(1, B), e.PesquisaLinhas(1, 2, B) },
				new[] { i.PesquisaEspecies(B), i.PesquisaGrupos(B), i.PesquisaCategorias(1, B), i.PesquisaLinhas(1, 2, B) } })
				Assert.Equal("Especie,Grupo,Categoria,Linha", string.Join(",", ds.Select(d => Linhas(d, "Descricao"))));
			Assert.Equal("9.5", Linhas(new CodsArmazenagem().Pesquisa(Mai, B), "vlArmazenagem"));
		}
	}
}
