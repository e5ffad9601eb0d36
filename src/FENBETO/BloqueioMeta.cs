/*
 * Maintains a block list in fenbeto_bloq_meta_itemfam, whose rows are keyed by the pair itCodFam
 * and tpItem. Each insert or delete that succeeds is logged to fenbeto_bloq_meta_itemfam_hist with
 * an action flag, the server time and the user. Callers set ItCodFam and TpItem first, then call
 * Incluir, Excluir, Localizar or PesquisaHistoricoItem, all of which read those two properties.
 * Failures are reported through the Erro list, which takes the first message from the shared
 * DbAcesso object.
 */
using System;
using System.Data;
using System.Collections;
using dba;
using Util;

namespace FENBETO
{

    public class BloqueioMeta
    {

        private string Sql = "";
        private DbAcesso dbAcess = new DbAcesso();
        /// <summary>
        /// Holds the result of whichever query method ran last, since Localizar and every Pesquisa
        /// method replace it. Validar's "mod" branch checks whatever it holds at that moment.
        /// </summary>
        private DataSet DsBloqMeta = new DataSet();
        private ArrayList Erros = new ArrayList();
        private Funcoes Funcoes = new Funcoes();

        private string _ItCodFam = "";
        private string _Usuario = "";
        private string _TpItem = "";
        private string _FlAcao = "";

        /// <summary>
        /// Validar runs first, so a pair already in the table stops the insert with "Item ja
        /// cadastrado". The history row is written only after the block insert raised no error. If
        /// the history insert fails, this returns false with the block row already saved.
        /// </summary>
        public bool Incluir(string user, string Banco)
        {
            Erros.Clear();
            if (!Validar("add", Banco))
                return false;

            Sql = "INSERT INTO fenbeto_bloq_meta_itemfam (itCodFam,tpItem) " +
                "     VALUES                     (@itCodFam,@tpItem) ";

            dbAcess.addParam("@itCodFam", this.ItCodFam);
            dbAcess.addParam("@tpItem", this.TpItem);

            dbAcess.execQueryUpdate(Sql, Banco);

            if (dbAcess.Erros.Count > 0)
            {
                Erros.Add("BloqueioMeta.Incluir: " + dbAcess.Erros[0].ToString());
                return false;
            }

            //Salva no historico
            Sql = "INSERT INTO fenbeto_bloq_meta_itemfam_hist (itCodFam,tpItem,dtAcao,flAcao,cdUsuario) " +
                  "      VALUES                          (@itCodFam,@tpItem,GETDATE(),@flAcao,@cdUsuario) ";

            dbAcess.addParam("@itCodFam", this.ItCodFam);
            dbAcess.addParam("@tpItem", this.TpItem);
            // "I" marks an insert in the history table, and Excluir writes "E" to the same table.
            dbAcess.addParam("@flAcao", "I");
            dbAcess.addParam("@cdUsuario", user);

            dbAcess.execQueryUpdate(Sql, Banco);

            if (dbAcess.Erros.Count > 0)
            {
                Erros.Add("BloqueioMeta.Incluir: " + dbAcess.Erros[0].ToString());
                return false;
            }

            return true;
        }

        public bool Modificar(string Banco)
        {
            return false;
        }

        /// <summary>
        /// The block row is deleted first and the history row is written only if the delete raised
        /// no error. An error from the history insert makes this return false, with the row
        /// already deleted.
        /// </summary>
        public bool Excluir(string user, string Banco)
        {
            Erros.Clear();
            // Validar has no branch for "del", so it only clears Erro and returns true; nothing
            // checks that the pair exists before the delete.
            if (!Validar("del", Banco))
                return false;

            Sql = " DELETE FROM fenbeto_bloq_meta_itemfam  WHERE ItCodFam=@ItCodFam AND tpItem=@TpItem";

            dbAcess.addParam("@itCodFam", this.ItCodFam);
            dbAcess.addParam("@tpItem", this.TpItem);

            dbAcess.execQueryUpdate(Sql, Banco);

            if (dbAcess.Erros.Count > 0)
            {
                Erros.Add("BloqueioMetas.Excluir: " + dbAcess.Erros[0].ToString());
                return false;
            }

            //Salva no historico
            Sql = "INSERT INTO fenbeto_bloq_meta_itemfam_hist (itCodFam,tpItem,dtAcao,flAcao,cdUsuario) " +
                  "      VALUES                          (@itCodFam,@tpItem,GETDATE(),@flAcao,@cdUsuario) ";

            dbAcess.addParam("@itCodFam", this.ItCodFam);
            dbAcess.addParam("@tpItem", this.TpItem);
            dbAcess.addParam("@flAcao", "E");
            dbAcess.addParam("@cdUsuario", user);

            dbAcess.execQueryUpdate(Sql, Banco);

            if (dbAcess.Erros.Count > 0)
            {
                Erros.Add("BloqueioMetas.Excluir: " + dbAcess.Erros[0].ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Status selects the check. "mod" needs an earlier Localizar that found a row, and "add"
        /// rejects a pair already present. Any other value passes with no check. Erro is cleared on
        /// entry.
        /// </summary>
        private bool Validar(string Status, string Banco)
        {
            Erros.Clear();

            if (Status == "mod")
            {
                if (DsBloqMeta.Tables.Count == 0)
                {
                    Erros.Add("BloqueioMeta.Validar: O Metodo Localizar deve ser executado antes do Modificar");
                    return false;
                }
                if (DsBloqMeta.Tables[0].Rows.Count == 0)
                {
                    Erros.Add("BloqueioMeta.Validar: BloqueioMeta nao encontrado");
                    return false;
                }
            }

            if (Status == "add")
            {
                // The two key values are embedded as quoted literals after Aspas, not passed as
                // parameters as in Incluir.
                Sql = "SELECT itCodFam FROM fenbeto_bloq_meta_itemfam " +
                      " WHERE itCodFam = '" + Aspas(this.ItCodFam) + "' " +
                      "   AND tpItem = '" + Aspas(this.TpItem) + "' ";

                DataSet DsBuscaCod = dbAcess.execSql(Sql, Banco);

                if (dbAcess.Erros.Count > 0)
                {
                    // After a query error, the error list is replaced by the data access object's
                    // own list, so Erro then refers to that same list.
                    Erros = dbAcess.Erros;
                    return false;
                }

                if (DsBuscaCod.Tables[0].Rows.Count > 0)
                {
                    Erros.Add("BloqueioMeta.Validar: Item ja cadastrado");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Loads the row for the current pair into DsBloqMeta, then CarregaAtributos copies its key
        /// columns back into ItCodFam and TpItem. Returns false with a message when the query fails
        /// or no row matches.
        /// </summary>
        public bool Localizar(string Banco)
        {
            DsBloqMeta = new DataSet();
            Erros.Clear();

            Sql = "SELECT * FROM fenbeto_bloq_meta_itemfam " +
                  " WHERE itCodFam = '" + Aspas(this.ItCodFam) + "' " +
                  "   AND tpItem = '" + Aspas(this.TpItem) + "' ";

            DsBloqMeta = dbAcess.execSql(Sql, Banco);

            if (dbAcess.Erros.Count > 0)
            {
                Erros.Add("BloqueioMeta.Localizar: " + dbAcess.Erros[0].ToString());
                return false;
            }

            if (!CarregaAtributos())
                return false;
            return true;
        }

        /// <summary>
        /// Queries the history table fenbeto_bloq_meta_itemfam_hist, filtered on itCodFam.
        /// </summary>
        public DataSet PesquisaHistoricoItem(string Banco)
        {
            DsBloqMeta = new DataSet();
            Erros.Clear();

            // Also filters on tpItem and orders by dtAcao newest first, so row 0 is the latest
            // action for the pair. Returns null on error.
            Sql = "SELECT * FROM fenbeto_bloq_meta_itemfam_hist WHERE itCodFam = '" + Aspas(this.ItCodFam) + "' " +
                  " AND tpItem = '" + Aspas(this.TpItem) + "'" +
                  "ORDER BY dtAcao DESC ";

            DsBloqMeta = dbAcess.execSql(Sql, Banco);

            if (dbAcess.Erros.Count > 0)
            {
                Erros.Add("BloqueioMeta.PesquisaHistoricoItem: " + dbAcess.Erros[0].ToString());
                return null;
            }

            return DsBloqMeta;
        }

        /// <summary>
        /// TipoLista "I" reads items, and any other value reads families. Both queries alias their
        /// columns to cod and descr, so callers can bind either result the same way.
        /// </summary>
        public DataSet PesquisaItensFamilia(string TipoLista, string Banco)
        {
            DsBloqMeta = new DataSet();
            Erros.Clear();

            if (TipoLista == "I")
                Sql = "SELECT itCodigo AS cod, descItem AS descr" +
                  " FROM ldp_item WHERE codObsoleto = 1 "+
                  " AND itCodigo >= '0' AND itCodigo <= '6' " +
                  " AND geCodigo >= 70 AND geCodigo <= 79 ORDER BY descItem ASC";
            else
                Sql = "SELECT fmCodigo AS cod, descricao AS descr FROM ldp_familia ORDER BY " +
                      "fmCodigo ASC";

            DsBloqMeta = dbAcess.execSql(Sql, Banco);

            if (dbAcess.Erros.Count > 0)
            {
                Erros.Add("BloqueioMeta.PesquisaItensFamilia: " + dbAcess.Erros[0].ToString());
                return null;
            }

            return DsBloqMeta;
        }

        /// <summary>
        /// "I" joins blocked pairs to ldp_item. Any other value joins ldp_familia to blocked pairs
        /// with tpItem 'F' and returns a literal 'F' as tpItem. Both branches yield itCodFam,
        /// tpItem and descItem. Unlike the other lookups, this returns DsBloqMeta rather than null
        /// after an error, so callers must check Erro.
        /// </summary>
        public DataSet PesquisaBloqueados(string rbTpItem, string Banco)
        {
            DsBloqMeta = new DataSet();
            Erros.Clear();

            if (rbTpItem == "I")
                Sql = "SELECT itCodFam,tpItem,descItem " +
                      "  FROM fenbeto_bloq_meta_itemfam a " +
                        "  INNER JOIN ldp_item b ON (b.itCodigo=a.itCodFam) " +
                        " WHERE a.tpItem = 'I' ";
            else
                Sql = "select fmCodigo as itCodFam,'F' as tpItem,descricao as descItem "+
                        "from ldp_familia c "+
                        "inner join fenbeto_bloq_meta_itemfam d on (d.itCodFam=c.fmCodigo) "+
                        "where d.tpItem = 'F'";

            DsBloqMeta = dbAcess.execSql(Sql, Banco);

            if (dbAcess.Erros.Count > 0)
            {
                Erros.Add("BloqueioMeta.PesquisaBloqueados: " + dbAcess.Erros[0].ToString());
            }

            return DsBloqMeta;
        }

        public string Usuario
        {
            get { return _Usuario; }
            set { _Usuario = value; }
        }

        public string FlAcao
        {
            get { return _FlAcao; }
            set { _FlAcao = value; }
        }

        public string ItCodFam
        {
            get { return _ItCodFam; }
            set { _ItCodFam = value; }
        }

        public string TpItem
        {
            get { return _TpItem; }
            set { _TpItem = value; }
        }

        /// <summary>
        /// Exposes the internal list itself, and setting it replaces the list that the methods
        /// clear and append to.
        /// </summary>
        public ArrayList Erro { get { return Erros; } set { Erros = value; } }

        /// <summary>
        /// Needs at least one table with at least one row, and reads only row 0. DataRow lookup by
        /// name ignores case when the match is unambiguous, which lets "ItCodFam" and "TpItem" find
        /// the columns returned by SELECT *.
        /// </summary>
        private bool CarregaAtributos()
        {
            if (DsBloqMeta.Tables.Count == 0)
            {
                Erros.Add("MetaAdicional.CarregaAtributos: Nenhum registro foi encontrado");
                return false;
            }

            if (DsBloqMeta.Tables[0].Rows.Count == 0)
            {
                Erros.Add("MetaAdicional.CarregaAtributos: Nenhum registro foi encontrado");
                return false;
            }

            try
            {
                this.ItCodFam = Funcoes.getString(DsBloqMeta.Tables[0].Rows[0]["ItCodFam"]);
                this.TpItem = Funcoes.getString(DsBloqMeta.Tables[0].Rows[0]["TpItem"]);
            }
            catch (Exception e)
            {
                Erros.Add("MetaAdicional.CarregaAtributos: " + e.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Doubles each single quote so the value fits inside a quoted SQL literal: ab'c becomes
        /// ab''c. Null yields an empty string.
        /// </summary>
        private string Aspas(string valor)
        {
            if (valor == null)
                return "";
            return valor.Replace("'", "''");
        }
    }
}
