/*
 * Keeps region records, keyed by channel code and region code, in step across two stores. One
 * store is pub.[ld-metas-regioes], reached through a dba.DbAcessoProgress built inside each
 * writer. The other is metas_regioes, reached through the shared dbAcess. Callers set the
 * properties and then call Incluir, Modificar or Excluir; each clears Erros, runs Validar, writes
 * the first store and writes the second only if the first succeeded, returning false with messages
 * in Erro at the first failure. Localizar reads one row into DsRegioes and copies it back into the
 * properties, and Modificar refuses to run until DsRegioes holds a row. The Pesquisa overloads
 * list a channel's regions, and one of them narrows the list by user.
 */
using System;
using System.Data;
using System.Collections;
using System.Globalization;

namespace FENBETO
{
    public class Regioes
    {
        /// <summary>
        /// Inserts into pub.[ld-metas-regioes] first; if the later insert into metas_regioes fails,
        /// false is returned while the first table already holds the new row, since nothing here
        /// removes it.
        /// </summary>
        public bool Incluir(string Banco)
        {
            Erros.Clear();

            // With "add", Validar rejects non-numeric codes and any pair already present in
            // metas_regioes, so a duplicate is caught before either store is written.
            bool Resultado = Validar("add", Banco);
            if (Resultado == false) { return false; }

            dba.DbAcessoProgress dbAcessoProgress = new dba.DbAcessoProgress("ems2espe", false, true, Banco);

            // Codes go in unquoted, and Validar has just confirmed they parse as integers; text
            // goes through Aspas, and CodGrCli is an int, so its ToString yields only digits and a
            // sign.
            Sql = "INSERT INTO pub.[ld-metas-regioes] ([cod-canal],[cod-regiao],[descricao],[responsavel],[cod-gr-cli],[situacao],[email-gerente]) " +
                   " VALUES (" + CodCanal + "," + CodRegiao + ",'" + Aspas(Descricao) + "','" + Aspas(Responsavel) +
                   "'," + CodGrCli.ToString() + ",          '" + Aspas(Situacao) + "','" + Aspas(EmailGerente) + "' )";
            dbAcessoProgress.Update(Sql, "ems2espe", Banco);

            Resultado = dbAcessoProgress.Erro.Count <= 0;
            if (Resultado == false)
            {
                // Erros is replaced by the accessor's own list, so callers read its messages
                // through Erro without a Regioes prefix.
                Erros = dbAcessoProgress.Erro;
                return false;
            }

            Sql = "INSERT INTO metas_regioes (CodCanal,CodRegiao,Descricao,Situacao,Responsavel,EmailGerente,CodGrCli) " +
                   "     VALUES               (@CodCanal,@CodRegiao,@Descricao,@Situacao,@Responsavel,@EmailGerente,@CodGrCli) ";
            // Values travel as named parameters here, so Descricao and the other text fields are
            // passed raw rather than through Aspas.
            dbAcess.addParam("@CodCanal", CodCanal);
            dbAcess.addParam("@CodRegiao", CodRegiao);
            dbAcess.addParam("@Descricao", Descricao);
            dbAcess.addParam("@Situacao", Situacao);
            dbAcess.addParam("@Responsavel", Responsavel);
            dbAcess.addParam("@EmailGerente", EmailGerente);
            dbAcess.addParam("@CodGrCli", CodGrCli);
			dbAcess.execQueryUpdate(Sql, Banco);

            Resultado = dbAcess.Erros.Count <= 0;
            if (Resultado == false)
            {
                // Only the first message from dbAcess is kept, prefixed with the class and method
                // name.
                Erros.Add("Regioes.Incluir: " + dbAcess.Erros[0].ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Updates only the non-key columns; CodCanal and CodRegiao appear only in the WHERE
        /// clauses, so a region's key cannot change through this method.
        /// </summary>
        public bool Modificar(string Banco)
        {
            Erros.Clear();

            // The "mod" check passes after any earlier Localizar or Pesquisa on this instance that
            // left at least one row in DsRegioes.
            bool Resultado = Validar("mod", Banco);
            if (Resultado == false) { return false; }

            dba.DbAcessoProgress dbAcessoProgress = new dba.DbAcessoProgress("ems2espe", false, true, Banco);

            // Worked example: with CodRegiao "3", CodCanal "1" and Descricao "Sul d'Oeste", the
            // text contains "[descricao]='Sul d''Oeste'" and ends "WHERE [cod-regiao]=3 AND
            // [cod-canal]=1".
            Sql = "UPDATE pub.[ld-metas-regioes] SET " +
                   " [descricao]='" + Aspas(Descricao) +
                   "', [responsavel]='" + Aspas(Responsavel) +
                   "',  [cod-gr-cli]=" + CodGrCli.ToString() +
                   ",  [situacao]='" + Aspas(Situacao) + "'" +
                   ",  [email-gerente]='" + Aspas(EmailGerente) +
                   "'" +
                   "  WHERE [cod-regiao]=" + CodRegiao +
                   "    AND [cod-canal]=" + CodCanal +
                   " ";
            dbAcessoProgress.Update(Sql, "ems2espe", Banco);

            Resultado = dbAcessoProgress.Erro.Count <= 0;
            if (Resultado == false)
            {
                Erros = dbAcessoProgress.Erro;
                return false;
            }

            Sql = "UPDATE metas_regioes SET Descricao=@Descricao,Situacao=@Situacao,Responsavel=@Responsavel,EmailGerente=@EmailGerente,CodGrCli=@CodGrCli " +
                " WHERE CodRegiao=@CodRegiao AND CodCanal=@CodCanal";
            dbAcess.addParam("@CodCanal", CodCanal);
            dbAcess.addParam("@CodRegiao", CodRegiao);
            dbAcess.addParam("@Descricao", Descricao);
            dbAcess.addParam("@Situacao", Situacao);
            dbAcess.addParam("@Responsavel", Responsavel);
            dbAcess.addParam("@EmailGerente", EmailGerente);
            dbAcess.addParam("@CodGrCli", CodGrCli);
            dbAcess.execQueryUpdate(Sql, Banco);
        
            Resultado = dbAcess.Erros.Count <= 0;
            if (Resultado == false)
            {
                Erros.Add("Regioes.Modificar: " + dbAcess.Erros[0].ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Deletes the key from both stores in the same order as the other writers; for "del",
        /// Validar checks only that both codes are numeric and does no existence lookup.
        /// </summary>
        public bool Excluir(string Banco)
        {
            Erros.Clear();

            bool Resultado = Validar("del", Banco);
            if (Resultado == false) { return false; }

            dba.DbAcessoProgress dbAcessoProgress = new dba.DbAcessoProgress("ems2espe", false, true, Banco);

            Sql = "DELETE pub.[ld-metas-regioes]" +
                   "  WHERE [cod-regiao]=" + CodRegiao +
                   "    AND [cod-canal]=" + CodCanal +
                   " ";
            dbAcessoProgress.Update(Sql, "ems2espe", Banco);

            Resultado = dbAcessoProgress.Erro.Count <= 0;
            if (Resultado == false)
            {
                Erros = dbAcessoProgress.Erro;
                return false;
            }

            Sql = " DELETE FROM metas_regioes" +
                " WHERE CodRegiao=@CodRegiao" +
                "   AND CodCanal=@CodCanal ";
            dbAcess.addParam("@CodRegiao", CodRegiao);
            dbAcess.addParam("@CodCanal", CodCanal);
            dbAcess.execQueryUpdate(Sql, Banco);

            Resultado = dbAcess.Erros.Count <= 0;
            if (Resultado == false)
            {
                Erros.Add("Regioes.Excluir: " + dbAcess.Erros[0].ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gate shared by the three writers: every status needs numeric codes, "mod" needs a loaded
        /// row, and "add" needs the key to be absent from metas_regioes. Any other status, such as
        /// "del", passes after the code check.
        /// </summary>
        private bool Validar(string Status, string Banco)
        {
            Erros.Clear();
            DataSet dsResult;

            if (!CodigoValido(CodCanal) || !CodigoValido(CodRegiao))
            {
                Erros.Add("Regioes.Validar: Codigo invalido");
                return false;
            }

            if (Status == "mod")
            {
                if (DsRegioes.Tables.Count == 0)
                {
                    Erros.Add("Regioes.Validar: O Metodo Localizar deve ser executado antes do Modificar");
                    return false;
                }

                if (DsRegioes.Tables[0].Rows.Count == 0)
                {
                    Erros.Add("Regioes.Validar: Regioes nao encontrado");
                    return false;
                }
            }

            if (Status == "add")
            {
                // The codes are spliced in as text, having just passed CodigoValido.
                Sql = "SELECT CodRegiao FROM metas_regioes" +
                    " WHERE CodRegiao=" + CodRegiao +
                    "    AND CodCanal=" + CodCanal +
                    " ";
                dsResult = dbAcess.execSql(Sql, Banco);

                if (dbAcess.Erros.Count > 0)
                {
                    Erros = dbAcess.Erros;
                    return false;
                }

                // Any row at all means the pair already exists; an empty result lets the insert go
                // ahead.
                if (dsResult.Tables[0].Rows.Count > 0)
                {
                    Erros.Add("Regioes.Validar: Regioes ja cadastrado");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// On success every property, including both codes, is overwritten from the stored row, and
        /// DsRegioes keeps that row for a later Modificar.
        /// </summary>
        public bool Localizar(string Banco)
        {
            // A new DataSet, so the one that Pesquisa handed to the caller keeps its rows.
            DsRegioes = new DataSet();
            Erros.Clear();

            if (!CodigoValido(CodCanal) || !CodigoValido(CodRegiao))
            {
                Erros.Add("Regioes.Localizar: Codigo invalido");
                return false;
            }

            Sql = "SELECT * FROM metas_regioes" +
                " WHERE CodRegiao=" + CodRegiao +
                "    AND CodCanal=" + CodCanal +
                " ";
            DsRegioes = dbAcess.execSql(Sql, Banco);

            if (dbAcess.Erros.Count > 0)
            {
                Erros.Add("Regioes.Localizar: " + dbAcess.Erros[0].ToString());
                return false;
            }

            // A query that matches nothing ends here, because CarregaAtributos returns false with
            // its "Nenhum registro foi encontrado" message.
            if (CarregaAtributos() == false) { return false; };

            return true;
        }

        /// <summary>
        /// ativo "S" or "N" filters by situacao, and mostraBranco "S" adds a blank row; returns
        /// null on a query error, with the message in Erro.
        /// </summary>
        public DataSet Pesquisa(int canal, String ativo, String mostraBranco, string Banco)
        {
            Erros.Clear();

            // Example: mostraBranco "S", canal 5 and ativo "S" give "SELECT 0 as codCanal, ...
            // UNION SELECT * FROM metas_regioes WHERE CodCanal=5  AND situacao='S' ". The filter
            // binds only to the second SELECT, and UNION requires SELECT * to yield seven columns
            // matching these by position.
            if (mostraBranco == "S")
            {
                Sql = "SELECT 0 as codCanal, 0 codRegiao, '' as Descricao, '' as responsavel, 0 as codgrcli, 'S' as situacao, '' as emailgerente UNION ";
            }
            else
            {
                Sql = "";
            }

            Sql = Sql + "SELECT * FROM metas_regioes WHERE CodCanal=" + canal.ToString() + " ";

            if (ativo == "S" || ativo == "N")
            {
                Sql = Sql + " AND situacao='" + ativo + "' ";
            }

            // The result also replaces DsRegioes, so a later Modificar on this instance accepts it
            // as a loaded row.
            DsRegioes = dbAcess.execSql(Sql, Banco);

            if (dbAcess.Erros.Count > 0)
            {
                Erros.Add("Regioes.Pesquisa: " + dbAcess.Erros[0].ToString());
                return null;
            }

            return DsRegioes;
        }

        /// <summary>
        /// An unknown usuario gets a single row with 99999999 in both code columns instead of any
        /// regions. A user whose Gerente is "S" gets the first overload's full channel list, and
        /// other users are limited by Responsavel.
        /// </summary>
        public DataSet Pesquisa(int canal, String usuario, String ativo, String mostraBranco, string Banco)
        {
            Erros.Clear();
            Usuarios Usuario = new Usuarios();

            Usuario.CodUsuario = usuario;

            if (Usuario.Localizar(Banco) == false)
            {
                Sql = "SELECT 99999999 as codCanal, 99999999 as CodRegiao, '' as Descricao," +
                       "        '' as responsavel, 0 as codgrcli, 'S' as situacao, '' as emailgerente";
            }
            else
            {
                if (Usuario.Gerente == "S") { return Pesquisa(canal, ativo, mostraBranco, Banco); }
                Sql = " SELECT * FROM metas_regioes WHERE CodCanal = " + canal.ToString();

                // The channel is loaded only to compare its Responsavel with usuario.
                Canais vCanal = new Canais();
                vCanal.CodCanal = canal.ToString();
                vCanal.Localizar(Banco);

                // A user who is not the channel's responsible sees only the regions whose
                // Responsavel equals their login, quoted through Aspas.
                if (vCanal.Responsavel != usuario) { Sql = Sql + " AND Responsavel = '" + Aspas(usuario) + "'"; }
                else Pesquisa(canal, ativo, mostraBranco, Banco);


                // Only "S" or "N" narrow by situacao; any other value, including null, keeps every
                // situation.
                if (ativo == "S" || ativo == "N")
                {
                    Sql = Sql + " AND situacao='" + ativo + "' ";
                }
            }

            DsRegioes = dbAcess.execSql(Sql, Banco);

            if (dbAcess.Erros.Count > 0)
            {
                Erros.Add("Regioes.Pesquisa: " + dbAcess.Erros[0].ToString());
                return null;
            }

            return DsRegioes;
        } 

        public string CodCanal
        {
            get { return _CodCanal; }
            set { _CodCanal = value; }
        }

        public string CodRegiao
        {
            get { return _CodRegiao; }
            set { _CodRegiao = value; }
        }

        public string Descricao
        {
            get { return _Descricao; }
            set { _Descricao = value; }
        }

        public string Responsavel
        {
            get { return _Responsavel; }
            set { _Responsavel = value; }
        }

        public string EmailGerente
        {
            get { return _EmailGerente; }
            set { _EmailGerente = value; }
        }

        public int CodGrCli
        {
            get { return _CodGrCli; }
            set { _CodGrCli = value; }
        }
        public string Situacao
        {
            get { return _Situacao; }
            set { _Situacao = value; }
        }

        /// <summary>
        /// Exposes the error list by reference; each public method begins by clearing whichever
        /// list is current.
        /// </summary>
        public ArrayList Erro
        {
            get { return Erros; }
            set { Erros = value; }
        }

        /// <summary>
        /// Copies only the first row of DsRegioes into the properties and ignores any other rows. A
        /// missing column makes the DataRow indexer throw, and that becomes a false return with the
        /// exception text in Erro.
        /// </summary>
        private bool CarregaAtributos()
        {
            if (DsRegioes.Tables.Count == 0)
            {
                Erros.Add("Regioes.CarregaAtributos: Nenhum registro foi encontrado");
                return false;
            }

            if (DsRegioes.Tables[0].Rows.Count == 0)
            {
                Erros.Add("Regioes.CarregaAtributos: Nenhum registro foi encontrado");
                return false;
            }

            try
            {
                CodCanal = Funcoes.getString(DsRegioes.Tables[0].Rows[0]["CodCanal"]);
                CodRegiao = Funcoes.getString(DsRegioes.Tables[0].Rows[0]["CodRegiao"]);
                Descricao = Funcoes.getString(DsRegioes.Tables[0].Rows[0]["Descricao"]);
                Responsavel = Funcoes.getString(DsRegioes.Tables[0].Rows[0]["Responsavel"]);
                EmailGerente = Funcoes.getString(DsRegioes.Tables[0].Rows[0]["EmailGerente"]);
                CodGrCli = Funcoes.getInt(DsRegioes.Tables[0].Rows[0]["CodGrCli"]);
                Situacao = Funcoes.getString(DsRegioes.Tables[0].Rows[0]["Situacao"]);
            }
            catch (Exception e)
            {
                Erros.Add("Regioes.CarregaAtributos: " + e.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Doubles single quotes so text can sit inside a SQL literal, for example "D'Avila"
        /// becomes "D''Avila"; null stays null and then concatenates as empty, giving ''.
        /// </summary>
        private static string Aspas(string valor)
        {
            return valor == null ? null : valor.Replace("'", "''");
        }

        /// <summary>
        /// Uses long.TryParse with NumberStyles.Integer and the invariant culture: "12", "-3" and "
        /// 7 " pass, while "", null, "1.5" and "1,000" fail.
        /// </summary>
        private static bool CodigoValido(string valor)
        {
            long numero;
            return long.TryParse(valor, NumberStyles.Integer, CultureInfo.InvariantCulture, out numero);
        }

        private string Sql = "";
        /// <summary>
        /// One accessor serves every method of the instance; its Erros is read right after each
        /// call to decide success.
        /// </summary>
        dba.DbAcesso dbAcess = new dba.DbAcesso();
        /// <summary>
        /// Starts with no tables, so Modificar fails validation until Localizar or Pesquisa fills
        /// it.
        /// </summary>
        private DataSet DsRegioes = new DataSet();
        private ArrayList Erros = new ArrayList();
        private Util.Funcoes Funcoes = new Util.Funcoes();
        private string _CodCanal = "";
        private string _CodRegiao = "";
        private string _Descricao = "";
        private string _Responsavel = "";
        private string _EmailGerente = "";
        /// <summary>
        /// New instances default to "N", which Incluir stores if Situacao is never set.
        /// </summary>
        private string _Situacao = "N";
        private int _CodGrCli = 0;
    }
}
