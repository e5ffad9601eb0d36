/*
 * Records changes to sales targets in metas_metas_historico and reads a target price from
 * metas_metas. Incluir logs a volume change and IncluirPreco a price change. Both write the same
 * five organisation codes, period, item, change time and user, differing only in which
 * before-and-after columns they fill. PesquisaPrecoMeta returns the Preco of one target row, or 0.
 * Errors collect in the Erro list, which each method clears on entry.
 */
using System;
using System.Data;
using System.Collections;
using dba;
using Util;

namespace FENBETO
{
    public class MetasHistorico
    {
        private string Sql = "";
        private DbAcesso dbAcess = new DbAcesso();
        private Funcoes funcoes = new Funcoes();
        private DataSet DsPreco = new DataSet();
        private ArrayList Erros = new ArrayList();

        /// <summary>
        /// The five code strings pass through Convert.ToInt32. A null string becomes 0, while text
        /// that is not a whole number in Int32 range throws FormatException or OverflowException
        /// out of this method, since nothing catches it.
        /// </summary>
        public bool Incluir(string Banco, string CodCanal, string CodRegiao,
                             string CodArea, string CodSubCanal, string CodSetor, System.DateTime Periodo,
                             string Item, decimal VolumeAnterior, decimal VolumeAtual, System.DateTime DataAlteracao,
                             string Usuario)
        {
            Erros.Clear();

            //Inclui na tabela SQL
            Sql = "INSERT INTO metas_metas_historico (CodCanal,CodRegiao,CodArea,CodSubCanal,CodSetor,Periodo,Item,VolumeAnterior,VolumeAtual,DataAlteracao,Usuario) " +
                  "      VALUES             (@CodCanal,@CodRegiao,@CodArea,@CodSubCanal,@CodSetor,@Periodo,@Item,@VolumeAnterior,@VolumeAtual,@DataAlteracao,@Usuario) ";

            dbAcess.addParam("@CodCanal", Convert.ToInt32(CodCanal));
            dbAcess.addParam("@CodRegiao", Convert.ToInt32(CodRegiao));
            dbAcess.addParam("@CodArea", Convert.ToInt32(CodArea));
            dbAcess.addParam("@CodSubCanal", Convert.ToInt32(CodSubCanal));
            dbAcess.addParam("@CodSetor", Convert.ToInt32(CodSetor));
            dbAcess.addParam("@Periodo", Periodo);
            dbAcess.addParam("@Item", Item);
            // Only the volume columns are filled here; PrecoAnterior and PrecoAtual are absent
            // from the column list.
            dbAcess.addParam("@VolumeAnterior", VolumeAnterior);
            dbAcess.addParam("@VolumeAtual", VolumeAtual);
            dbAcess.addParam("@DataAlteracao", DataAlteracao);
            dbAcess.addParam("@Usuario", Usuario);

            dbAcess.execQueryUpdate(Sql, Banco);

            if (dbAcess.Erros.Count > 0)
            {
                Erros.Add("MetasHistorico.Incluir: " + dbAcess.Erros[0].ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Counterpart of Incluir for prices, with the same codes and conversion rules, writing
        /// PrecoAnterior and PrecoAtual instead of the volume columns. Its error messages carry the
        /// Incluir prefix.
        /// </summary>
        public bool IncluirPreco(string Banco, string CodCanal, string CodRegiao,
                            string CodArea, string CodSubCanal, string CodSetor, System.DateTime Periodo,
                            string Item,  System.DateTime DataAlteracao,
                            string Usuario, decimal PrecoAnterior, decimal PrecoAtual)
        {
            Erros.Clear();

            //Inclui na tabela SQL
            Sql = "INSERT INTO metas_metas_historico (CodCanal,CodRegiao,CodArea,CodSubCanal,CodSetor,Periodo,Item,DataAlteracao,Usuario,PrecoAnterior,PrecoAtual) " +
                  "      VALUES             (@CodCanal,@CodRegiao,@CodArea,@CodSubCanal,@CodSetor,@Periodo,@Item,@DataAlteracao,@Usuario,@PrecoAnterior,@PrecoAtual) ";

            dbAcess.addParam("@CodCanal", Convert.ToInt32(CodCanal));
            dbAcess.addParam("@CodRegiao", Convert.ToInt32(CodRegiao));
            dbAcess.addParam("@CodArea", Convert.ToInt32(CodArea));
            dbAcess.addParam("@CodSubCanal", Convert.ToInt32(CodSubCanal));
            dbAcess.addParam("@CodSetor", Convert.ToInt32(CodSetor));
            dbAcess.addParam("@Periodo", Periodo);
            dbAcess.addParam("@Item", Item);
            dbAcess.addParam("@DataAlteracao", DataAlteracao);
            dbAcess.addParam("@Usuario", Usuario);
            dbAcess.addParam("@PrecoAnterior", PrecoAnterior);
            dbAcess.addParam("@PrecoAtual", PrecoAtual);

            dbAcess.execQueryUpdate(Sql, Banco);

            if (dbAcess.Erros.Count > 0)
            {
                Erros.Add("MetasHistorico.Incluir: " + dbAcess.Erros[0].ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns Preco for the row matching all five codes, the period and the item, restricted
        /// to CodCliente 999999. The result is 0 both when no row matches and on a query error, so
        /// only a non-empty Erro tells the two apart.
        /// </summary>
        public decimal PesquisaPrecoMeta(string Banco, string CodCanal, string CodRegiao,
                             string CodArea, string CodSubCanal, string CodSetor, System.DateTime Periodo,
                             string Item)
        {
            Erros.Clear();

            // Codes are compared as quoted text here, while the inserts pass them as integers. The
            // period is formatted with getDataSql. When several rows match, only row 0's Preco is
            // read and parsed through funcoes.getDec.
            Sql = "select Preco from metas_metas where CodCanal = '"+Aspas(CodCanal)+"' and CodRegiao = '"+Aspas(CodRegiao)+"' " +
                " and CodArea = '"+Aspas(CodArea)+"' and CodSubCanal = '"+Aspas(CodSubCanal)+"' and CodSetor = '"+Aspas(CodSetor)+"'" +
                " and CodCliente = 999999 and Periodo = '"+funcoes.getDataSql(Periodo)+"' and Item = '"+Aspas(Item)+"' ";
            

            DsPreco = dbAcess.execSql(Sql, Banco);

            if (dbAcess.Erros.Count > 0)
            {
                Erros.Add("MetasHistorico.Incluir: " + dbAcess.Erros[0].ToString());
                return 0;
            }

            if (DsPreco.Tables.Count == 0 || DsPreco.Tables[0].Rows.Count == 0)
            {
                return 0;
            }
            return funcoes.getDec(DsPreco.Tables[0].Rows[0]["Preco"].ToString());
        }

    public ArrayList Erro { get { return Erros; } set { Erros = value; } }

        /// <summary>
        /// Doubles single quotes so each code fits inside its quoted literal, and null becomes an
        /// empty string.
        /// </summary>
        private string Aspas(string valor)
        {
            if (valor == null)
                return "";
            return valor.Replace("'", "''");
        }

    }
}
