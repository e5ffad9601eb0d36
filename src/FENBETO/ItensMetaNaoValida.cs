/*
 * Selects items in a code range, narrowed by family, group, category and line, split by whether
 * they have a row in ldp_ld_item_nao_trava_meta for a given date. Replicating copies one date's
 * item codes to another date, both in that table through DbAcesso and in
 * pub.[ld-item-nao-trava-meta] through DbAcessoProgress. Deleting clears one date from both.
 * Failures go to the public string Erros, which keeps one message at a time and is not reset when
 * a call succeeds.
 */
using System;
using System.Data;
using dba;
using Util;

namespace FENBETO
{
    public class ItensMetaNaoValida
    {
        public string Erros;

        private string Sql = "";
        private DbAcesso dbAcess = new DbAcesso();
        private Funcoes Funcoes = new Funcoes();

        /// <summary>
        /// Returns items whose code lies between item1 and item2 inclusive, compared as text, that
        /// have no ldp_ld_item_nao_trava_meta row for periodo. LocalizarItemMesNaoTrava applies the
        /// same filters but requires such a row instead.
        /// </summary>
        public DataSet LocalizarItemMes(string item1, string item2, int especie, int grupo,
                                        int categoria, int linha, DateTime periodo, string Banco)
        {
            Sql = "SELECT it.descItem as descItem, it.itCodigo as Cod FROM ldp_item it " +
                  " INNER JOIN ldp_ld_ext_item ext_it " +
                  "    ON it.itCodigo = ext_it.ItCodigo " +
                  " WHERE it.itCodigo BETWEEN '" + Aspas(item1) + "' AND '" + Aspas(item2) + "' " +
                  " AND it.itCodigo <> 'debito direto' AND it.itCodigo <> 'kit co' AND it.itCodigo <> '' ";
            // A nonzero code gives an equality test and zero gives a not-zero test: especie 12
            // adds AND it.fmCodigo = 12, while especie 0 adds AND it.fmCodigo <> 0. Under SQL
            // comparison rules, a NULL code passes neither form. Group, category and line follow
            // the same rule.
            Sql += ( especie != 0 ? " AND it.fmCodigo = " + especie : " AND it.fmCodigo <> " + especie );
            Sql += ( grupo != 0 ? " AND ext_it.CodGrLinha = " + grupo : " AND ext_it.CodGrLinha <> " + grupo );
            Sql += ( categoria != 0 ? " AND ext_it.CodCatLinha = " + categoria : " AND ext_it.CodCatLinha <> " + categoria );
            Sql += ( linha != 0 ? " AND ext_it.CodLinha = " + linha : " AND ext_it.CodLinha <> " + linha );
            // Correlated subquery that drops an item when a row with its code and the periodo date
            // exists.
            Sql += " AND it.itCodigo NOT IN (SELECT itCodigo FROM ldp_ld_item_nao_trava_meta WHERE " +
                    " itCodigo = it.itCodigo AND dtValidade = '" + Funcoes.getDataSqlN(periodo) + "')";

            DataSet ds = dbAcess.execSql(Sql, Banco);

            if (dbAcess.Erros.Count > 0)
            {
                Erros = "ItensMetaNaoValida.LocalizarItensMetaMês: " + dbAcess.Erros[0].ToString();
                return null;
            }
            return ds;
        }

        public DataSet LocalizarItemMesNaoTrava(string item1, string item2, int especie, int grupo,
                                        int categoria, int linha, DateTime periodo, string Banco)
        {

            Sql = "SELECT it.descItem as descItem, it.itCodigo as Cod FROM ldp_item it " +
                  " INNER JOIN ldp_ld_ext_item ext_it " +
                  "    ON it.itCodigo = ext_it.ItCodigo " +
                  " INNER JOIN ldp_ld_item_nao_trava_meta it_nao_trava " +
                  "    ON ext_it.ItCodigo = it_nao_trava.itCodigo " +
                  " WHERE it.itCodigo BETWEEN '" + Aspas(item1) + "' AND '" + Aspas(item2) + "' " +
                  " AND it_nao_trava.dtValidade = '" + Funcoes.getDataSqlN(periodo) + "' " +
                  " AND it.itCodigo <> 'debito direto' AND it.itCodigo <> 'kit co' AND it.itCodigo <> '' ";
            Sql += (especie != 0 ? " AND it.fmCodigo = " + especie : " AND it.fmCodigo <> " + especie);
            Sql += (grupo != 0 ? " AND ext_it.CodGrLinha = " + grupo : " AND ext_it.CodGrLinha <> " + grupo);
            Sql += (categoria != 0 ? " AND ext_it.CodCatLinha = " + categoria : " AND ext_it.CodCatLinha <> " + categoria);
            Sql += (linha != 0 ? " AND ext_it.CodLinha = " + linha : " AND ext_it.CodLinha <> " + linha);

            DataSet ds = dbAcess.execSql(Sql, Banco);

            if (dbAcess.Erros.Count > 0)
            {
                Erros = "ItensMetaNaoValida.LocalizarItemMesNaoTrava: " + dbAcess.Erros[0].ToString();
                return null;
            }
            return ds;
        }

        /// <summary>
        /// Reads the codes stored for dt1 and, for each one, inserts a dt2 row into the SQL table
        /// and then into the pub table through db. That second insert formats the date with
        /// getDataSql, not getDataSqlN. An error on the SQL insert is stored in Erros but the loop
        /// goes on. An error on the second insert returns false at once, and rows already copied
        /// stay.
        /// </summary>
        public bool ReplicarDadosMes(DateTime dt1, DateTime dt2, string Banco)
        {
            DbAcessoProgress db = new DbAcessoProgress("ems2espe", false, true, Banco);
            
            Sql = "SELECT itCodigo FROM ldp_ld_item_nao_trava_meta WHERE dtValidade = '" + Funcoes.getDataSqlN(dt1) + "'";


            DataSet ds = dbAcess.execSql(Sql, Banco);
            if (dbAcess.Erros.Count > 0)
            {
                Erros = "ItensMetaNaoValida.ReplicarDadosMes1: " + dbAcess.Erros[0].ToString();
                return false;
            }

            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                // No column list is given, so the values are positional in the table's column
                // order: date first, then item code.
                Sql = "INSERT INTO ldp_ld_item_nao_trava_meta " +
                        "     VALUES ('" + Funcoes.getDataSqlN(dt2) + "', '" + Aspas(ds.Tables[0].Rows[i]["itCodigo"].ToString()) + "')";

                dbAcess.execSql(Sql, Banco);

                if (dbAcess.Erros.Count > 0)
                {
                    Erros = "ItensMetaNaoValida.ReplicarDadosMes2: " + dbAcess.Erros[0].ToString();
                }
            
                //Salvando no ADM
                Sql = "INSERT INTO pub.[ld-item-nao-trava-meta] ([it-codigo],[dt-validade]) " +
                        " VALUES ('" + Aspas(ds.Tables[0].Rows[i]["itCodigo"].ToString()) + "','" + Funcoes.getDataSql(dt2) + "')";

                 db.Update(Sql, "ems2espe", Banco);

                if (db.Erro.Count > 0)
                {
                    Erros = "ItensMetaNaoValida.ReplicarDadosMes2: " + db.Erro[0].ToString();
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Deletes every row for dt from the SQL table, then from the pub table. If the first
        /// delete fails, false is returned without trying the second.
        /// </summary>
        public bool ApagarDadosReplicados(DateTime dt, string Banco)
        {

            DbAcessoProgress db = new DbAcessoProgress("ems2espe", false, true, Banco);

            Sql = "DELETE FROM ldp_ld_item_nao_trava_meta WHERE dtValidade = '" + Funcoes.getDataSqlN(dt) + "'";


            dbAcess.execSql(Sql, Banco);
            if (dbAcess.Erros.Count > 0)
            {
                Erros = "ItensMetaNaoValida.ReplicarDadosMes1: " + dbAcess.Erros[0].ToString();
                return false;
            }

            //limpando ADM
            Sql = "DELETE FROM pub.[ld-item-nao-trava-meta] WHERE [dt-validade]='"+Funcoes.getDataSql(dt)+"'";

            db.Update(Sql, "ems2espe", Banco);

            if (db.Erro.Count > 0)
            {
                Erros = "ItensMetaNaoValida.ReplicarDadosMes2: " + db.Erro[0].ToString();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same query as EspecGrpCatLn.PesquisaEspecies, but errors are reported through the string
        /// Erros and no result is cached. The group, category and line lookups below follow the
        /// same pattern.
        /// </summary>
        public DataSet PesquisaEspecies(string Banco)
        {
            Sql = "SELECT fmCodigo, descricao FROM ldp_familia " +
                      "ORDER BY descricao";

            DataSet ds = dbAcess.execSql(Sql, Banco);

            if (dbAcess.Erros.Count > 0)
            {
                Erros = "EspecGrpCatLn.PesquisaEspecies: " + dbAcess.Erros[0].ToString();
                return null;
            }

            return ds;
        }

        public DataSet PesquisaGrupos(string Banco)
        {
            Sql = "SELECT CodGrLinha, Descricao FROM ldp_ld_grupo_valor " +
                      "ORDER BY Descricao";

            DataSet ds = dbAcess.execSql(Sql, Banco);


            if (dbAcess.Erros.Count > 0)
            {
                Erros = "EspecGrpCatLn.PesquisaGrupos: " + dbAcess.Erros[0].ToString();
                return null;
            }

            return ds;
        }

        public DataSet PesquisaCategorias(int grupo, string Banco)
        {
            Sql = "SELECT CodCatLinha, Descricao FROM ldp_ld_categoria_linha " +
                   "WHERE CodGrLinha = " + grupo + " " +
                   "ORDER BY Descricao";

            DataSet ds = dbAcess.execSql(Sql, Banco);

            if (dbAcess.Erros.Count > 0)
            {
                Erros = "EspecGrpCatLn.PesquisaCategorias: " + dbAcess.Erros[0].ToString();
                return null;
            }

            return ds;
        }

        public DataSet PesquisaLinhas(int grupo, int categoria, string Banco)
        {
            Sql = "SELECT CodLinha, Descricao FROM ldp_ld_linha " +
                   "WHERE CodGrLinha = " + grupo + " AND CodCatLinha = " + categoria + " " +
                   "ORDER BY Descricao";

            DataSet ds = dbAcess.execSql(Sql, Banco);

            if (dbAcess.Erros.Count > 0)
            {
                Erros = "EspecGrpCatLn.PesquisaLinhas: " + dbAcess.Erros[0].ToString();
                return null;
            }

            return ds;
        }

        public DataSet PesquisaPeriodos(string Banco)
        {
            // Takes the ten most recent rows of metas_periodos and adds a text dtValidade of day
            // 01, month and year. The month is not zero-padded, so a Periodo in month 3 yields
            // '01/3/' followed by the year.
            Sql = "SELECT top 10 *, '01/' + CONVERT(varchar, MONTH(Periodo)) + '/' + CONVERT(varchar, YEAR(Periodo)) as dtValidade " +
                   "FROM metas_periodos order by Periodo desc ";
                
            DataSet ds = dbAcess.execSql(Sql, Banco);

            if (dbAcess.Erros.Count > 0)
            {
                Erros = "EspecGrpCatLn.PesquisaPeriodo: " + dbAcess.Erros[0].ToString();
                return null;
            }

            return ds;
        }

        /// <summary>
        /// Doubles single quotes (ab'c becomes ab''c), and null becomes an empty string.
        /// </summary>
        private string Aspas(string valor)
        {
            if (valor == null)
                return "";
            return valor.Replace("'", "''");
        }
    }
}
