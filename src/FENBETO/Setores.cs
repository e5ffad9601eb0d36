/*
 * Keeps sector records in two stores: a Progress table, pub.[ld-metas-setores], reached through a
 * new DbAcessoProgress per call, and metas_setores, reached through the object's DbAcesso;
 * representative links are kept the same way in ld-metas-repres-setor and metas_repres_setor. Each
 * write runs the Progress statement first and runs the DbAcesso statement only if the first
 * reported no error. A sector is identified by five code strings that ValidarCodigos requires to
 * parse as whole numbers, since they are written straight into SQL text without quotes. Modificar
 * needs a prior Localizar, and the query methods also store their results in DsSetores, which that
 * check reads.
 */
using System;
using System.Collections;
using System.Data;
using dba;
using Util;

namespace FENBETO {
	public class Setores {
		private string Sql = "";
		private DbAcesso dbAcess = new DbAcesso();
		private DataSet DsSetores = new DataSet();
		private ArrayList Erros = new ArrayList();
		private Funcoes Funcoes = new Funcoes();
		private String _CodSetor = "";
		private String _CodSubCanal = "";
		private String _CodArea = "";
		private String _CodRegiao = "";
		private String _CodCanal = "";
		private String _Descricao = "";
		private String _Responsavel = "";
		/// <summary>
		/// Starts at "N"; Pesquisar filters on "S" or "N" only.
		/// </summary>
		private String _Situacao = "N";

		#region Metodos
		public bool Incluir( string Banco ) {
			Erros.Clear();
			DbAcessoProgress dbAcPro;
			bool Ret = this.Validar( "add", Banco );
			if ( !Ret ) {
				return false;
			}
			dbAcPro = new DbAcessoProgress( "ems2espe", false, true, Banco );
			// Codes go in unquoted, relying on ValidarCodigos having passed; text fields are
			// quoted after TextoSql doubles any single quote.
			Sql = "INSERT INTO pub.[ld-metas-setores] ([cod-setor],[cod-sub-canal],[cod-area],[cod-regiao],[cod-canal],[descricao],[responsavel],[situacao])  VALUES (" +
								this.CodSetor + "," +
							    this.CodSubCanal + "," +
								this.CodArea + "," +
							    this.CodRegiao + "," +
								this.CodCanal + ",'" +
								TextoSql( this.Descricao ) + "','" +
								TextoSql( this.Responsavel ) + "','" +
								TextoSql( this.Situacao ) + "' )";
			dbAcPro.Update( Sql, "ems2espe", Banco );
			Ret = dbAcPro.Erro.Count <= 0;
			if ( !Ret ) {
				// The Progress error list becomes Erro as is, and the DbAcesso insert is skipped.
				Erros = dbAcPro.Erro;
				return false;
			}
            
			// Same record written again to metas_setores, this time with named parameters.
			Sql = "INSERT INTO metas_setores (CodSetor,CodSubCanal,CodArea,CodRegiao,CodCanal,Descricao,Situacao,Responsavel)      VALUES               (@CodSetor,@CodSubCanal,@CodArea,@CodRegiao,@CodCanal,@Descricao,@Situacao,@Responsavel) ";
			dbAcess.addParam( "@CodSetor", this.CodSetor );
			dbAcess.addParam( "@CodSubCanal", this.CodSubCanal );
			dbAcess.addParam( "@CodArea", this.CodArea );
			dbAcess.addParam( "@CodRegiao", this.CodRegiao );
			dbAcess.addParam( "@CodCanal", this.CodCanal );
			dbAcess.addParam( "@Descricao", this.Descricao );
			dbAcess.addParam( "@Situacao", this.Situacao );
			dbAcess.addParam( "@Responsavel", this.Responsavel );
			dbAcess.execQueryUpdate( Sql, Banco );
			Ret = dbAcess.Erros.Count <= 0;
			if ( !Ret ) {
				Erros.Add( "Setores.Incluir: " + dbAcess.Erros[0].ToString() );
				return false;
			}

			return true;
		}

		public bool Modificar( string Banco ) {
			Erros.Clear();
			DbAcessoProgress dbAcPro;
			bool Ret = this.Validar( "mod", Banco );
			if ( !Ret ) {
				return false;
			}
			dbAcPro = new DbAcessoProgress( "ems2espe", false, true, Banco );
			// Only the three text columns change; the five codes form the WHERE key, so a sector's
			// codes cannot be changed through Modificar.
			Sql =  "UPDATE pub.[ld-metas-setores] SET  " +
							"[descricao]='" + TextoSql( this.Descricao ) + "', " +
							"[responsavel]='" + TextoSql( this.Responsavel ) + "',  " +
							"[situacao]='" + TextoSql( this.Situacao ) + "'  " +
							"WHERE [cod-setor]=" + this.CodSetor + "    AND [cod-sub-canal]=" + this.CodSubCanal + "    AND [cod-area]=" + this.CodArea + "    AND [cod-regiao]=" + this.CodRegiao + "    AND [cod-canal]=" + this.CodCanal + " ";
			dbAcPro.Update( Sql, "ems2espe", Banco );
			Ret = dbAcPro.Erro.Count <= 0;
			if ( !Ret ) {
				Erros = dbAcPro.Erro;
				return false;
			}
			
			// Mirrors the Progress update against metas_setores using the same five-code key.
			Sql = "UPDATE metas_setores SET Descricao=@Descricao,Situacao=@Situacao,Responsavel=@Responsavel  WHERE CodSetor=@CodSetor AND CodSubCanal=@CodSubCanal AND CodArea=@CodArea AND CodRegiao=@CodRegiao AND CodCanal=@CodCanal ";
			dbAcess.addParam( "@CodSetor", this.CodSetor );
			dbAcess.addParam( "@CodSubCanal", this.CodSubCanal );
			dbAcess.addParam( "@CodArea", this.CodArea );
			dbAcess.addParam( "@CodRegiao", this.CodRegiao );
			dbAcess.addParam( "@CodCanal", this.CodCanal );
			dbAcess.addParam( "@Descricao", this.Descricao );
			dbAcess.addParam( "@Situacao", this.Situacao );
			dbAcess.addParam( "@Responsavel", this.Responsavel );
			dbAcess.execQueryUpdate( Sql, Banco );
			Ret = dbAcess.Erros.Count <= 0;
			if ( !Ret ) {
				Erros.Add( "Setores.Modificar: " + dbAcess.Erros[0].ToString() );
				return false;
			}

			return true;
		}

		public bool Excluir( string Banco ) {
			Erros.Clear();
			DbAcessoProgress dbAcPro;
			// "del" only checks the codes, so no Localizar is needed before deleting.
			bool Ret = this.Validar( "del", Banco );
			if ( !Ret ) {
				return false;
			}
			dbAcPro = new DbAcessoProgress( "ems2espe", false, true, Banco );
			Sql =   "DELETE pub.[ld-metas-setores]  " +
							"WHERE [cod-setor]=" + this.CodSetor + "    AND [cod-sub-canal]=" + this.CodSubCanal + "    AND [cod-area]=" + this.CodArea + "    AND [cod-regiao]=" + this.CodRegiao + "    AND [cod-canal]=" + this.CodCanal + " ";
			dbAcPro.Update( Sql, "ems2espe", Banco );
			Ret = dbAcPro.Erro.Count <= 0;
			if ( !Ret ) {
				Erros = dbAcPro.Erro;
				return false;
			}

			Sql = 	" DELETE FROM metas_setores" +
					"  WHERE CodSetor=@CodSetor" +
					" AND CodSubCanal=@CodSubCanal" +
					" AND CodArea=@CodArea" +
					" AND CodRegiao=@CodRegiao" +
					" AND CodCanal=@CodCanal " ;
			// Parameters are added in a different order from the WHERE clause; they are matched by
			// name.
			dbAcess.addParam( "@CodSetor", this.CodSetor );
			dbAcess.addParam( "@CodCanal", this.CodCanal );
			dbAcess.addParam( "@CodArea", this.CodArea );
			dbAcess.addParam( "@CodRegiao", this.CodRegiao );
			dbAcess.addParam( "@CodSubCanal", this.CodSubCanal );
			dbAcess.execQueryUpdate( Sql, Banco );
			Ret = dbAcess.Erros.Count <= 0;
			if ( !Ret ) {
				Erros.Add( "Setores.Excluir: " + dbAcess.Erros[0].ToString() );
				return false;
			}

			return true;
		}

		public bool IncluirRepres( int codRep, string Banco ) {
			Erros.Clear();
			// No Validar here: there is no check for an existing link or a prior Localizar, only
			// that the five codes are numeric.
			if ( !this.ValidarCodigos( "Setores.IncluirRepres" ) ) {
				return false;
			}
			DbAcessoProgress dbAcPro = new DbAcessoProgress( "ems2espe", false, true, Banco );
			// codRep is an int, so its text is digits only and goes in unquoted like the codes.
			Sql = 	"INSERT INTO pub.[ld-metas-repres-setor] ([cod-canal],[cod-regiao],[cod-area],[cod-sub-canal],[cod-setor],[cod-rep])  VALUES (" +
							this.CodCanal + "," +
							this.CodRegiao + "," +
							this.CodArea + "," +
							this.CodSubCanal + "," +
							this.CodSetor + "," +
							codRep.ToString() + " )";
			dbAcPro.Update( Sql, "ems2espe", Banco );
			bool Ret = dbAcPro.Erro.Count <= 0;
			if ( !Ret ) {
				Erros = dbAcPro.Erro;
				return false;
			}
           
			Sql =	"INSERT INTO metas_repres_setor (CodSetor,CodSubCanal,CodArea,CodRegiao,CodCanal,CodRep)" +
					"      VALUES                    (@CodSetor,@CodSubCanal,@CodArea,@CodRegiao,@CodCanal,@CodRep) ";
			dbAcess.addParam( "@CodSetor", this.CodSetor );
			dbAcess.addParam( "@CodSubCanal", this.CodSubCanal );
			dbAcess.addParam( "@CodArea", this.CodArea );
			dbAcess.addParam( "@CodRegiao", this.CodRegiao );
			dbAcess.addParam( "@CodCanal", this.CodCanal );
			dbAcess.addParam( "@CodRep", codRep );
			dbAcess.execQueryUpdate( Sql, Banco );
			Ret = dbAcess.Erros.Count <= 0;
			if ( !Ret ) {
				Erros.Add( "Setores.IncluirRepres: " + dbAcess.Erros[0].ToString() );
				return false;
			}

			return true;
		}

		public bool ExcluirRepres( int codRep, string Banco ) {
			Erros.Clear();
			if ( !this.ValidarCodigos( "Setores.ExcluirRepres" ) ) {
				return false;
			}
			DbAcessoProgress dbAcPro = new DbAcessoProgress( "ems2espe", false, true, Banco );
			// Removes the one link matching all five codes plus codRep from the Progress table
			// before the SQL copy.
			Sql =	"DELETE FROM pub.[ld-metas-repres-setor]" +
							"  WHERE [cod-regiao]=" + this.CodRegiao +
							"    AND [cod-area]=" + this.CodArea +
							"    AND [cod-canal]=" + this.CodCanal +
							"    AND [cod-setor]=" + this.CodSetor +
							"    AND [cod-sub-canal]=" + this.CodSubCanal +
							"    AND [cod-rep]=" + codRep.ToString() + " ";
			dbAcPro.Update( Sql, "ems2espe", Banco );
			bool Ret = dbAcPro.Erro.Count <= 0;
			if ( !Ret ) {
				Erros = dbAcPro.Erro;
				return false;
			}
           
			Sql =	"DELETE FROM metas_repres_setor" +
					"  WHERE CodSetor=@CodSetor" +
					" AND CodSubCanal=@CodSubCanal" +
					" AND CodArea=@CodArea" +
					"    AND CodRegiao=@CodRegiao" +
					" AND CodCanal=@CodCanal" +
					" AND CodRep=@CodRep ";
			dbAcess.addParam( "@CodSetor", this.CodSetor );
			dbAcess.addParam( "@CodSubCanal", this.CodSubCanal );
			dbAcess.addParam( "@CodArea", this.CodArea );
			dbAcess.addParam( "@CodRegiao", this.CodRegiao );
			dbAcess.addParam( "@CodCanal", this.CodCanal );
			dbAcess.addParam( "@CodRep", codRep );
			dbAcess.execQueryUpdate( Sql, Banco );
			Ret = dbAcess.Erros.Count <= 0;
			if ( !Ret ) {
				Erros.Add( "Setores.ExcluirRepres: " + dbAcess.Erros[0].ToString() );
				return false;
			}

			return true;
		}

		private bool Validar( string Status, string Banco ) {
			Erros.Clear();
			// Every status checks the codes first, so "del" fails here only on a non-numeric code.
			if ( !this.ValidarCodigos( "Setores.Validar" ) ) {
				return false;
			}
			if ( Status == "mod" ) {
				if ( DsSetores.Tables.Count == 0 ) {
					Erros.Add( "Setores.Validar: O Metodo Localizar deve ser executado antes do Modificar" );
					return false;
				}
				if ( DsSetores.Tables[0].Rows.Count == 0 ) {
					Erros.Add( "Setores.Validar: Setores nao encontrado" );
					return false;
				}
			}

			if ( Status == "add" ) {
				// The duplicate check looks only at metas_setores, not at the Progress table.
				Sql = "SELECT CodSetor FROM metas_setores  WHERE CodSetor=" + this.CodSetor + "    AND CodSubCanal=" + CodSubCanal + "    AND CodArea=" + CodArea + "    AND CodRegiao=" + CodRegiao + "    AND CodCanal=" + CodCanal + " ";
				DataSet ds = dbAcess.execSql( Sql, Banco );
				if ( dbAcess.Erros.Count > 0 ) {
					Erros = dbAcess.Erros;
					return false;
				}
				if ( ds.Tables[0].Rows.Count > 0 ) {
					Erros.Add( "Setores.Validar: Setores ja cadastrado" );
					return false;
				}
			}

			return true;
		}

		public bool Localizar( string Banco ) {
			// A fresh DataSet is set before the code check, so if that check fails Tables is empty
			// and a later Modificar reports that Localizar must run first.
			DsSetores = new DataSet();
			Erros.Clear();
			if ( !this.ValidarCodigos( "Setores.Localizar" ) ) {
				return false;
			}
			Sql = "SELECT * FROM metas_setores  WHERE CodSetor=" + CodSetor + "    AND CodSubCanal=" + CodSubCanal + "    AND CodArea=" + CodArea + "    AND CodRegiao=" + CodRegiao + "    AND CodCanal=" + CodCanal + " ";
			// Even a successful query leaves its result in DsSetores for the "mod" check in
			// Validar.
			DsSetores = dbAcess.execSql( Sql, Banco );
			if ( dbAcess.Erros.Count > 0 ) {
				Erros.Add( "Setores.Localizar: " + dbAcess.Erros[0].ToString() );
				return false;
			} else {
				if ( !this.CarregaAtributos() ) {
					return false;
				} else {
					return true;
				}
			}
		}

		public DataSet Pesquisar( Int32 canal, Int32 regiao, Int32 area, Int32 subcanal, string ativo, string mostraBranco, string Banco ) {
			Erros.Clear();

			// With "S", a row of zero codes and empty text is prepended by UNION, which needs
			// metas_setores to yield exactly eight columns in a compatible order; UNION also drops
			// duplicate rows.
			if (mostraBranco == "S")
			{
				Sql = 	"SELECT 0 as codcanal, 0 as codregiao, 0 as codarea, 0 as codsubcanal, 0 as codsetor," +
						"        '' as Descricao, '' as responsavel, 'S' as situacao UNION ";
			}
			else
			{
				Sql = "";				
			}

			Sql = Sql +	"SELECT * FROM metas_setores" +
					"  WHERE CodSubCanal=" + subcanal.ToString() +
					"    AND CodArea=" + area.ToString() +
					"    AND CodRegiao=" + regiao.ToString() +
					"    AND CodCanal=" + canal.ToString() + " ";
			// Any other value, such as "" or "T", adds no filter and returns both active and
			// inactive sectors.
			if ( ativo == "S" || ativo == "N" ) {
				Sql = Sql + " AND Situacao = '" + ativo + "'";
			}

			// This overwrites DsSetores, so a later Modificar checks the rows found here rather
			// than those from Localizar.
			DsSetores = dbAcess.execSql( Sql, Banco );
			if ( dbAcess.Erros.Count > 0 ) {
				Erros.Add( "Setores.Localizar: " + dbAcess.Erros[0].ToString() );
				return null;
			} else {
				return DsSetores;
			}
		}

		/// <summary>
		/// The int arguments are concatenated directly, so no code check is needed; returns
		/// representatives not yet linked to the given sector.
		/// </summary>
		public DataSet ConsultaRepresentantesNaoVinculados( string desc, Int32 canal, Int32 regiao, Int32 area, Int32 subcanal, Int32 setor, string Banco ) {
			Erros.Clear();
            Sql =	"SELECT *" +
					" FROM ldp_repres " +
					" WHERE codRep NOT IN (SELECT codRep FROM metas_repres_setor" +
					"      WHERE codCanal = " + canal +
					" AND codRegiao = " + regiao +
					" AND codArea = " + area +
					"       AND codSubCanal = " + subcanal +
					" AND codSetor = " + setor + ")";
			// The name filter applies to the outer ldp_repres query; desc is wrapped in % for a
			// contains match, with quotes doubled by TextoSql. Null or "" skips it.
			if ( desc != "" && desc != null ) {
				Sql = Sql + " AND nome like '%" + TextoSql( desc ) + "%'";
			}
			DsSetores = dbAcess.execSql( Sql, Banco );
			if ( dbAcess.Erros.Count > 0 ) {
				Erros.Add( "Setores.ConsultaRepresentantesNaoVinculados: " + dbAcess.Erros[0].ToString() );
				return null;
			} else {
				return DsSetores;
			}
		}

		public DataSet ConsultaRepresentantesVinculados( string desc, Int32 canal, Int32 regiao, Int32 area, Int32 subcanal, Int32 setor, string Banco ) {
			Erros.Clear();
			// Same as the previous method but with IN, returning the representatives already
			// linked to the sector.
			Sql =	"SELECT *" +
					" FROM ldp_repres " +
					" WHERE codRep IN (SELECT codRep FROM metas_repres_setor" +
					"      WHERE codCanal = " + canal +
					" AND codRegiao = " + regiao +
					" AND codArea = " + area +
					"       AND codsubCanal = " + subcanal +
					" AND codSetor = " + setor + ")";
			if ( desc != "" && desc != null ) {
				Sql = Sql + " AND nome like '%" + TextoSql( desc ) + "%'";
			}
			// Also overwrites DsSetores, with the same effect on Modificar.
			DsSetores = dbAcess.execSql( Sql, Banco );
			if ( dbAcess.Erros.Count > 0 ) {
				Erros.Add( "Setores.ConsultaRepresentantesNaoVinculados: " + dbAcess.Erros[0].ToString() );
				return null;
			} else {
				return DsSetores;
			}
		}

		#endregion

		#region Gets Sets
		public String CodSetor {
			get { return _CodSetor; }
			set { _CodSetor = value; }
		}

		public String CodSubCanal {
			get { return _CodSubCanal; }
			set { _CodSubCanal = value; }
		}

		public String CodArea {
			get { return _CodArea; }
			set { _CodArea = value; }
		}

		public String CodRegiao {
			get { return _CodRegiao; }
			set { _CodRegiao = value; }
		}

		public String CodCanal {
			get { return _CodCanal; }
			set { _CodCanal = value; }
		}

		public String Descricao {
			get { return _Descricao; }
			set { _Descricao = value; }
		}

		public String Responsavel {
			get { return _Responsavel; }
			set { _Responsavel = value; }
		}

		public String Situacao {
			get { return _Situacao; }
			set { _Situacao = value; }
		}

		public System.Collections.ArrayList Erro {
			get { return Erros; }
			set { Erros = value; }
		}
		#endregion

		#region Funcoes da Classe
		private bool CarregaAtributos() {
			if ( DsSetores.Tables.Count == 0 ) {
				Erros.Add( "Setores.CarregaAtributos: Nenhum registro foi encontrado" );
				return false;
			}
			if ( DsSetores.Tables[0].Rows.Count == 0 ) {
				Erros.Add( "Setores.CarregaAtributos: Nenhum registro foi encontrado" );
				return false;
			}
			try {
				// Codes are read back as strings through Funcoes.getString; a missing column
				// throws and becomes a message in the catch.
				this.CodSetor = Funcoes.getString( DsSetores.Tables[0].Rows[0]["CodSetor"] );
				this.CodSubCanal = Funcoes.getString( DsSetores.Tables[0].Rows[0]["CodSubCanal"] );
				this.CodArea = Funcoes.getString( DsSetores.Tables[0].Rows[0]["CodArea"] );
				this.CodRegiao = Funcoes.getString( DsSetores.Tables[0].Rows[0]["CodRegiao"] );
				this.CodCanal = Funcoes.getString( DsSetores.Tables[0].Rows[0]["CodCanal"] );
				this.Descricao = Funcoes.getString( DsSetores.Tables[0].Rows[0]["Descricao"] );
				this.Responsavel = Funcoes.getString( DsSetores.Tables[0].Rows[0]["Responsavel"] );
				this.Situacao = Funcoes.getString( DsSetores.Tables[0].Rows[0]["Situacao"] );
			} catch ( Exception Erro ) {
				Erros.Add( "Setores.CarregaAtributos: " + Erro.Message );
				return false;
			}

			return true;
		}

		/// <summary>
		/// Checks the codes in the order setor, subcanal, area, regiao, canal and stops at the
		/// first bad one with one message: "12" passes, while the default "" or "1a" fails, so a
		/// new object must have all five codes set.
		/// </summary>
		private bool ValidarCodigos( string Metodo ) {
			long numero;
			foreach ( string codigo in new string[] { this.CodSetor, this.CodSubCanal, this.CodArea, this.CodRegiao, this.CodCanal } ) {
				if ( !long.TryParse( codigo, out numero ) ) {
					Erros.Add( Metodo + ": Codigo invalido" );
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Doubles each single quote so text stays inside one SQL literal, e.g. d'agua becomes
		/// d''agua. Null stays null, which string concatenation turns into empty text.
		/// </summary>
		private static string TextoSql( string valor ) {
			if ( valor == null ) {
				return null;
			}
			return valor.Replace( "'", "''" );
		}
		#endregion
	}
}
