/*
 * Supplies four lookup lists: species from ldp_familia, value groups, the categories of a group,
 * and the lines of a group and category. Each comes as code and description, ordered by
 * description. Each method clears the error list, runs one query through the shared DbAcesso, and
 * returns null with a prefixed message on failure. The category and line queries take codes chosen
 * from the earlier lists, so a caller narrows the choice from group to category to line.
 */
using System.Data;
using System.Collections;
using dba;
using Util;

namespace FENBETO
{
    public class EspecGrpCatLn
    {

        private string Sql = "";
        private DbAcesso dbAcess = new DbAcesso();
        private DataSet DsEspecies = new DataSet();
        private ArrayList Erros = new ArrayList();
        private Funcoes Funcoes = new Funcoes();

        public DataSet PesquisaEspecies(string Banco)
        {
            Erros.Clear();

            Sql = "SELECT fmCodigo, descricao FROM ldp_familia " +
                      "ORDER BY descricao";

            DsEspecies = dbAcess.execSql(Sql, Banco);

            if (dbAcess.Erros.Count > 0)
            {
                Erros.Add("EspecGrpCatLn.PesquisaEspecies: " + dbAcess.Erros[0].ToString());
                return null;
            }

            return DsEspecies;
        }

        public DataSet PesquisaGrupos(string Banco)
        {
            Erros.Clear();

            Sql = "SELECT CodGrLinha, Descricao FROM ldp_ld_grupo_valor " +
                      "ORDER BY Descricao";

            DsEspecies = dbAcess.execSql(Sql, Banco);


            if (dbAcess.Erros.Count > 0)
            {
                Erros.Add("EspecGrpCatLn.PesquisaGrupos: " + dbAcess.Erros[0].ToString());
                return null;
            }

            return DsEspecies;
        }

        public DataSet PesquisaCategorias(int grupo, string Banco)
        {
            Erros.Clear();

            // The int code is concatenated as a bare number with no quoting, so grupo 3 gives
            // CodGrLinha = 3.
            Sql = "SELECT CodCatLinha, Descricao FROM ldp_ld_categoria_linha " +
                   "WHERE CodGrLinha = " + grupo + " " +
                   "ORDER BY Descricao";

            DsEspecies = dbAcess.execSql(Sql, Banco);

            if (dbAcess.Erros.Count > 0)
            {
                Erros.Add("EspecGrpCatLn.PesquisaCategorias: " + dbAcess.Erros[0].ToString());
                return null;
            }

            return DsEspecies;
        }

        public DataSet PesquisaLinhas(int grupo, int categoria, string Banco)
        {
            Erros.Clear();

            // Both codes must match: grupo 3 and categoria 5 give CodGrLinha = 3 AND CodCatLinha =
            // 5.
            Sql = "SELECT CodLinha, Descricao FROM ldp_ld_linha " +
                   "WHERE CodGrLinha = " + grupo + " AND CodCatLinha = " + categoria + " " +
                   "ORDER BY Descricao";

            DsEspecies = dbAcess.execSql(Sql, Banco);

            if (dbAcess.Erros.Count > 0)
            {
                Erros.Add("EspecGrpCatLn.PesquisaLinhas: " + dbAcess.Erros[0].ToString());
                return null;
            }

            return DsEspecies;
        }
    }
}
