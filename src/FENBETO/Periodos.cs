/*
 * Reads and writes rows of metas_periodos, each keyed by its Periodo date, through one DbAcesso
 * held by the object. Incluir, Modificar and Excluir each clear Erros, run Validar with a status
 * string, then send a parameterized statement; every failure returns false and leaves messages in
 * Erro. Modificar needs Localizar to have run first, because Validar checks that DsPeriodos holds
 * a row; Localizar also fills the four date properties from that row through CarregaAtributos.
 * Pesquisar and Efetivado only read and leave DsPeriodos untouched.
 */
using System;
using System.Collections;
using System.Data;
using dba;
using Util;

namespace FENBETO {
	public class Periodos {
		private string Sql = "";
		private DbAcesso dbAcess = new DbAcesso();
		private DataSet DsPeriodos = new DataSet();
		private ArrayList Erros = new ArrayList();
		private Funcoes Funcoes = new Funcoes();
		private DateTime _Periodo;
		private DateTime _Inicio;
		private DateTime _Fim;
		private DateTime _Efetivo;

		#region Metodos


		public bool Incluir( string Banco ) {
			Erros.Clear();
			// The "add" check rejects a Periodo that is already stored, so a duplicate is reported
			// here and never reaches the INSERT.
			bool Ret = this.Validar( "add", Banco );
			if ( !Ret ) {
				return false;
			}

			Sql = "INSERT INTO metas_periodos (Periodo,Inicio,Fim,Efetivo)      VALUES                (@Periodo,@Inicio,@Fim,@Efetivo) ";
			dbAcess.addParam( "@Periodo", this.Periodo );
			dbAcess.addParam( "@Inicio", this.Inicio );
			dbAcess.addParam( "@Fim", this.Fim );
			dbAcess.addParam( "@Efetivo", this.Efetivo );
			dbAcess.execQueryUpdate( Sql, Banco );
			// Only the first DbAcesso error is copied, prefixed with the method name, so the
			// caller sees a single message.
			Ret = dbAcess.Erros.Count <= 0;
			if ( !Ret ) {
				Erros.Add( "Periodos.Incluir: " + dbAcess.Erros[0].ToString() );
				return false;
			}

			return true;
		}

		public bool Modificar( string Banco ) {
			Erros.Clear();
			// "mod" only checks that Localizar loaded a row; it does not compare Periodo with that
			// row, so the UPDATE hits whatever row matches the current Periodo.
			bool Ret = this.Validar( "mod", Banco );
			if ( !Ret ) {
				return false;
			}
			// Periodo is the key in the WHERE clause and is never changed by this statement.
			Sql = "UPDATE metas_periodos SET Inicio=@Inicio,Fim=@Fim,Efetivo=@Efetivo  WHERE Periodo=@Periodo ";
			dbAcess.addParam( "@Periodo", this.Periodo );
			dbAcess.addParam( "@Inicio", this.Inicio );
			dbAcess.addParam( "@Fim", this.Fim );
			dbAcess.addParam( "@Efetivo", this.Efetivo );
			dbAcess.execQueryUpdate( Sql, Banco );
			Ret = dbAcess.Erros.Count <= 0;
			if ( !Ret ) {
				Erros.Add( "Periodos.Modificar: " + dbAcess.Erros[0].ToString() );
				return false;
			}

			return true;
		}

		public bool Excluir( string Banco ) {
			Erros.Clear();

			// Validar has no check for "del", so this step cannot fail and the DELETE runs for any
			// Periodo.
			bool Ret = this.Validar( "del", Banco );
			if ( !Ret ) {
				return false;
			}
			Sql = " DELETE FROM metas_periodos  WHERE Periodo=@Periodo ";
			dbAcess.addParam( "@Periodo", this.Periodo );
			dbAcess.execQueryUpdate( Sql, Banco );
			Ret = dbAcess.Erros.Count <= 0;
			if ( !Ret ) {
				Erros.Add( "Periodos.Excluir: " + dbAcess.Erros[0].ToString() );
				return false;
			}

			return true;
		}

		private bool Validar( string Status, string Banco ) {
			Erros.Clear();
			if ( Status == "mod" ) {
				if ( DsPeriodos.Tables.Count == 0 ) {
					Erros.Add( "Periodos.Validar: O Metodo Localizar deve ser executado antes do Modificar" );
					return false;
				}
				if ( DsPeriodos.Tables[0].Rows.Count == 0 ) {
					Erros.Add( "Periodos.Validar: Periodos nao encontrado" );
					return false;
				}
			}

			if ( Status == "add" ) {
				// Here the date goes into the text through Funcoes.getDataSql rather than as a
				// parameter.
				Sql = "SELECT Periodo FROM metas_periodos  WHERE Periodo='" + Funcoes.getDataSql( Periodo ) + "' ";
				DataSet ds = dbAcess.execSql( Sql, Banco );
				if ( dbAcess.Erros.Count > 0 ) {
					// On a query error the DbAcesso error list itself becomes Erro.
					Erros = dbAcess.Erros;
					return false;
				}
				if ( ds.Tables[0].Rows.Count > 0 ) {
					Erros.Add( "Periodos.Validar: Periodos ja cadastrado" );
					return false;
				}
			}

			return true;
		}

		public bool Localizar( string Banco ) {
			DsPeriodos.Clear();
			Erros.Clear();
			Sql = "SELECT * FROM metas_periodos  WHERE Periodo='" + Funcoes.getDataSql( Periodo ) + "' ";
			// The result replaces DsPeriodos, which the "mod" check in Validar reads later.
			DsPeriodos = dbAcess.execSql( Sql, Banco );
			if ( dbAcess.Erros.Count > 0 ) {
				Erros.Add( "Periodos.Localizar: " + dbAcess.Erros[0].ToString() );
				return false;
			} else {
				// An empty result is not a DbAcesso error; CarregaAtributos reports it as "Nenhum
				// registro", so Localizar still returns false.
				if ( !this.CarregaAtributos() ) {
					return false;
				} else {
					return true;
				}
			}
		}

		public DataSet Pesquisar( string Banco ) {
			Erros.Clear();
			// ID joins month and year without padding: month 3 gives "3/" plus the year. Rows come
			// newest first.
			Sql = "SELECT *, CONVERT(varchar, MONTH(Periodo)) + '/' + CONVERT(varchar, YEAR(Periodo)) as ID FROM metas_periodos order by periodo desc";
			// A DataSet of its own: DsPeriodos stays the row Localizar found, which Modificar checks.
			DataSet ds = dbAcess.execSql( Sql, Banco );
			if ( dbAcess.Erros.Count > 0 ) {
				Erros.Add( "Periodos.Pesquisar: " + dbAcess.Erros[0].ToString() );
				return null;
			} else {
				return ds;
			}

		}

		public bool Efetivado( DateTime per, string Banco ) {
			Erros.Clear();
			// Only rows whose Efetivo differs from the fixed value in the query count, so the
			// result is true just when such a row exists for per.
			Sql = "SELECT * FROM metas_periodos  WHERE Periodo='" + Funcoes.getDataSql( per ) + "'    AND Efetivo <> '9999-12-31' ";
			DataSet ds = dbAcess.execSql( Sql, Banco );
			if ( dbAcess.Erros.Count > 0 ) {
				Erros.Add( "Periodos.Efetivado: " + dbAcess.Erros[0].ToString() );
				return false;
			} else {
				if ( ds.Tables.Count == 0 ) {
					return false;
				} else {
					if ( ds.Tables[0].Rows.Count == 0 ) {
						return false;
					} else { 
						return true;
					}
				}
			}
		}	
		#endregion

		#region Gets Sets
		public DateTime Periodo {
			get { return _Periodo; }
			set { _Periodo = value; }
		}

		public DateTime Inicio {
			get { return _Inicio; }
			set { _Inicio = value; }
		}

		public DateTime Fim {
			get { return _Fim; }
			set { _Fim = value; }
		}

		public DateTime Efetivo {
			get { return _Efetivo; }
			set { _Efetivo = value; }
		}

		/// <summary>
		/// Exposes the same list the methods fill; setting it replaces that list.
		/// </summary>
		public System.Collections.ArrayList Erro {
			get { return Erros; }
			set { Erros = value; }
		}
		#endregion

		#region Funcoes da Classe
		private bool CarregaAtributos() {
			if ( DsPeriodos.Tables.Count == 0 ) {
				Erros.Add( "Periodos.CarregaAtributos: Nenhum registro foi encontrado" );
				return false;
			}
			if ( DsPeriodos.Tables[0].Rows.Count == 0 ) {
				Erros.Add( "Periodos.CarregaAtributos: Nenhum registro foi encontrado" );
				return false;
			}
			try {
				// A missing column or a failed conversion throws, and the catch turns it into a
				// message and false.
				this.Periodo = Funcoes.convData( DsPeriodos.Tables[0].Rows[0]["Periodo"] );
				this.Inicio = Funcoes.convData( DsPeriodos.Tables[0].Rows[0]["Inicio"] );
				this.Fim = Funcoes.convData( DsPeriodos.Tables[0].Rows[0]["Fim"] );
				this.Efetivo = Funcoes.convData( DsPeriodos.Tables[0].Rows[0]["Efetivo"] );
			} catch ( Exception Erro ) {
				Erros.Add( "Periodos.CarregaAtributos: " + Erro.Message );
				return false;
			}

			return true;
		}
		#endregion
	}
}
