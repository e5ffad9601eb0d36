/*
 * Keeps channel records in two tables at once. Each write first runs as literal SQL through
 * DbAcessoProgress against pub.[ld-metas-canais], then as a parameterized statement through
 * DbAcesso against metas_canais, and a failure in the first step returns before the second is
 * tried. The public properties carry one record: Localizar fills them from metas_canais, and
 * Modificar only passes Validar once DsCanais holds a table with rows. Every public method clears
 * Erros and reports failure through a false or null result, with the messages readable through
 * Erro. The Pesquisa overloads return channel lists, and the user-aware one narrows by
 * responsibility and falls back to a placeholder row.
 */
using System;
using System.Collections;
using dba;
using Util;
using System.Data;
using System.Globalization;

namespace FENBETO
{
  public class Canais
  {

    private string Sql = "";
    private DbAcesso dbAcess = new DbAcesso();
    /// <summary>
    /// Holds the result of the last Localizar or Pesquisa. Validar reads it for the "mod" check, so
    /// whichever of those ran last decides whether Modificar may proceed.
    /// </summary>
    private DataSet DsCanais = new DataSet();
    private ArrayList Erros = new ArrayList();
    private Funcoes Funcoes = new Funcoes();



    #region Gatilhos
    private string _CodCanal = "";
    private string _Descricao = "";
    private string _Responsavel = "";
    /// <summary>
    /// Starts as "N", so a record passed to Incluir without setting Situacao is stored with that
    /// value.
    /// </summary>
    private string _Situacao = "N";
    #endregion




    public bool Incluir(string Banco)
    {
      Erros.Clear();
      DbAcessoProgress dbProgress;

      // Validar checks that the code is numeric and, for "add", that metas_canais has no row with
      // it yet; pub.[ld-metas-canais] is not checked for duplicates.
      bool exec = Validar("add", Banco);
      if (!exec)
        return false;



      dbProgress = new DbAcessoProgress("ems2espe", false, true, Banco);

      // CodCanal goes in unquoted, which is why Validar insists it parses as a whole number. The
      // text fields are quoted, and Aspas doubles any single quote, so D'agua is sent as
      // 'D''agua'.
      Sql = "INSERT INTO pub.[ld-metas-canais] ([cod-canal],[descricao],[responsavel],[situacao]) "
          + " VALUES (" + CodCanal + ",'" + Aspas(Descricao) + "','" + Aspas(Responsavel) + "','" + Aspas(Situacao) + "')";


      dbProgress.Update(Sql, "ems2espe", Banco);
      exec = dbProgress.Erro.Count <= 0;
      if (!exec)
      {
        // Erros now refers to the same list object as dbProgress.Erro, not to a copy of its
        // entries.
        Erros = dbProgress.Erro;
        return false;
      }

      // If this second write fails, the row already written to pub.[ld-metas-canais] stays,
      // because nothing in this method undoes the first step.
      Sql = "INSERT INTO metas_canais (CodCanal,Descricao,Situacao,Responsavel) "
            + "     VALUES              (@CodCanal,@Descricao,@Situacao,@Responsavel) ";
      // Parameters are added to the shared dbAcess field just before the statement that uses them.
      dbAcess.addParam("@CodCanal", CodCanal);
      dbAcess.addParam("@Descricao", Descricao);
      dbAcess.addParam("@Situacao", Situacao);
      dbAcess.addParam("@Responsavel", Responsavel);
      dbAcess.execQueryUpdate(Sql, Banco);
      exec = dbAcess.Erros.Count <= 0;
      if (!exec)
      {
        // Only the first message from dbAcess is kept, prefixed with the method name.
        Erros.Add("Canais.Incluir: " + dbAcess.Erros[0].ToString());
        return false;
      }

      return true;
    }


    public bool Modificar(string Banco)
    {
      Erros.Clear();
      DbAcessoProgress dbProgress;

      // The "mod" validation needs a prior Localizar or Pesquisa that left rows in DsCanais. Those
      // rows are only counted, not compared with CodCanal.
      bool exec = Validar("mod", Banco);
      if (!exec)
        return false;

      dbProgress = new DbAcessoProgress("ems2espe", false, true, Banco);
      // Rewrites every non-key column from the current properties, so fields not changed after
      // Localizar are written back with their loaded values.
      Sql = "UPDATE pub.[ld-metas-canais]"
          + " SET  [descricao]='" + Aspas(Descricao) + "', [responsavel]='" + Aspas(Responsavel) + "',"
          + "  [situacao]='" + Aspas(Situacao) + "' "
          + " WHERE [cod-Canal]=" + CodCanal + " ";
      dbProgress.Update(Sql, "ems2espe", Banco);
      exec = dbProgress.Erro.Count <= 0;
      if (!exec)
      {
        Erros = dbProgress.Erro;
        return false;
      }

      Sql = "UPDATE metas_Canais"
            + " SET Descricao=@Descricao,Situacao=@Situacao,Responsavel=@Responsavel "
            + " WHERE CodCanal=@CodCanal ";
      dbAcess.addParam("@CodCanal", CodCanal);
      dbAcess.addParam("@Descricao", Descricao);
      dbAcess.addParam("@Situacao", Situacao);
      dbAcess.addParam("@Responsavel", Responsavel);
      dbAcess.execQueryUpdate(Sql, Banco);
      exec = dbAcess.Erros.Count <= 0;
      if (!exec)
      {
        Erros.Add("Canais.Modificar: " + dbAcess.Erros[0].ToString());
        return false;
      }

      return true;
    }


    public bool Excluir(string Banco)
    {
      Erros.Clear();
      DbAcessoProgress dbProgress;

      // The "del" check only tests that CodCanal is numeric, so a code with no stored row is not
      // rejected here.
      bool exec = Validar("del", Banco);
      if (!exec)
        return false;

      dbProgress = new DbAcessoProgress("ems2espe", false, true, Banco);
      Sql = "DELETE pub.[ld-metas-canais]"
          + "  WHERE [cod-Canal]=" + CodCanal + " ";
      dbProgress.Update(Sql, "ems2espe", Banco);
      exec = dbProgress.Erro.Count <= 0;
      if (!exec)
      {
        Erros = dbProgress.Erro;
        return false;
      }

      Sql = " DELETE FROM metas_Canais "
          + " WHERE CodCanal=@CodCanal ";
      dbAcess.addParam("@CodCanal", CodCanal);
      dbAcess.execQueryUpdate(Sql, Banco);
      exec = dbAcess.Erros.Count <= 0;
      if (!exec)
      {
        Erros.Add("Canais.Excluir: " + dbAcess.Erros[0].ToString());
        return false;
      }

      return true;
    }


    /// <summary>
    /// Status selects the checks: "mod" and "add" each add one, and any other value, such as "del",
    /// runs only the numeric test.
    /// </summary>
    private bool Validar(string Status, string Banco)
    {
      Erros.Clear();
      DataSet dsLocal;

      if (!CodCanalNumerico("Canais.Validar"))
        return false;

      if (Status == "mod")
      {
        if (DsCanais.Tables.Count == 0)
        {
          Erros.Add("Canais.Validar: O Metodo Localizar deve ser executado antes do Modificar");
          return false;
        }
        if (DsCanais.Tables[0].Rows.Count == 0)
        {
          Erros.Add("Canais.Validar: Canais nao encontrado");
          return false;
        }
      }

      if (Status == "add")
      {
        Sql = "SELECT CodCanal FROM metas_canais "
              + " WHERE CodCanal=" + CodCanal + " ";
        // The test at 186 indexes Tables[0] without a count check, so it relies on execSql
        // producing a table whenever no error is reported.
        dsLocal = dbAcess.execSql(Sql, Banco);

        if (dbAcess.Erros.Count > 0)
        {
          // Erros becomes the dbAcess error list itself, so the Erros.Clear() at the start of a
          // later call also empties dbAcess.Erros.
          Erros = dbAcess.Erros;
          return false;
        }


        if (dsLocal.Tables[0].Rows.Count > 0)
        {
          Erros.Add("Canais.Validar: Canais ja cadastrado");
          return false;
        }
      }

      return true;
    }

    public bool Localizar(string Banco)
    {
      // A new DataSet, so the one that Pesquisa handed to the caller keeps its rows.
      DsCanais = new DataSet();
      Erros.Clear();

      if (!CodCanalNumerico("Canais.Localizar"))
        return false;

      Sql = "SELECT * FROM metas_canais "
            + " WHERE CodCanal=" + CodCanal + " ";
      DsCanais = dbAcess.execSql(Sql, Banco);

      if (dbAcess.Erros.Count > 0)
      {
        Erros.Add("Canais.Localizar: " + dbAcess.Erros[0].ToString());
        return false;
      }

      // CarregaAtributos copies the first row into the properties and fails with a message when no
      // row came back, so an unknown code yields false.
      if (!CarregaAtributos())
        return false;

      return true;
    }

    public DataSet Pesquisa(string ativo, string mostraBranco, string Banco)
    {
      Erros.Clear();

      if (mostraBranco == "S")
      {
        // With mostraBranco "S", a blank row with code 0 and situacao 'S' is UNIONed in front.
        // UNION needs SELECT * on metas_canais to return four columns that match these by
        // position, and it drops duplicate rows.
        Sql = "SELECT 0 as codCanal, '' as Descricao, '' as Responsavel, 'S' as situacao UNION ";
      }
      else
      {
        Sql = "";
      }

      Sql = Sql + "SELECT * FROM metas_canais ";

      // Any ativo other than exactly "S" or "N", including null, returns all channels. Only those
      // two values ever reach the SQL text.
      if ((ativo == "S") || (ativo == "N"))
      {
        Sql = Sql + " WHERE situacao='" + ativo + "' ";
      }

      DsCanais = dbAcess.execSql(Sql, Banco);

      if (dbAcess.Erros.Count > 0)
      {
        Erros.Add("Canais.Pesquisa: " + dbAcess.Erros[0].ToString());
        return null;
      }

      return DsCanais;
    }

    /// <summary>
    /// Chooses the channel list by user. An unknown user gets only a placeholder row with code
    /// 9999999, a user whose Gerente flag is "S" gets the unfiltered list, and anyone else gets the
    /// channels they are responsible for.
    /// </summary>
    public DataSet Pesquisa(string usuario, string ativo, string mostraBranco, string Banco)
    {
      Erros.Clear();
      Usuarios usuarios = new Usuarios();
      usuarios.CodUsuario = usuario;
      // Any false result from Localizar, whether no row matched or the query failed, takes the
      // placeholder path. That Usuarios object's messages are not copied into Erros.
      if (!usuarios.Localizar(Banco))
      {
        Sql = "SELECT 9999999 as codCanal, '' as Descricao, '' as responsavel, 'S' as situacao ";
      }
      else
      {
        if (usuarios.Gerente == "S")
        {
          // mostraBranco only has an effect on this path.
          return Pesquisa(ativo, mostraBranco, Banco);
        }
        else
        {
          Sql = " SELECT * FROM metas_canais "
          + "WHERE Responsavel = '" + Aspas(usuario) + "' ";
          if ((ativo == "S") || (ativo == "N"))
          {
       
            Sql = Sql + " AND situacao='" + ativo + "' ";
          }

        }
        
      }

      DsCanais = dbAcess.execSql(Sql, Banco);
      if (dbAcess.Erros.Count > 0)
      {
        Erros.Add("Canais.Pesquisa: " + dbAcess.Erros[0].ToString());
        return null;
      }

      // Second attempt for a user who owns no channel directly: it picks channels reached through
      // regions they are responsible for. DISTINCT makes a channel linked by several of the user's
      // regions appear once.
      if (DsCanais.Tables[0].Rows.Count == 0)
      {
        Sql = "SELECT distinct c.* FROM metas_canais c " 
          + " INNER JOIN metas_regioes r " 
          + "    ON r.CodCanal = c.CodCanal "
          + " WHERE r.Responsavel = '" + Aspas(usuario) + "' ";
        if ((ativo == "S") || (ativo == "N"))
        {

          Sql = Sql + " AND c.situacao='" + ativo + "' ";
        }

        DsCanais = dbAcess.execSql(Sql, Banco);
        if (dbAcess.Erros.Count > 0)
        {
          Erros.Add("Canais.Pesquisa: " + dbAcess.Erros[0].ToString());
          return null;
        }
      }

      // Last fallback: a single placeholder row. For example, a non-manager who owns no channel
      // and no region gets one row with codCanal 9999999, so on this path a successful call always
      // has at least one row.
      if (DsCanais.Tables[0].Rows.Count == 0)
      {
        Sql = "SELECT 9999999 as codCanal, '' as Descricao, '' as responsavel, 'S' as situacao ";

        DsCanais = dbAcess.execSql(Sql, Banco);
        if (dbAcess.Erros.Count > 0)
        {
          Erros.Add("Canais.Pesquisa: " + dbAcess.Erros[0].ToString());
          return null;
        }
      }

      return DsCanais;
    }

    public string CodCanal
    {
      get { return _CodCanal; }
      set { _CodCanal = value; }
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
    /// Read this after each call, because methods clear the list on entry and some failure paths
    /// swap in another list object.
    /// </summary>
    public ArrayList Erro
    {
      get { return Erros; }
      set { Erros = value; }
    }

    /// <summary>
    /// Only row 0 is used. Funcoes.getString turns each cell into text, and a column missing from
    /// the table makes the DataRow indexer throw, which is reported through the catch.
    /// </summary>
    private bool CarregaAtributos()
    {
      if (DsCanais.Tables.Count == 0)
      {
        Erros.Add("Canais.CarregaAtributos: Nenhum registro foi encontrado");
        return false;
      }

      if (DsCanais.Tables[0].Rows.Count == 0)
      {
        Erros.Add("Canais.CarregaAtributos: Nenhum registro foi encontrado");
        return false;
      }
      try
      {
        CodCanal = Funcoes.getString(DsCanais.Tables[0].Rows[0]["CodCanal"]);
        Descricao = Funcoes.getString(DsCanais.Tables[0].Rows[0]["Descricao"]);
        Responsavel = Funcoes.getString(DsCanais.Tables[0].Rows[0]["Responsavel"]);
        Situacao = Funcoes.getString(DsCanais.Tables[0].Rows[0]["Situacao"]);
      }
      catch (Exception ex)
      {
        Erros.Add("Canais.CarregaAtributos: " + ex.Message);
        return false;
      }


      return true;
    }

    /// <summary>
    /// Doubles single quotes for literal SQL, so it's becomes it''s. Null passes through unchanged,
    /// and string concatenation then renders it as nothing.
    /// </summary>
    private static string Aspas(string valor)
    {
      if (valor == null)
        return valor;
      return valor.Replace("'", "''");
    }

    /// <summary>
    /// Parses CodCanal as a long with invariant culture and NumberStyles.Integer, which allows
    /// surrounding whitespace and a leading sign. For example, " 42 " and "-7" pass, while null,
    /// "4.2", "12a" and values beyond the long range fail. origem prefixes the message.
    /// </summary>
    private bool CodCanalNumerico(string origem)
    {
      long valor;
      if (long.TryParse(CodCanal, NumberStyles.Integer, CultureInfo.InvariantCulture, out valor))
        return true;
      Erros.Add(origem + ": Codigo do canal invalido");
      return false;
    }
  }
}
