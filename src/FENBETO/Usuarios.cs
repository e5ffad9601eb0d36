/*
 * Stores user records in metas_usuarios through DbAcesso, using parameters for writes and quoted
 * literals for lookups. The properties hold one user: Localizar loads them from the first matching
 * row, and Modificar passes Validar only after a Localizar or Pesquisar has left rows in
 * DsUsuarios. Every public method clears Erros first and signals failure with false or null,
 * leaving the messages in Erro. Canais.Pesquisa uses Localizar and the Gerente flag to decide
 * which channels a user sees.
 */
using System;
using System.Collections;
using dba;
using Util;
using System.Data;

namespace FENBETO
{
  public class Usuarios
  {

    private string Sql = "";
    private DbAcesso dbAcess = new DbAcesso();
    private DataSet DsUsuarios = new DataSet();
    private ArrayList Erros = new ArrayList();
    private Funcoes Funcoes = new Funcoes();



    #region Gatilhos
    private string _CodUsuario = "";
    private string _Nome = "";
    /// <summary>
    /// Gerente and Situacao start as "N", so an object that was never loaded reads as not a
    /// manager.
    /// </summary>
    private string _Gerente = "N";
    private string _Situacao = "N";
    #endregion


    public bool Incluir(string Banco)
    {
      Erros.Clear();

      // For "add", Validar rejects a CodUsuario that is already present. No format check is made
      // on the code, so any text is accepted as the key.
      bool exec = Validar("add", Banco);
      if (!exec)
        return false;


      // Values travel as parameters on the shared dbAcess, so quotes in Nome need no escaping
      // here.
      Sql = "INSERT INTO metas_usuarios (CodUsuario,Nome,Situacao,Gerente) "
            + "     VALUES                (@CodUsuario,@Nome,@Situacao,@Gerente) ";
      dbAcess.addParam("@CodUsuario", CodUsuario);
      dbAcess.addParam("@Nome", Nome);
      dbAcess.addParam("@Situacao", Situacao);
      dbAcess.addParam("@Gerente", Gerente);
      dbAcess.execQueryUpdate(Sql, Banco);
      exec = dbAcess.Erros.Count <= 0;
      if (!exec)
      {
        Erros.Add("Usuarios.Incluir: " + dbAcess.Erros[0].ToString());
        return false;
      }

      return true;
    }


    public bool Modificar(string Banco)
    {
      Erros.Clear();

      // Relies only on DsUsuarios having rows; nothing checks that they belong to the current
      // CodUsuario.
      bool exec = Validar("mod", Banco);
      if (!exec)
        return false;


      // Every non-key column is rewritten from the properties, and CodUsuario serves only as the
      // match key.
      Sql = "UPDATE metas_usuarios"
            + " SET Nome=@Nome,Situacao=@Situacao,Gerente=@Gerente "
            + " WHERE CodUsuario=@CodUsuario ";
      dbAcess.addParam("@CodUsuario", CodUsuario);
      dbAcess.addParam("@Nome", Nome);
      dbAcess.addParam("@Situacao", Situacao);
      dbAcess.addParam("@Gerente", Gerente);
      dbAcess.execQueryUpdate(Sql, Banco);
      exec = dbAcess.Erros.Count <= 0;
      if (!exec)
      {
        Erros.Add("Usuarios.Modificar: " + dbAcess.Erros[0].ToString());
        return false;
      }

      return true;
    }


    public bool Excluir(string Banco)
    {
      Erros.Clear();

      // Validar runs no check for "del", so Excluir goes straight to the delete.
      bool exec = Validar("del", Banco);
      if (!exec)
        return false;


      Sql = " DELETE FROM metas_usuarios "
          + " WHERE CodUsuario=@CodUsuario ";
      dbAcess.addParam("@CodUsuario", CodUsuario);
      dbAcess.execQueryUpdate(Sql, Banco);
      exec = dbAcess.Erros.Count <= 0;
      if (!exec)
      {
        Erros.Add("Usuarios.Excluir: " + dbAcess.Erros[0].ToString());
        return false;
      }

      return true;
    }


    /// <summary>
    /// Status "mod" needs a prior load and "add" needs the code to be absent; any other value
    /// passes without a query.
    /// </summary>
    private bool Validar(string Status, string Banco)
    {
      Erros.Clear();
      DataSet dsLocal;

      if (Status == "mod")
      {
        if (DsUsuarios.Tables.Count == 0)
        {
          Erros.Add("Usuarios.Validar: O Metodo Localizar deve ser executado antes do Modificar");
          return false;
        }
        if (DsUsuarios.Tables[0].Rows.Count == 0)
        {
          Erros.Add("Usuarios.Validar: Usuarios nao encontrado");
          return false;
        }
      }

      if (Status == "add")
      {
        Sql = "SELECT CodUsuario FROM metas_usuarios "
              + " WHERE CodUsuario='" + Aspas(CodUsuario) + "' ";
        dsLocal = dbAcess.execSql(Sql, Banco);

        if (dbAcess.Erros.Count > 0)
        {
          // Erros becomes dbAcess.Erros itself, so a later Erros.Clear() also empties that list.
          Erros = dbAcess.Erros;
          return false;
        }


        // Tables[0] is read without a count check, which relies on execSql yielding a table
        // whenever no error is reported.
        if (dsLocal.Tables[0].Rows.Count > 0)
        {
          Erros.Add("Usuarios.Validar: Usuarios ja cadastrado");
          return false;
        }
      }

      return true;
    }

    public bool Localizar(string Banco)
    {
      DsUsuarios = new DataSet();
      Erros.Clear();

      // CodUsuario is embedded as a quoted literal, with Aspas doubling any single quote.
      Sql = "SELECT * FROM metas_usuarios "
            + " WHERE CodUsuario='" + Aspas(CodUsuario) + "' ";
      DsUsuarios = dbAcess.execSql(Sql, Banco);

      if (dbAcess.Erros.Count > 0)
      {
        Erros.Add("Usuarios.Localizar: " + dbAcess.Erros[0].ToString());
        return false;
      }

      // Fails with a message when no row matched, and Canais.Pesquisa treats that as an unknown
      // user.
      if (!CarregaAtributos())
        return false;

      return true;
    }

    /// <summary>
    /// An ativo of "S" or "N" filters the list, and any other value lists every user.
    /// </summary>
    public DataSet Pesquisar(string ativo, string Banco)
    {
      DsUsuarios = new DataSet();
      Erros.Clear();
      Sql = "SELECT * FROM metas_usuarios ";

      // Filters on Situacao, the flag column the rest of this class reads and writes.
      if ((ativo == "S") || (ativo == "N"))
      {
        Sql = Sql + " WHERE Situacao='" + ativo + "' ";
      }

      DsUsuarios = dbAcess.execSql(Sql, Banco);

      if (dbAcess.Erros.Count > 0)
      {
        Erros.Add("Usuarios.Pesquisar: " + dbAcess.Erros[0].ToString());
        return null;
      }

      return DsUsuarios;
    }

    public string CodUsuario
    {
      get { return _CodUsuario; }
      set { _CodUsuario = value; }
    }
    public string Nome
    {
      get { return _Nome; }
      set { _Nome = value; }
    }
    public string Situacao
    {
      get { return _Situacao; }
      set { _Situacao = value; }
    }
    public string Gerente
    {
      get { return _Gerente; }
      set { _Gerente = value; }
    }
    public ArrayList Erro
    {
      get { return Erros; }
      set { Erros = value; }
    }

    /// <summary>
    /// Copies row 0 into the properties. A missing column raises an exception, which is turned into
    /// a message.
    /// </summary>
    private bool CarregaAtributos()
    {
      if (DsUsuarios.Tables.Count == 0)
      {
        Erros.Add("Usuarios.CarregaAtributos: Nenhum registro foi encontrado");
        return false;
      }

      if (DsUsuarios.Tables[0].Rows.Count == 0)
      {
        Erros.Add("Usuarios.CarregaAtributos: Nenhum registro foi encontrado");
        return false;
      }
      try
      {
        CodUsuario = Funcoes.getString(DsUsuarios.Tables[0].Rows[0]["CodUsuario"]);
        Nome = Funcoes.getString(DsUsuarios.Tables[0].Rows[0]["Nome"]);
        Situacao = Funcoes.getString(DsUsuarios.Tables[0].Rows[0]["Situacao"]);
        Gerente = Funcoes.getString(DsUsuarios.Tables[0].Rows[0]["Gerente"]);
      }
      catch (Exception ex)
      {
        Erros.Add("Usuarios.CarregaAtributos: " + ex.Message);
        return false;
      }


      return true;
    }

    /// <summary>
    /// Null is returned as is; otherwise each ' becomes '', so it's becomes it''s.
    /// </summary>
    private static string Aspas(string valor)
    {
      if (valor == null)
        return valor;
      return valor.Replace("'", "''");
    }
  }
}
