/*
 * Looks up storage-expense rows in ldp_ld_despesa_armazenagem for one start-of-validity date.
 * Plain properties are also held alongside the error list, but Pesquisa neither reads nor sets
 * them.
 */
using System;
using System.Data;
using System.Collections;
using dba;
using Util;


namespace FENBETO
{
    public class CodsArmazenagem
    {
        private string Sql = "";
        private DbAcesso dbAcess = new DbAcesso();
        private DataSet DsCodsArmazenagem = new DataSet();
        private ArrayList Erros = new ArrayList();
        private Funcoes Funcoes = new Funcoes();

        private string _CodEstabel = "";
        private DateTime _DtIniValidade;
        private string _VlArmazenagem = "";

        //Recebe a data Inicial de Validade de uma despesa de armazenagem
        public DataSet Pesquisa(DateTime dtIniValidade, string Banco)
        {
            Erros.Clear();

            // Matches dtIniValidade exactly against the date as formatted by Funcoes.getDataSqlN.
            // On error it returns null with the message in Erro. Otherwise the result is also kept
            // in DsCodsArmazenagem.
            Sql = "SELECT * FROM ldp_ld_despesa_armazenagem "+ 
                   "WHERE dtIniValidade='"+Funcoes.getDataSqlN(dtIniValidade)+"' ";

            DsCodsArmazenagem = dbAcess.execSql(Sql, Banco);

            if (dbAcess.Erros.Count > 0)
            {
                Erros.Add("CodsArmazenagem.Pesquisa: " + dbAcess.Erros[0].ToString());
                return null;
            }

            return DsCodsArmazenagem;
        }

        public string CodEstabel
        {
            get { return _CodEstabel; }
            set { _CodEstabel = value; }
        }

        public DateTime DtIniValidade
        {
            get { return _DtIniValidade; }
            set { _DtIniValidade = value; }
        }
         
        public string VlArmazenagem
        {
            get { return _VlArmazenagem; }
            set { _VlArmazenagem = value; }
        }

        public ArrayList Erro { get { return Erros; } set { Erros = value; } }

    }

}
