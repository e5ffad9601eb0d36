/*
 * Keeps sales-goal hierarchy records in two stores and queries them. Areas holds one record keyed
 * by area, region and channel codes; each write goes first through DbAcessoProgress to
 * pub.[ld-metas-areas] and, only if that succeeds, through DbAcesso to metas_areas. Localizar
 * loads a row into DsAreas and the properties, and Modificar refuses to run until DsAreas holds a
 * found row. Clientes links an emitente to the hierarchy codes read from ldp_ext_emitente, lists
 * linked and unlinked emitentes, and counts clients against clients with sales for a period. Both
 * classes collect messages in an ArrayList exposed as Erro and report failure by returning false
 * or null.
 */
using System;
using System.Data;
using System.Collections;
using System.Globalization;
using Util;
using dba;

namespace FENBETO
{
	/// <summary>
	/// Callers set the three code properties (and the text fields for writes) before calling a
	/// method; every method starts by clearing the error list.
	/// </summary>
	public class Areas
	{
		/// <summary>
		/// Shared scratch text; each method overwrites it before running a statement.
		/// </summary>
		private string Sql = "";
		private DbAcesso dbAcess = new DbAcesso();
		/// <summary>
		/// Holds the result of the last Localizar or Pesquisa. Validar("mod") checks it, so a
		/// Pesquisa between Localizar and Modificar changes what that check sees.
		/// </summary>
		private DataSet DsAreas = new DataSet();
		/// <summary>
		/// When the first store fails, this field is replaced by dbPro.Erro itself, so from then on
		/// Erro and later Clear calls work on that list object.
		/// </summary>
		private ArrayList Erros = new ArrayList();
		private Funcoes Funcoes = new Funcoes();

		/// <summary>
		/// Runs Validar("add"), then the first insert, then the second; if the second insert fails,
		/// the method returns false with the first insert already done.
		/// </summary>
		public bool Incluir(string Banco)
		{
			Erros.Clear();

			if (!Validar("add", Banco)) return false;

			// Codes go into the text unquoted, which relies on Validar having checked that all
			// three parse as integers; text fields pass through Aspas, so ab'c becomes ab''c.
			Sql = "INSERT INTO pub.[ld-metas-areas] ([cod-area],[cod-regiao], [cod-canal],[descricao],[responsavel],[situacao]) "
				+ " VALUES (" + CodArea + "," + CodRegiao + "," + CodCanal + ",'" + Aspas(Descricao) + "','" + Aspas(Responsavel) + "','" + Aspas(Situacao) + "' )";
			DbAcessoProgress dbPro = new DbAcessoProgress("ems2espe", false, true, Banco);  
			dbPro.Update(Sql, "ems2espe", Banco);

			// A non-empty error list from the first store stops the method before metas_areas is
			// touched.
			if (dbPro.Erro.Count > 0)
			{
				Erros = dbPro.Erro;
				return false;
			}

			// The second store takes the same values as named parameters, so no quote doubling is
			// applied here.
			Sql = "INSERT INTO metas_areas (CodArea,CodRegiao,CodCanal,Descricao,Situacao,Responsavel) " +
				"     VALUES       " +
				"      (@CodArea,@CodRegiao,@CodCanal,@Descricao,@Situacao,@Responsavel) ";
			dbAcess.addParam("@CodArea", CodArea);
			dbAcess.addParam("@CodRegiao", CodRegiao);
			dbAcess.addParam("@CodCanal", CodCanal);
			dbAcess.addParam("@Descricao", Descricao);
			dbAcess.addParam("@Situacao", Situacao);
			dbAcess.addParam("@Responsavel", Responsavel);
			dbAcess.execQueryUpdate(Sql, Banco);

			// Only the first message from DbAcesso is kept, prefixed with the method name.
			if (dbAcess.Erros.Count > 0)
			{
				Erros.Add("Areas.Incluir: " + dbAcess.Erros[0].ToString());
				return false;
			}

			return true;
		}
		
		/// <summary>
		/// Only descricao, responsavel and situacao change; the three codes pick the row. Localizar
		/// must have found a row first, since Validar("mod") checks DsAreas.
		/// </summary>
		public bool Modificar(string Banco)
		{
			Erros.Clear();

			if (!Validar("mod", Banco)) return false;

			Sql = "UPDATE pub.[ld-metas-areas] SET "
				+ "  [descricao]='" + Aspas(Descricao) + "', [responsavel]='" + Aspas(Responsavel) + "', "
				+ "  [situacao]='" + Aspas(Situacao) + "' "
				+ " WHERE [cod-area]=" + CodArea + "" 
				+ "    AND [cod-regiao]=" + CodRegiao + ""
				+ "    AND [cod-canal]=" + CodCanal + ""
				+ " ";
			DbAcessoProgress dbPro = new DbAcessoProgress("ems2espe", false, true, Banco);  
			dbPro.Update(Sql, "ems2espe", Banco);

			if (dbPro.Erro.Count > 0)
			{
				Erros = dbPro.Erro;
				return false;
			}

			Sql = "UPDATE metas_areas SET Descricao=@Descricao" +
				",Situacao=@Situacao" +
				",Responsavel=@Responsavel" +
				"  WHERE CodArea=@CodArea AND CodRegiao=@CodRegiao AND CodCanal=@CodCanal";
			dbAcess.addParam("@CodArea", CodArea);
			dbAcess.addParam("@CodRegiao", CodRegiao);
			dbAcess.addParam("@CodCanal", CodCanal);
			dbAcess.addParam("@Descricao", Descricao);
			dbAcess.addParam("@Situacao", Situacao);
			dbAcess.addParam("@Responsavel", Responsavel);
			dbAcess.execQueryUpdate(Sql, Banco);

			if (dbAcess.Erros.Count > 0)
			{
				Erros.Add("Areas.Modificar: " + dbAcess.Erros[0].ToString());
				return false;
			}

			return true;
		}

		/// <summary>
		/// Validar("del") only checks that the codes are numeric, so no existence check runs;
		/// deleting an absent key is left to the stores.
		/// </summary>
		public bool Excluir(string Banco)
		{
			Erros.Clear();

			if (!Validar("del", Banco)) return false;

			Sql = "DELETE pub.[ld-metas-areas] "
				+ " WHERE [cod-area]=" + CodArea + "" 
				+ "    AND [cod-regiao]=" + CodRegiao + ""
				+ "    AND [cod-canal]=" + CodCanal + ""
				+ " ";
			DbAcessoProgress dbPro = new DbAcessoProgress("ems2espe", false, true, Banco);  
			dbPro.Update(Sql, "ems2espe", Banco);

			if (dbPro.Erro.Count > 0)
			{
				Erros = dbPro.Erro;
				return false;
			}

			// Same two-step order as Incluir: the first store is deleted before metas_areas.
			Sql = " DELETE FROM metas_areas " +
				" WHERE CodArea=@CodArea AND CodRegiao=@CodRegiao AND CodCanal=@CodCanal ";
			dbAcess.addParam("@CodArea", CodArea);
			dbAcess.addParam("@CodRegiao", CodRegiao);
			dbAcess.addParam("@CodCanal", CodCanal);
			dbAcess.execQueryUpdate(Sql, Banco);

			if (dbAcess.Erros.Count > 0)
			{
				Erros.Add("Areas.Excluir: " + dbAcess.Erros[0].ToString());
				return false;
			}

			return true;
		}

		/// <summary>
		/// Status "add" adds a duplicate check and "mod" a loaded-row check; "del" or any other
		/// value gets only the numeric-code check.
		/// </summary>
		private bool Validar(string Status, string Banco)
		{
			Erros.Clear();

			if (!CodigosNumericos("Areas.Validar")) return false;

			// Two checks separate "Localizar never ran" (no table in DsAreas) from "Localizar ran
			// but found nothing" (empty table).
			if (Status == "mod") {
				if (DsAreas.Tables.Count == 0)
				{
					Erros.Add("Areas.Validar: O Metodo Localizar deve ser executado antes do Modificar");
					return false;
				}

				if (DsAreas.Tables[0].Rows.Count == 0)
				{
					Erros.Add("Areas.Validar: Areas nao encontrado");
					return false;
				}
			}

			// Duplicates are looked for only in metas_areas, not in the first store.
			if (Status == "add") {
				Sql = "SELECT CodArea FROM metas_areas " +
					" WHERE CodArea=" + CodArea +
					"   AND CodRegiao=" + CodRegiao +
					"    AND CodCanal=" + CodCanal +
					" "; 
				DataSet tbAreas = dbAcess.execSql(Sql, Banco);

				if (dbAcess.Erros.Count > 0)
				{
					Erros = dbAcess.Erros;
					return false;
				}
			
				// A row with the same three codes means the key exists, so the insert is refused.
				if (tbAreas.Tables[0].Rows.Count > 0)
				{
					Erros.Add("Areas.Validar: Areas ja cadastrado");
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// On success the properties are overwritten with the stored row, so any text fields set
		/// earlier are replaced.
		/// </summary>
		public bool Localizar(string Banco)
		{
			Erros.Clear();

			if (!CodigosNumericos("Areas.Localizar")) return false;

			Sql = "SELECT * FROM metas_areas " +
				" WHERE CodArea=" + CodArea +
				"   AND CodRegiao=" + CodRegiao +
				"    AND CodCanal=" + CodCanal +
				" "; 
			DsAreas = dbAcess.execSql(Sql, Banco);

			if (dbAcess.Erros.Count > 0)
			{
				Erros.Add("Areas.Localizar: " + dbAcess.Erros[0].ToString());
				return false;
			}

			if (!CarregaAtributos()) return false;

			return true;
		}

		/// <summary>
		/// Lists a region and channel's areas. With mostraBranco "S" a blank row of zeros and
		/// situacao 'S' is put in front through UNION, so SELECT * must give the same six columns.
		/// </summary>
		public DataSet Pesquisa(int Canal, int Regiao, string ativo, string mostraBranco, string Banco)
		{
			Erros.Clear();

			if (mostraBranco == "S")
			{
				Sql = "SELECT 0 as codcanal, 0 as codregiao, 0 as codarea, " +
					"                       '' as Descricao, '' as responsavel, 'S' as situacao UNION    ";
			}
			else
			{
				Sql = "";
			}

			Sql = Sql +
				"SELECT * FROM metas_areas " +
				" WHERE CodRegiao=" + Regiao.ToString() +
				"    AND CodCanal=" + Canal.ToString() +
				" "; 
		
			// Any ativo other than "S" or "N", such as "" or null, leaves situacao unfiltered. The
			// clause is appended last, so it filters the second SELECT only, never the blank row.
			if (ativo == "S" || ativo == "N")
			{
				Sql = Sql + " AND Situacao = '" + ativo + "' ";
			}
		
			DsAreas = dbAcess.execSql(Sql, Banco);

			if (dbAcess.Erros.Count > 0)
			{
				Erros.Add("Areas.Pesquisa: " + dbAcess.Erros[0].ToString());
				// A failed query returns null, not an empty DataSet, so callers must check for it.
				return null;
			}
			return DsAreas;
		}

		public string CodArea { get { return _CodArea; } set { _CodArea = value; } }
		public string CodRegiao { get { return _CodRegiao; } set { _CodRegiao = value; } }
		public string CodCanal { get { return _CodCanal; } set { _CodCanal = value; } }
		public string Descricao { get { return _Descricao; } set { _Descricao = value; } }
		public string Responsavel { get { return _Responsavel; } set { _Responsavel = value; } }
		public string Situacao { get { return _Situacao; } set { _Situacao = value; } }
		/// <summary>
		/// Exposes the same list the methods fill; setting it replaces the list they write to.
		/// </summary>
		public ArrayList Erro { get { return Erros; } set { Erros = value; } }

		private string _CodArea = "";
		private string _CodRegiao = "";
		private string _CodCanal = "";
		private string _Descricao = "";
		private string _Responsavel = "";
		/// <summary>
		/// A new Areas starts with situacao "N" unless the caller sets it.
		/// </summary>
		private string _Situacao = "N";

		/// <summary>
		/// A null value is returned as null; C# string concatenation then treats it as empty,
		/// giving '' in the SQL.
		/// </summary>
		private static string Aspas(string valor)
		{
			return valor == null ? valor : valor.Replace("'", "''");
		}

		/// <summary>
		/// NumberStyles.Integer allows surrounding blanks and a leading sign, so " 3" and "-5" pass
		/// while "", null or "1.5" fail and add one message naming the caller.
		/// </summary>
		private bool CodigosNumericos(string Metodo)
		{
			int n;
			if (int.TryParse(CodArea, NumberStyles.Integer, CultureInfo.InvariantCulture, out n)
				&& int.TryParse(CodRegiao, NumberStyles.Integer, CultureInfo.InvariantCulture, out n)
				&& int.TryParse(CodCanal, NumberStyles.Integer, CultureInfo.InvariantCulture, out n))
			{
				return true;
			}
			Erros.Add(Metodo + ": Codigo de area, regiao ou canal invalido");
			return false;
		}

		/// <summary>
		/// Copies the first row of the first table into the properties; further rows are ignored.
		/// </summary>
		private bool CarregaAtributos()
		{
			if (DsAreas.Tables.Count == 0)
			{
				Erros.Add("Areas.CarregaAtributos: Nenhum registro foi encontrado");
				return false;
			}

			if (DsAreas.Tables[0].Rows.Count == 0)
			{
				Erros.Add("Areas.CarregaAtributos: Nenhum registro foi encontrado");
				return false;
			}

			// A missing column makes the DataRow indexer throw; the exception is turned into a
			// message and false.
			try
			{
				CodArea = Funcoes.getString(DsAreas.Tables[0].Rows[0]["CodArea"]);
				CodRegiao = Funcoes.getString(DsAreas.Tables[0].Rows[0]["CodRegiao"]);
				CodCanal = Funcoes.getString(DsAreas.Tables[0].Rows[0]["CodCanal"]);
				Descricao = Funcoes.getString(DsAreas.Tables[0].Rows[0]["Descricao"]);
				Responsavel = Funcoes.getString(DsAreas.Tables[0].Rows[0]["Responsavel"]);
				Situacao = Funcoes.getString(DsAreas.Tables[0].Rows[0]["Situacao"]);
			}
			catch (Exception e)
			{
				Erros.Add("Areas.CarregaAtributos: " + e.Message);
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// Links emitentes to the channel, region, area, subchannel and sector codes stored in
	/// metas_clientes.
	/// </summary>
	public class Clientes
	{
		private string Sql = "";
		private DbAcesso dbAcess = new DbAcesso();
		private DataSet DsClientes = new DataSet();
		private ArrayList Erros = new ArrayList();
		private Funcoes Funcoes = new Funcoes();

		/// <summary>
		/// Reads the emitente's codes from ldp_ext_emitente, copies them into the properties and
		/// hands off to the protected overload, which does the insert.
		/// </summary>
		public bool Incluir(int emitente, string Banco)
		{
			DsClientes = new DataSet();
			Erros.Clear();

			//buscando os dados para inclusao do cliente
			if (emitente == 0){
				// Goes through the Erro property, which is the same list as Erros.
				Erro.Add("Emitente não encontrado");
				return false;
			}
			Sql = "SELECT * FROM ldp_ext_emitente WHERE codEmitente=" + emitente;
			DsClientes = dbAcess.execSql(Sql, Banco);

			if (dbAcess.Erros.Count > 0)
			{
				Erros.Add("Clientes.Incluir: " + dbAcess.Erros[0].ToString());
				return false;
			}

			// The row must exist in ldp_ext_emitente; an emitente without that row cannot be
			// linked.
			if (DsClientes.Tables[0].Rows.Count == 0) 
			{
				Erros.Add("Clientes.Incluir: Ext Emitente não encontrado");
				return false;
			}

			//incluindo cliente
			CodCliente = emitente;
			// ToString on a DBNull column gives an empty string, so a null code is stored as "".
			CodCanal = DsClientes.Tables[0].Rows[0]["codcanal"].ToString();
			CodRegiao = DsClientes.Tables[0].Rows[0]["codregiao"].ToString();
			CodArea = DsClientes.Tables[0].Rows[0]["codarea"].ToString();
			CodSubCanal = DsClientes.Tables[0].Rows[0]["codsubcanal"].ToString();
			CodSetor = DsClientes.Tables[0].Rows[0]["codsetor"].ToString();
			return Incluir(Banco);
		}

		//não excluir
		//para ser usado apenas interno
		protected bool Incluir(string Banco)
		{
			Erros.Clear();

			Sql = "INSERT INTO metas_clientes (CodSetor,CodSubCanal,CodArea,CodRegiao,CodCanal,CodCliente) " +
				"     VALUES                " +
				"      (@CodSetor,@CodSubCanal,@CodArea,@CodRegiao,@CodCanal,@CodCliente) ";
			dbAcess.addParam("@CodSetor", CodSetor);
			dbAcess.addParam("@CodSubCanal", CodSubCanal);
			dbAcess.addParam("@CodArea", CodArea);
			dbAcess.addParam("@CodRegiao", CodRegiao);
			dbAcess.addParam("@CodCanal", CodCanal);
			dbAcess.addParam("@CodCliente", CodCliente);
			dbAcess.execQueryUpdate(Sql, Banco);

			if (dbAcess.Erros.Count > 0)
			{
				Erros.Add("Clientes.Incluir: " + dbAcess.Erros[0].ToString());
				return false;
			}

			return true;
		}

		/// <summary>
		/// Removes every metas_clientes row for CodCliente, whatever its hierarchy codes.
		/// </summary>
		public bool Excluir(string Banco)
		{
			Erros.Clear();

			Sql = " DELETE FROM metas_clientes " +
				" WHERE CodCliente=@CodCliente ";
			dbAcess.addParam("@CodCliente", CodCliente);
			dbAcess.execQueryUpdate(Sql, Banco);

			if (dbAcess.Erros.Count > 0)
			{
				Erros.Add("Clientes.Excluir: " + dbAcess.Erros[0].ToString());
				return false;
			}

			return true;
		}

		/// <summary>
		/// Needs a code or a name. When both are given, the code wins and the name is ignored.
		/// </summary>
		public DataSet ConsultaClientesNaoVinculados(int codigo, string desc, string Banco)
		{
			Erros.Clear();

			if (codigo == 0 && (desc == null || desc == ""))
			{
				Erros.Add("Nenhum filtro informado");
				return null;
			}

			// The subquery collects emitentes that have both an ext row and a metas_clientes row;
			// the outer query keeps the rest, leaving out code 0.
			Sql = " SELECT codEmitente, cgc, nomeAbrev, nomeEmit FROM ldp_emitente " +
				"          WHERE codEmitente not in " +
				"                                                    (SELECT e.CodEmitente FROM ldp_emitente e " +
				"                                                     INNER JOIN ldp_ext_emitente ext" +
				"                                                 ON e.codEmitente = ext.CodEmitente " +
				"                                      INNER JOIN metas_clientes m" +
				"                                                 ON m.codCliente = e.codEmitente) " +
				"                       AND codEmitente <> 0 " + 
				"           ";

			if (codigo != 0)
			{
				Sql = Sql + " AND codEmitente=" + codigo.ToString();
			}
			else if (desc != null && desc != "")
			{
				// Quotes are doubled, but % and _ in desc still act as LIKE wildcards.
				Sql = Sql + " AND nomeEmit like '%" + desc.Replace("'", "''") + "%' ";
			}

			DsClientes = dbAcess.execSql(Sql, Banco);

			if (dbAcess.Erros.Count > 0)
			{
				Erros.Add("Clientes.ConsultaRepresentantesNaoVinculados: " + dbAcess.Erros[0].ToString());
				return null;
			}
			return DsClientes;
		}

		/// <summary>
		/// Mirror of the unlinked query: only emitentes with an ext row and at least one
		/// metas_clientes row, with the same code-over-name rule.
		/// </summary>
		public DataSet ConsultaClientesVinculados(int codigo, string desc, string Banco)
		{
			Erros.Clear();

			if (codigo == 0 && (desc == null || desc == ""))
			{
				Erros.Add("Nenhum filtro informado");
				return null;
			}

			Sql = "SELECT e.CodEmitente, e.cgc, e.nomeAbrev, e.nomeEmit FROM ldp_emitente e " +
				"                                                    INNER JOIN ldp_ext_emitente ext" +
				"                                                 ON e.codEmitente = ext.CodEmitente " +
				"                                      INNER JOIN metas_clientes m" +
				"                                                 ON m.codCliente = e.codEmitente" +
				"                       WHERE e.codEmitente <> 0 " +
				"           ";


			if (codigo != 0)
			{
				Sql = Sql + " AND e.codEmitente=" + codigo.ToString();
			}
			else if (desc != null && desc != "")
			{
				Sql = Sql + " AND e.nomeEmit like '%" + desc.Replace("'", "''") + "%' ";
			}

			DsClientes = dbAcess.execSql(Sql, Banco);

			if (dbAcess.Erros.Count > 0)
			{
				Erros.Add("Clientes.ConsultaRepresentantesNaoVinculados: " + dbAcess.Erros[0].ToString());
				return null;
			}
			return DsClientes;
		}

		/// <summary>
		/// All five codes must match exactly. An optional blank row comes first through UNION, so
		/// c.* plus descricao must give its seven columns.
		/// </summary>
		public DataSet Pesquisar(int canal, int regiao, int area, int subcanal, int setor, string mostraBranco, string Banco)
		{
			Erros.Clear();

			if (mostraBranco == "S")
			{
				Sql = "SELECT 0 as codcanal, 0 as codregiao, 0 as codarea, 0 as codsubcanal, " +
					"       0 as codsetor, 0 as codcliente,'' as Descricao UNION ";
			}
			else
			{
				Sql = "";
			}

			// The left join keeps links whose codCliente has no emitente, such as 0, and labels
			// them 'GERAL'.
			Sql = Sql +
				"SELECT c.*, isnull(e.nomeAbrev,'GERAL') as  descricao FROM metas_clientes c " +
				"         LEFT OUTER JOIN ldp_emitente e" +
				"                ON e.codEmitente = c.codCliente " +
				"    WHERE c.CodSetor=" + setor.ToString() +
				"   AND c.CodSubCanal=" + subcanal.ToString() +
				"   AND c.CodArea=" + area.ToString() +
				"   AND c.CodRegiao=" + regiao.ToString() +
				"   AND c.CodCanal=" + canal.ToString() +
				"   ";

			DsClientes = dbAcess.execSql(Sql, Banco);

			if (dbAcess.Erros.Count > 0)
			{
				Erros.Add("Clientes.Localizar: " + dbAcess.Erros[0].ToString());
				return null;
			}
			return DsClientes;
		}

		/// <summary>
		/// Returns one row with qtCliente (ext rows in scope) and qtClienteVenda (distinct clients
		/// with statistics for the period and item). The first zero code, from channel down to
		/// sector, sets the scope; for example canal=3, regiao=0 filters on CodCanal = 3 only.
		/// </summary>
		public DataSet PesquisarEstatistica(int canal, int regiao, int area, int subcanal, int setor, int cliente, DateTime periodo, string item, string Banco)
		{
			Erros.Clear();

			// Only quotes are doubled; a null item concatenates as empty, so the filter becomes
			// Item = ''.
			if (item != null)
			{
				item = item.Replace("'", "''");
			}

			// With no channel the counts are constant zeros and no table is read.
			if (canal == 0)
			{
				Sql = "SELECT 0 as qtCliente,0 as qtClienteVenda";
			}
			else if (regiao == 0)
			{
				Sql = "SELECT * FROM " +
					" (SELECT COUNT(*) as qtCliente FROM ldp_ext_emitente " +
					"   WHERE CodCanal = " + canal.ToString() +
					"    ) qtd, " +
					" (SELECT COUNT(distinct CodCliente) as qtClienteVenda FROM metas_estatisticas " +
					"   WHERE Periodo = '" + Funcoes.getDataSql(periodo) + "' " +
					"     AND Item = '" + item + "' " +
					"     AND CodCanal = " + canal.ToString() +
					"    ) venda";
			}
			else if (area == 0)
			{
				// Each deeper branch adds one more code to both subqueries, keeping the client
				// count and the sales count on the same scope.
				Sql = "SELECT * FROM " +
					" (SELECT COUNT(*) as qtCliente FROM ldp_ext_emitente " +
					"   WHERE CodCanal = " + canal.ToString() + 
					"     AND CodRegiao = " + regiao.ToString() + 
					"    ) qtd, " +
					" (SELECT COUNT(distinct CodCliente) as qtClienteVenda FROM metas_estatisticas " +
					"   WHERE Periodo = '" + Funcoes.getDataSql(periodo) + "' " +
					"     AND Item = '" + item + "' " +
					"     AND CodCanal = " + canal.ToString() +
					"     AND CodRegiao = " + regiao.ToString() +
					"    ) venda";
			}
			else if (subcanal == 0)
			{
				Sql = "SELECT * FROM " +
					" (SELECT COUNT(*) as qtCliente FROM ldp_ext_emitente " +
					"   WHERE CodCanal = " + canal.ToString() + 
					"     AND CodRegiao = " + regiao.ToString() + 
					"     AND CodArea = " + area.ToString() +
					"    ) qtd, " +
					" (SELECT COUNT(distinct CodCliente) as qtClienteVenda FROM metas_estatisticas " +
					"   WHERE Periodo = '" + Funcoes.getDataSql(periodo) + "' " +
					"     AND Item = '" + item + "' " +
					"     AND CodCanal = " + canal.ToString() +
					"     AND CodRegiao = " + regiao.ToString() +
					"     AND CodArea = " + area.ToString() +
					"    ) venda";
			}
			else if (setor == 0)
			{
				Sql = "SELECT * FROM " +
					" (SELECT COUNT(*) as qtCliente FROM ldp_ext_emitente " +
					"   WHERE CodCanal = " + canal.ToString() +
					"     AND CodRegiao = " + regiao.ToString() +
					"     AND CodArea = " + area.ToString() +
					"     AND CodSubCanal = " + subcanal.ToString() +
					"    ) qtd, " +
					" (SELECT COUNT(distinct CodCliente) as qtClienteVenda FROM metas_estatisticas " +
					"   WHERE Periodo = '" + Funcoes.getDataSql(periodo) + "' " +
					"     AND Item = '" + item + "' " +
					"     AND CodCanal = " + canal.ToString() +
					"     AND CodRegiao = " + regiao.ToString() +
					"     AND CodArea = " + area.ToString() +
					"     AND CodSubCanal = " + subcanal.ToString() +
					"    ) venda";
			}
			else if (cliente == 0 || cliente == 999999)
			{
				Sql = "SELECT * FROM " +
					" (SELECT COUNT(*) as qtCliente FROM ldp_ext_emitente " +
					"   WHERE CodCanal = " + canal.ToString() +
					"     AND CodRegiao = " + regiao.ToString() +
					"     AND CodArea = " + area.ToString() +
					"     AND CodSubCanal = " + subcanal.ToString() +
					"     AND CodSetor = " + setor.ToString() +
					"    ) qtd, " +
					" (SELECT COUNT(distinct CodCliente) as qtClienteVenda FROM metas_estatisticas " +
					"   WHERE Periodo = '" + Funcoes.getDataSql(periodo) + "' " +
					"     AND Item = '" + item + "' " +
					"     AND CodCanal = " + canal.ToString() +
					"     AND CodRegiao = " + regiao.ToString() +
					"     AND CodArea = " + area.ToString() +
					"     AND CodSubCanal = " + subcanal.ToString() +
					"     AND CodSetor = " + setor.ToString() +
					"    ) venda";
			}
			else
			{
				// The two one-row subqueries are joined with a comma, so the result is their
				// single combined row.
				Sql = "SELECT * FROM " +
					" (SELECT COUNT(*) as qtCliente FROM ldp_ext_emitente " +
					"   WHERE CodCanal = " + canal.ToString() +
					"     AND CodRegiao = " + regiao.ToString() +
					"     AND CodArea = " + area.ToString() +
					"     AND CodSubCanal = " + subcanal.ToString() +
					"     AND CodSetor = " + setor.ToString() +
					"     AND CodEmitente = " + cliente.ToString() +
					"    ) qtd, " +
					" (SELECT COUNT(distinct CodCliente) as qtClienteVenda FROM metas_estatisticas " +
					"   WHERE Periodo = '" + Funcoes.getDataSql(periodo) + "' " +
					"     AND Item = '" + item + "' " +
					"     AND CodCanal = " + canal.ToString() +
					"     AND CodRegiao = " + regiao.ToString() +
					"     AND CodArea = " + area.ToString() +
					"     AND CodSubCanal = " + subcanal.ToString() +
					"     AND CodSetor = " + setor.ToString() +
					"     AND CodCliente = " + cliente.ToString() +
					"    ) venda";
			}

			DsClientes = dbAcess.execSql(Sql, Banco);

			if (dbAcess.Erros.Count > 0)
			{
				Erros.Add("Clientes.Pesquisar: " + dbAcess.Erros[0].ToString());
				return null;
			}
			return DsClientes;
		}


		public string CodSetor { get { return _CodSetor; } set { _CodSetor = value; } }
		public string CodSubCanal { get { return _CodSubCanal; } set { _CodSubCanal = value; } }
		public string CodArea { get { return _CodArea; } set { _CodArea = value; } }
		public string CodRegiao { get { return _CodRegiao; } set { _CodRegiao = value; } }
		public string CodCanal { get { return _CodCanal; } set { _CodCanal = value; } }
		/// <summary>
		/// The only numeric code property; 0 is the unset value, and the int overload of Incluir
		/// rejects it.
		/// </summary>
		public int CodCliente { get { return _CodCliente; } set { _CodCliente = value; } }
		public ArrayList Erro { get { return Erros; } set { Erros = value; } }

		private string _CodSetor = "";
		private string _CodSubCanal = "";
		private string _CodArea = "";
		private string _CodRegiao = "";
		private string _CodCanal = "";
		private int _CodCliente = 0;
	}
}
