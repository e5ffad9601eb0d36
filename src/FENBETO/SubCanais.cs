/*
 * Keeps sub-channel records, keyed by four codes (sub-channel, area, region and channel), in step
 * across two stores. One store is pub.[ld-metas-sub-canais], reached through a
 * dba.DbAcessoProgress made per call, and the other is metas_sub_canais, reached through the
 * shared dbAcess. Incluir, Modificar and Excluir each clear Erros, pass Validar, write the first
 * store and then the second, and stop with false at the first failure. Localizar fetches one row
 * into DsSubCanais and copies it into the properties, which Modificar needs beforehand; Pesquisar
 * lists the sub-channels of one area, region and channel. Most messages carry the prefix
 * "Canais.", and those from Localizar carry "SubCanal.".
 */
using System;
using System.Data;
using System.Collections;
using System.Globalization;

namespace FENBETO
{
    public class SubCanais
    {
        /// <summary>
        /// If the insert into pub.[ld-metas-sub-canais] fails nothing else runs. If the later
        /// insert into metas_sub_canais fails, the first row remains and false is returned.
        /// </summary>
        public bool Incluir(string Banco)
        {
            Erros.Clear();

            // With "add", codes that do not parse as integers and a key already in
            // metas_sub_canais are both refused before any write.
            bool Resultado = Validar("add", Banco);
            if (Resultado == false) { return false; }

            dba.DbAcessoProgress dbAcessoProgress = new dba.DbAcessoProgress("ems2espe", false, true, Banco);

            // Example: with codes 4, 3, 2, 1, Descricao "Loja", Responsavel left empty and
            // Situacao at its default, the values read "VALUES (4,3,2,1,'Loja','','N' )".
            Sql = "INSERT INTO pub.[ld-metas-sub-canais] ([cod-sub-canal],[cod-area],[cod-regiao],[cod-canal],[descricao],[responsavel],[situacao]) " +
                   " VALUES (" + CodSubCanal + "," + CodArea + "," + 
                   CodRegiao + "," + CodCanal + ",'" + Aspas(Descricao) + "','" + 
                   Aspas(Responsavel) + "','" + 
                   Aspas(Situacao) + "' )";
            dbAcessoProgress.Update(Sql, "ems2espe", Banco);

            Resultado = dbAcessoProgress.Erro.Count <= 0;
            if (Resultado == false)
            {
                // Erros now points at the accessor's list, so its messages reach Erro without any
                // prefix.
                Erros = dbAcessoProgress.Erro;
                return false;
            }

            // Named parameters carry the raw values here, so Aspas is not applied.
            Sql = "INSERT INTO metas_sub_canais (CodSubCanal,CodArea,CodRegiao,CodCanal,Descricao,Situacao,Responsavel) " +
                   "     VALUES              (@CodSubCanal,@CodArea,@CodRegiao,@CodCanal,@Descricao,@Situacao,@Responsavel) ";
            dbAcess.addParam("@CodSubCanal", CodSubCanal);
            dbAcess.addParam("@CodArea", CodArea);
            dbAcess.addParam("@CodRegiao", CodRegiao);
            dbAcess.addParam("@CodCanal", CodCanal);
            dbAcess.addParam("@Descricao", Descricao);
            dbAcess.addParam("@Situacao", Situacao);
            dbAcess.addParam("@Responsavel", Responsavel);
            dbAcess.execQueryUpdate(Sql, Banco);

            Resultado = dbAcess.Erros.Count <= 0;
            if (Resultado == false)
            {
                // Only the first dbAcess message is reported.
                Erros.Add("Canais.Incluir: " + dbAcess.Erros[0].ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Changes only Descricao, Responsavel and Situacao; all four codes serve solely to select
        /// the row in both stores.
        /// </summary>
        public bool Modificar(string Banco)
        {
            Erros.Clear();

            // The "mod" check passes only when DsSubCanais holds at least one row from an earlier
            // Localizar or Pesquisar on this instance.
            bool Resultado = Validar("mod", Banco);
            if (Resultado == false) { return false; }

            dba.DbAcessoProgress dbAcessoProgress = new dba.DbAcessoProgress("ems2espe", false, true, Banco);

            Sql = "UPDATE pub.[ld-metas-sub-canais] SET " +
                   " [descricao]='" + Aspas(Descricao) +
                   "', [responsavel]='" + Aspas(Responsavel) +
                   "',  [situacao]='" + Aspas(Situacao) + "'" +
                   "  WHERE [cod-sub-canal]=" + CodSubCanal +
                   "    AND [cod-area]=" + CodArea +
                   "    AND [cod-regiao]=" + CodRegiao +
                   "    AND [cod-canal]=" + CodCanal +
                   " ";
            dbAcessoProgress.Update(Sql, "ems2espe", Banco);

            Resultado = dbAcessoProgress.Erro.Count <= 0;
            if (Resultado == false)
            {
                Erros = dbAcessoProgress.Erro;
                return false;
            }

            Sql = "UPDATE metas_sub_canais SET Descricao=@Descricao,Situacao=@Situacao,Responsavel=@Responsavel " +
                " WHERE CodSubCanal=@CodSubCanal AND CodArea=@CodArea AND CodRegiao=@CodRegiao AND CodCanal=@CodCanal ";
            dbAcess.addParam("@CodSubCanal", CodSubCanal);
            dbAcess.addParam("@CodArea", CodArea);
            dbAcess.addParam("@CodRegiao", CodRegiao);
            dbAcess.addParam("@CodCanal", CodCanal);
            dbAcess.addParam("@Descricao", Descricao);
            dbAcess.addParam("@Situacao", Situacao);
            dbAcess.addParam("@Responsavel", Responsavel);
            dbAcess.execQueryUpdate(Sql, Banco);
        
            Resultado = dbAcess.Erros.Count <= 0;
            if (Resultado == false)
            {
                Erros.Add("Canais.Modificar: " + dbAcess.Erros[0].ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Removes the key from both stores in the same order as the other writers; "del"
        /// validation checks only that the four codes are numeric.
        /// </summary>
        public bool Excluir(string Banco)
        {
            Erros.Clear();

            bool Resultado = Validar("del", Banco);
            if (Resultado == false) { return false; }

            dba.DbAcessoProgress dbAcessoProgress = new dba.DbAcessoProgress("ems2espe", false, true, Banco);

            Sql = "DELETE pub.[ld-metas-sub-canais]" +
                   "  WHERE [cod-sub-canal]=" + CodSubCanal +
                   "    AND [cod-area]=" + CodArea +
                   "    AND [cod-regiao]=" + CodRegiao +
                   "    AND [cod-canal]=" + CodCanal +
                   " ";
            dbAcessoProgress.Update(Sql, "ems2espe", Banco);

            Resultado = dbAcessoProgress.Erro.Count <= 0;
            if (Resultado == false)
            {
                Erros = dbAcessoProgress.Erro;
                return false;
            }

            Sql = " DELETE FROM metas_sub_canais" +
                " WHERE CodSubCanal=@CodSubCanal AND CodArea=@CodArea AND CodRegiao=@CodRegiao AND CodCanal=@CodCanal ";
            dbAcess.addParam("@CodSubCanal", CodSubCanal);
            dbAcess.addParam("@CodArea", CodArea);
            dbAcess.addParam("@CodRegiao", CodRegiao);
            dbAcess.addParam("@CodCanal", CodCanal);
            dbAcess.execQueryUpdate(Sql, Banco);

            Resultado = dbAcess.Erros.Count <= 0;
            if (Resultado == false)
            {
                Erros.Add("Canais.Excluir: " + dbAcess.Erros[0].ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Every status requires all four codes to parse as integers. "mod" and "add" then add
        /// their own checks, and other strings, such as "del", stop after the code check.
        /// </summary>
        private bool Validar(string Status, string Banco)
        {
            Erros.Clear();
            DataSet dsResult;

            if (!CodigoValido(CodSubCanal) || !CodigoValido(CodArea) || !CodigoValido(CodRegiao) || !CodigoValido(CodCanal))
            {
                Erros.Add("Canais.Validar: Codigo invalido");
                return false;
            }

            if (Status == "mod")
            {
                if (DsSubCanais.Tables.Count == 0)
                {
                    Erros.Add("Canais.Validar: O Metodo Localizar deve ser executado antes do Modificar");
                    return false;
                }

                if (DsSubCanais.Tables[0].Rows.Count == 0)
                {
                    Erros.Add("Canais.Validar: Canais nao encontrado");
                    return false;
                }
            }

            if (Status == "add")
            {
                // The codes are concatenated directly, having just passed CodigoValido.
                Sql = "SELECT CodSubCanal FROM metas_sub_canais" +
                    " WHERE CodSubCanal=" + CodSubCanal +
                    "    AND CodArea=" + CodArea +
                    "    AND CodRegiao=" + CodRegiao +
                    "    AND CodCanal=" + CodCanal +
                    " ";
                dsResult = dbAcess.execSql(Sql, Banco);

                if (dbAcess.Erros.Count > 0)
                {
                    Erros = dbAcess.Erros;
                    return false;
                }

                // A single match is enough to refuse the insert.
                if (dsResult.Tables[0].Rows.Count > 0)
                {
                    Erros.Add("Canais.Validar: Canais ja cadastrado");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// DsSubCanais is emptied first, so a return for invalid codes leaves no earlier rows for
        /// Modificar to accept. On success the properties are reloaded from the stored row.
        /// </summary>
        public bool Localizar(string Banco)
        {
            DsSubCanais = new DataSet();
            Erros.Clear();

            if (!CodigoValido(CodSubCanal) || !CodigoValido(CodArea) || !CodigoValido(CodRegiao) || !CodigoValido(CodCanal))
            {
                Erros.Add("SubCanal.Localizar: Codigo invalido");
                return false;
            }

            Sql = "SELECT * FROM metas_sub_canais" +
                " WHERE CodSubCanal=" + CodSubCanal +
                "    AND CodArea=" + CodArea +
                "    AND CodRegiao=" + CodRegiao +
                "    AND CodCanal=" + CodCanal +
                " ";
            DsSubCanais = dbAcess.execSql(Sql, Banco);

            if (dbAcess.Erros.Count > 0)
            {
                Erros.Add("SubCanal.Localizar: " + dbAcess.Erros[0].ToString());
                return false;
            }

            // No matching row makes CarregaAtributos return false with "Nenhum registro foi
            // encontrado".
            if (CarregaAtributos() == false) { return false; };

            return true;
        }

        /// <summary>
        /// The returned DataSet also becomes DsSubCanais; on a query error the result is null and
        /// the message goes to Erro under the prefix "Canais.Localizar".
        /// </summary>
        public DataSet Pesquisar(int canal, int regiao, int area, String ativo, String mostraBranco, string Banco)
        {
            Erros.Clear();

            // UNION pairs columns by position, so SELECT * on metas_sub_canais must yield seven
            // columns lining up with this blank row's codcanal, codregiao, codarea and
            // codsubcanal, then the text fields.
            if (mostraBranco == "S")
            {
                Sql = "SELECT 0 as codcanal, 0 as codregiao, 0 as codarea, 0 as codsubcanal, " +
                       "       '' as Descricao, '' as responsavel, 'S' as situacao UNION    ";
            }
            else
            {
                Sql = "";
            }

            // Example: canal 1, regiao 2, area 3 and ativo "S" give "SELECT * FROM
            // metas_sub_canais WHERE CodArea=3 AND CodRegiao=2 AND CodCanal=1 AND Situacao = 'S'
            // ".
            Sql = Sql + "SELECT * FROM metas_sub_canais" +
                " WHERE CodArea=" + area.ToString() +
                "    AND CodRegiao=" + regiao.ToString() +
                "    AND CodCanal=" + canal.ToString() +
                " ";

            // Any ativo other than "S" or "N", including null, leaves every situation in the list.
            if (ativo == "S" || ativo == "N")
            {
                Sql = Sql + " AND Situacao = '" + ativo + "' ";
            }

            DsSubCanais = dbAcess.execSql(Sql, Banco);

            if (dbAcess.Erros.Count > 0)
            {
                Erros.Add("Canais.Localizar: " + dbAcess.Erros[0].ToString());
                return null;
            }

            return DsSubCanais;
        } 

        public string CodCanal
        {
            get { return _CodCanal; }
            set { _CodCanal = value; }
        }

        public string CodSubCanal
        {
            get { return _CodSubCanal; }
            set { _CodSubCanal = value; }
        }

        public string CodArea
        {
            get { return _CodArea; }
            set { _CodArea = value; }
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

        public string Situacao
        {
            get { return _Situacao; }
            set { _Situacao = value; }
        }

        /// <summary>
        /// Returns the current error list by reference; the setter lets a caller swap it, and the
        /// next public call clears whichever list is then current.
        /// </summary>
        public ArrayList Erro
        {
            get { return Erros; }
            set { Erros = value; }
        }

        /// <summary>
        /// Reads only the first row; a missing column throws from the DataRow indexer and ends as
        /// false, with the exception text added to Erro.
        /// </summary>
        private bool CarregaAtributos()
        {
            if (DsSubCanais.Tables.Count == 0)
            {
                Erros.Add("Canais.CarregaAtributos: Nenhum registro foi encontrado");
                return false;
            }

            if (DsSubCanais.Tables[0].Rows.Count == 0)
            {
                Erros.Add("Canais.CarregaAtributos: Nenhum registro foi encontrado");
                return false;
            }

            try
            {
                CodSubCanal = Funcoes.getString(DsSubCanais.Tables[0].Rows[0]["CodSubCanal"]);
                CodArea = Funcoes.getString(DsSubCanais.Tables[0].Rows[0]["CodArea"]);
                CodRegiao = Funcoes.getString(DsSubCanais.Tables[0].Rows[0]["CodRegiao"]);
                CodCanal = Funcoes.getString(DsSubCanais.Tables[0].Rows[0]["CodCanal"]);
                Descricao = Funcoes.getString(DsSubCanais.Tables[0].Rows[0]["Descricao"]);
                Responsavel = Funcoes.getString(DsSubCanais.Tables[0].Rows[0]["Responsavel"]);
                Situacao = Funcoes.getString(DsSubCanais.Tables[0].Rows[0]["Situacao"]);
            }
            catch (Exception e)
            {
                Erros.Add("Canais.CarregaAtributos: " + e.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// "Loja d'Agua" becomes "Loja d''Agua" so the quote survives inside a SQL literal; null
        /// stays null and concatenates as empty.
        /// </summary>
        private static string Aspas(string valor)
        {
            return valor == null ? null : valor.Replace("'", "''");
        }

        /// <summary>
        /// "0" and "+5" pass, while "abc" and "99999999999999999999", which is beyond the range of
        /// long, fail.
        /// </summary>
        private static bool CodigoValido(string valor)
        {
            long numero;
            return long.TryParse(valor, NumberStyles.Integer, CultureInfo.InvariantCulture, out numero);
        }

        private string Sql = "";
        dba.DbAcesso dbAcess = new dba.DbAcesso();
        /// <summary>
        /// Starts with no tables, so Modificar fails validation until a lookup or listing fills it.
        /// </summary>
        private DataSet DsSubCanais = new DataSet();
        private ArrayList Erros = new ArrayList();
        private Util.Funcoes Funcoes = new Util.Funcoes();
        private string _CodSubCanal = "";
        private string _CodArea = "";
        private string _CodRegiao = "";
        private string _CodCanal = "";
        private string _Descricao = "";
        private string _Responsavel = "";
        /// <summary>
        /// Defaults to "N", the value stored by Incluir when Situacao is never assigned.
        /// </summary>
        private string _Situacao = "N";
    }
}
