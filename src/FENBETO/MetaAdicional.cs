/*
 * Maintains additional-volume goals keyed by channel, region, area, subchannel, sector, item and
 * monthly period. It keeps a local table (metas_metas_add, plus a history table) in step with the
 * pub.[ld-metas-metas] table, which is reached through DbAcessoProgress on the ems2espe
 * connection. Incluir and Modificar validate the key properties, push the volume to ems2espe
 * through AtualizaMetaAddCanal, and only then write the local row and a history line.
 * EqualizaMetaAdicional copies in the opposite direction, and ExportarMetas pushes client-level
 * volumes and prices. The methods share the Sql text, the dbAcess helper, the Erros list and the
 * DsMetaAdicional dataset, and most of them replace that dataset. Failures come back as false,
 * null or -1, in most paths with a message left in Erro.
 */
using System;
using System.Data;
using System.Collections;
using dba;
using Util;
using System.Data.OleDb;
using System.Globalization;

namespace FENBETO
{
    /// <summary>
    /// Instance state is the goal key plus VolumeADD, set through the properties at the end of the
    /// class; every method that filters on "this" goal reads those properties, so they must be
    /// filled before calling Incluir, Modificar, Localizar or PesquisaSeHaPrecoCadastrado.
    /// </summary>
    public class MetaAdicional
    {
        /// <summary>
        /// Scratch SQL text reused by every method; each method overwrites it before running, so
        /// its value between calls has no meaning.
        /// </summary>
        string Sql = "";
        /// <summary>
        /// Single data-access helper shared by all methods; parameters are queued with addParam
        /// immediately before each statement that uses them.
        /// </summary>
        DbAcesso dbAcess = new DbAcesso();
        /// <summary>
        /// Last result set loaded by whichever method ran most recently; Validar("mod") and
        /// CarregaAtributos read it, so any other loading call in between changes what they see.
        /// </summary>
        DataSet DsMetaAdicional = new DataSet();
        /// <summary>
        /// Error messages of the last operation; several methods replace this reference with the
        /// helper's own list instead of copying into it, after which both names point at the same
        /// ArrayList.
        /// </summary>
        ArrayList Erros = new ArrayList();
        /// <summary>
        /// Conversion helpers for dates, decimals, ints and strings taken from DataRow values.
        /// </summary>
        Funcoes Funcoes = new Funcoes();
		
        /// <summary>
        /// Key codes are kept as strings and turned into SQL literals by Codigo, so numeric text is
        /// written unquoted and anything else is written as a quoted string.
        /// </summary>
        string _CodCanal = "";
        string _CodRegiao = "";
        string _CodArea = "";
        string _CodSubCanal = "";
        string _CodSetor = "";
        String _Item = "";
        /// <summary>
        /// Left at DateTime.MinValue until assigned, which would produce a query for that date
        /// rather than an error.
        /// </summary>
        DateTime _Periodo;
        /// <summary>
        /// Additional volume for the key; it may be negative, and Validar bounds how negative it
        /// can go.
        /// </summary>
        decimal _VolumeADD = 0;

        /// <summary>
        /// Creates a new additional goal: validation runs first, so rejected input writes nothing
        /// to either database. The ems2espe update comes next, then the local row, then a history
        /// line recording old volume 0 and the new volume. Returns false at the first failing step,
        /// with the reason in Erro.
        /// </summary>
        public bool Incluir(string user, string Banco)
        {
            Erros.Clear();

            // Fails when the same key already exists in metas_metas_add or when the volume would
            // drive the summed client volume below zero.
            bool retorno = Validar("add", Banco);
            if (!retorno)
                return false;

            // Pushes the new volume into pub.[ld-metas-metas] for every matching channel row
            // (CodCliente 999999) before the local insert.
            retorno = AtualizaMetaAddCanal(Periodo, Item, CodCanal, CodRegiao, CodArea, CodSubCanal, CodSetor, VolumeADD, Banco);
            if (!retorno)
                return false;

            // Column order here matches the positional insert in EqualizaMetaAdicional, so both
            // must change together.
            Sql = @"INSERT INTO metas_metas_add (CodCanal,CodRegiao,CodArea,CodSubCanal,CodSetor,Periodo,Item,VolumeADD) 
                     VALUES                 (@CodCanal,@CodRegiao,@CodArea,@CodSubCanal,@CodSetor,@Periodo,@Item,@VolumeADD) ";

            dbAcess.addParam("@CodCanal", CodCanal);
            dbAcess.addParam("@CodRegiao", CodRegiao);
            dbAcess.addParam("@CodArea", CodArea);
            dbAcess.addParam("@CodSubCanal", CodSubCanal);
            dbAcess.addParam("@CodSetor", CodSetor);
            dbAcess.addParam("@Periodo", Periodo);
            dbAcess.addParam("@Item", Item);
            dbAcess.addParam("@VolumeADD", VolumeADD);
            dbAcess.execQueryUpdate(Sql, Banco);
            // Only the first helper message is copied, prefixed with the method and step, so a
            // caller can tell which of the two inserts failed.
            if (dbAcess.Erros.Count > 0) { Erros.Add("MetaAdicional.Incluir1: " + dbAcess.Erros[0].ToString()); return false; }

            // VolumeAntigo is fixed at 0 because a new goal has no previous volume.
            Sql = @"INSERT INTO metas_metas_add_hist (CodCanal,CodRegiao,CodArea,CodSubCanal,CodSetor,Periodo,Item,Usuario,DtReg,Descricao,VolumeAntigo,VolumeNovo) 
     VALUES                      (@CodCanal,@CodRegiao,@CodArea,@CodSubCanal,@CodSetor,@Periodo,@Item,@Usuario,GETDATE(),@Descricao,0,@VolumeNovo) ";

            dbAcess.addParam("@CodCanal", CodCanal);
            dbAcess.addParam("@CodRegiao", CodRegiao);
            dbAcess.addParam("@CodArea", CodArea);
            dbAcess.addParam("@CodSubCanal", CodSubCanal);
            dbAcess.addParam("@CodSetor", CodSetor);
            dbAcess.addParam("@Periodo", Periodo);
            dbAcess.addParam("@Item", Item);
            dbAcess.addParam("@Usuario", user);
            // Free-text description built with the current culture, so the decimal separator and
            // date format depend on the machine running it.
            dbAcess.addParam("@Descricao", "Meta de: " + VolumeADD.ToString() + " incluída por: " + user + " em: " + DateTime.Now.ToString());
            dbAcess.addParam("@VolumeNovo", VolumeADD);
            dbAcess.execQueryUpdate(Sql, Banco);
            if (dbAcess.Erros.Count > 0) { Erros.Add("MetaAdicional.Incluir2: " + dbAcess.Erros[0].ToString()); return false; }

            return true;
        }

        /// <summary>
        /// Changes the volume of an existing goal and logs old and new volumes. Before calling,
        /// this instance must have run Localizar for the key and nothing else that reloads
        /// DsMetaAdicional, because Validar("mod") checks that dataset. The new VolumeADD must be
        /// assigned after Localizar, since Localizar overwrites VolumeADD with the stored value.
        /// </summary>
        public bool Modificar(string user, string Banco)
        {
            Erros.Clear();

            // Separate instance used only to read the stored volume for the history line; its own
            // dataset and error list do not touch this one.
            MetaAdicional MetaAdicionalAnt = new MetaAdicional();
            MetaAdicionalAnt.CodCanal = CodCanal;
            MetaAdicionalAnt.CodRegiao = CodRegiao;
            MetaAdicionalAnt.CodArea = CodArea;
            MetaAdicionalAnt.CodSubCanal = CodSubCanal;
            MetaAdicionalAnt.CodSetor = CodSetor;
            MetaAdicionalAnt.Item = Item;
            MetaAdicionalAnt.Periodo = Periodo;
            // The result is not checked: if the key is missing, MetaAdicionalAnt keeps its default
            // VolumeADD of 0, which then appears as the old volume.
            MetaAdicionalAnt.Localizar(Banco);

            // Must run before AtualizaMetaAddCanal, which replaces DsMetaAdicional with channel
            // rows that would no longer reflect the Localizar result.
            bool retorno = Validar("mod", Banco);
            if (!retorno)
                return false;
            
            retorno = AtualizaMetaAddCanal(Periodo, Item, CodCanal, CodRegiao, CodArea, CodSubCanal, CodSetor, VolumeADD, Banco);
            if (!retorno)
                return false;

            // Only VolumeADD changes; the seven key columns identify the row, and zero matching
            // rows still reports success.
            Sql = @"UPDATE metas_metas_add SET VolumeADD=@VolumeADD 
             WHERE CodCanal=@CodCanal AND CodRegiao=@CodRegiao AND CodArea=@CodArea AND CodSubCanal=@CodSubCanal AND CodSetor=@CodSetor AND Periodo=@Periodo AND Item=@Item ";
            

            dbAcess.addParam("@CodCanal", CodCanal);
            dbAcess.addParam("@CodRegiao", CodRegiao);
            dbAcess.addParam("@CodArea", CodArea);
            dbAcess.addParam("@CodSubCanal", CodSubCanal);
            dbAcess.addParam("@CodSetor", CodSetor);
            dbAcess.addParam("@Periodo", Periodo);
            dbAcess.addParam("@Item", Item);
            dbAcess.addParam("@VolumeADD", VolumeADD);
            dbAcess.execQueryUpdate(Sql, Banco);
            if (dbAcess.Erros.Count > 0) { Erros.Add("MetaAdicional.Modificar: " + dbAcess.Erros[0].ToString()); return false; }

            Sql = @"INSERT INTO metas_metas_add_hist (CodCanal,CodRegiao,CodArea,CodSubCanal,CodSetor,Periodo,Item,Usuario,DtReg,Descricao,VolumeAntigo,VolumeNovo) 
     VALUES                      (@CodCanal,@CodRegiao,@CodArea,@CodSubCanal,@CodSetor,@Periodo,@Item,@Usuario,GETDATE(),@Descricao,@VolumeAntigo,@VolumeNovo) ";

            dbAcess.addParam("@CodCanal", CodCanal);
            dbAcess.addParam("@CodRegiao", CodRegiao);
            dbAcess.addParam("@CodArea", CodArea);
            dbAcess.addParam("@CodSubCanal", CodSubCanal);
            dbAcess.addParam("@CodSetor", CodSetor);
            dbAcess.addParam("@Periodo", Periodo);
            dbAcess.addParam("@Item", Item);
            dbAcess.addParam("@Usuario", user);
            // The old volume is shown truncated to an integer by getInt, while the new one is
            // printed as a full decimal; for example, 150.7 replaced by 200 could read as "de: 150
            // para: 200".
            dbAcess.addParam("@Descricao", "Meta alterada de: " + Funcoes.getInt(MetaAdicionalAnt.VolumeADD).ToString() + " para: " + VolumeADD.ToString() + "  por: " + user + " em: " + DateTime.Now.ToString());
            // The exact stored decimal is kept in VolumeAntigo, unlike the rounded text in
            // Descricao.
            dbAcess.addParam("@VolumeAntigo", MetaAdicionalAnt.VolumeADD);
            dbAcess.addParam("@VolumeNovo", VolumeADD);
            dbAcess.execQueryUpdate(Sql, Banco);
            if (dbAcess.Erros.Count > 0) { Erros.Add("MetaAdicional.Incluir: " + dbAcess.Erros[0].ToString()); return false; }

            return true;
        }

        /// <summary>
        /// Writes volumeAdic into the volume-add column of pub.[ld-metas-metas] for each local
        /// metas_metas row matching the key with CodCliente 999999. Rows missing on the ems2espe
        /// side are inserted with their local volume and price as well. If no local row matches,
        /// nothing is written and the method returns true. Parameters, not the instance properties,
        /// supply the key.
        /// </summary>
        public bool AtualizaMetaAddCanal(DateTime per, String it, String can, String reg,  String are, String sub, String set, decimal volumeAdic, string Banco)
        {
            Erros.Clear();
            // Reset so that a failing query does not leave rows from an earlier call to be looped
            // over.
            DsMetaAdicional = new DataSet();

            // The new volume is injected as a constant column named volumeADD, formatted with the
            // invariant culture, so 12,5 in a comma culture becomes 12.5 in SQL; each returned row
            // then carries its own key together with that volume.
            Sql = @"SELECT m.*, 	" + volumeAdic.ToString(CultureInfo.InvariantCulture) + @" as volumeADD   FROM metas_metas m " +
               @" WHERE m.Periodo = '" + Funcoes.getDataSql(per) + @"'    AND m.Item = '" + Aspas(it) + @"'" +
               @"    AND m.CodCanal = " + Codigo(can) + @"   AND m.CodRegiao = " + Codigo(reg) + @"   AND m.CodArea = " + Codigo(are) + @"   AND m.CodSubCanal = " + Codigo(sub) + @"   AND m.CodSetor = " + Codigo(set) + @"   AND m.CodCliente = 999999 ";

            DsMetaAdicional = dbAcess.execSql(Sql, Banco);
            if (dbAcess.Erros.Count > 0) { Erros.Add("MetaAdicional.AtualizaMetaAddDatasul: " + dbAcess.Erros[0].ToString()); return false; }

            // Opened once and reused for every row of the loop; its Erro list is checked after
            // each statement.
            DbAcessoProgress dbAceDatasul = new DbAcessoProgress("ems2espe", false, true, Banco);

            try
            {
                // One existence check and one insert or update per channel row; the first failure
                // stops the loop, and rows already handled stay written.
                for (int k = 0; k < DsMetaAdicional.Tables[0].Rows.Count; k++)
                {
                    // Numeric key columns are concatenated as text, while the item code goes
                    // through the @Item parameter; the period is read back from the row and
                    // reformatted with getDataSql.
                    Sql = @"SELECT * FROM pub.[ld-metas-metas]  WHERE [cod-canal]=" + DsMetaAdicional.Tables[0].Rows[k]["codCanal"].ToString() +
                          @"    AND [cod-regiao]=" + DsMetaAdicional.Tables[0].Rows[k]["codRegiao"].ToString() +
                          @"    AND [cod-area]=" + DsMetaAdicional.Tables[0].Rows[k]["codArea"].ToString() +
                          @"    AND [cod-sub-canal]=" + DsMetaAdicional.Tables[0].Rows[k]["codSubCanal"].ToString() +
                          @"    AND [cod-setor]=" + DsMetaAdicional.Tables[0].Rows[k]["codSetor"].ToString() +
                          @"   AND [cod-cliente]=" + DsMetaAdicional.Tables[0].Rows[k]["codCliente"].ToString() +
                          @"   AND [periodo]='" + Funcoes.getDataSql(Funcoes.convData(DsMetaAdicional.Tables[0].Rows[k]["periodo"])) + @"'" +
                          @"    AND [it-codigo]=@Item ";

                    // Parameters are queued per statement, so @Item is added again before the
                    // insert or update below.
                    dbAceDatasul.addParam("@Item", DsMetaAdicional.Tables[0].Rows[k]["item"].ToString());
                    DataSet DsVerificaExist = dbAceDatasul.ExecSql(Sql, "ems2espe", Banco);

                    if (dbAceDatasul.Erro.Count > 0)
                    {
                        // The helper's error list replaces Erros entirely, so callers see the
                        // ems2espe messages without a method prefix.
                        Erros = dbAceDatasul.Erro;
                        return false;
                    }

                    // An empty result means the key has no row in pub.[ld-metas-metas] yet, so a
                    // full row is created; otherwise only volume-add is changed.
                    if (DsVerificaExist.Tables[0].Rows.Count == 0)
                    {

                        // Decimal values are written with ToString followed by replacing "," with
                        // ".", so a stored 1234,50 in a comma culture becomes 1234.50 in the SQL
                        // text.
                        Sql = @"INSERT INTO pub.[ld-metas-metas] ([cod-canal], [cod-regiao],[cod-area], [cod-sub-canal], [cod-setor], [cod-cliente], [periodo], [it-codigo], [volume], [volume-add], [preco]) VALUES " +
                              @"  (" + DsMetaAdicional.Tables[0].Rows[k]["codCanal"].ToString() + " ," + DsMetaAdicional.Tables[0].Rows[k]["codRegiao"].ToString() + " ,"
                                   + DsMetaAdicional.Tables[0].Rows[k]["codArea"].ToString() + " ," + DsMetaAdicional.Tables[0].Rows[k]["codSubCanal"].ToString() + " ,"
                                   + DsMetaAdicional.Tables[0].Rows[k]["codSetor"].ToString() + " ," + DsMetaAdicional.Tables[0].Rows[k]["codCliente"].ToString() + " ,'"
                                   + Funcoes.getDataSql(Funcoes.convData(DsMetaAdicional.Tables[0].Rows[k]["periodo"])) + @"'  ,@Item  ,"
                                   + DsMetaAdicional.Tables[0].Rows[k]["volume"].ToString().Replace(",", ".") + @"  ,"
                                   + DsMetaAdicional.Tables[0].Rows[k]["volumeADD"].ToString().Replace(",", ".") + @"  ,"
                                   + DsMetaAdicional.Tables[0].Rows[k]["preco"].ToString().Replace(",", ".") + @" )";

                        dbAceDatasul.addParam("@Item", DsMetaAdicional.Tables[0].Rows[k]["item"].ToString());
                        dbAceDatasul.Update(Sql, "ems2espe", Banco);
                        if (dbAceDatasul.Erro.Count > 0)
                        {
                            Erros = dbAceDatasul.Erro;
                            return false;
                        }
                    }
                    else
                    {
                        // Existing rows keep their volume and price; only volume-add is
                        // overwritten with the new value.
                        Sql = @"UPDATE pub.[ld-metas-metas] SET    [volume-add] = " + DsMetaAdicional.Tables[0].Rows[k]["volumeADD"].ToString().Replace(",", ".") +
                              @" WHERE [cod-canal]=" + DsMetaAdicional.Tables[0].Rows[k]["codCanal"].ToString() +
                              @"    AND [cod-regiao]=" + DsMetaAdicional.Tables[0].Rows[k]["codRegiao"].ToString() +
                              @"    AND [cod-area]=" + DsMetaAdicional.Tables[0].Rows[k]["codArea"].ToString() +
                              @"    AND [cod-sub-canal]=" + DsMetaAdicional.Tables[0].Rows[k]["codSubCanal"].ToString() +
                              @"    AND [cod-setor]=" + DsMetaAdicional.Tables[0].Rows[k]["codSetor"].ToString() +
                              @"   AND [cod-cliente]=" + DsMetaAdicional.Tables[0].Rows[k]["codCliente"].ToString() +
                              @"   AND [periodo]='" + Funcoes.getDataSql(Funcoes.convData(DsMetaAdicional.Tables[0].Rows[k]["periodo"])) + @"'" +
                              @"    AND [it-codigo]=@Item ";

                        dbAceDatasul.addParam("@Item", DsMetaAdicional.Tables[0].Rows[k]["item"].ToString());
                        dbAceDatasul.Update(Sql, "ems2espe", Banco);
                        if (dbAceDatasul.Erro.Count > 0)
                        {
                            Erros = dbAceDatasul.Erro;
                            return false;
                        }
                    }
                }
            }
            catch (Exception e) { Erros.Add("MetaAdicional.AtualizaMetaAddDatasul: " + e.Message); return false; }
            // Only exceptions thrown inside the loop are caught; a failure while constructing the
            // DbAcessoProgress helper is not.
            return true;
        }

        /// <summary>
        /// Ensures an item has a placeholder metas_metas row for the month, with every code, the
        /// volume and the price set to 0. Returns true when such a row already exists or was
        /// inserted.
        /// </summary>
        public bool CadastrarMetaItem(DateTime periodo, String item, string Banco)
        {
            Erros.Clear();
            DsMetaAdicional = new DataSet();
            // The period is moved to the first of its month: day 17 gives AddDays(1 - 17) =
            // AddDays(-16), which lands on day 1; day 1 is left unchanged.
            if (periodo.Day > 1)
            {
                periodo = periodo.AddDays(1 - periodo.Day);
            }
            // The existence check filters only on CodCanal = 0, so any channel-0 row for the item
            // and month counts as already registered.
            Sql = @"SELECT * FROM metas_metas  WHERE Periodo = '" + Funcoes.getDataSql(periodo) + @"'    AND item = '" + Aspas(item) + @"' AND CodCanal = 0 ";

            DsMetaAdicional = dbAcess.execSql(Sql, Banco);
            if (dbAcess.Erros.Count > 0) { Erros.Add("MetaAdicional.CadastrarMetaItem: " + dbAcess.Erros[0].ToString()); return false; }
            // No table at all is treated as a failed query, separately from the case of zero rows.
            if (DsMetaAdicional.Tables.Count == 0) { Erros.Add("MetaAdicional.CadastrarMetaItem: Erro no SQL"); return false; }
            if (DsMetaAdicional.Tables[0].Rows.Count > 0) return true;
            // The insert runs through execSql and its returned dataset is discarded; only the
            // helper's error list decides the result.
            Sql = @"INSERT INTO metas_metas (CodCanal,CodRegiao,CodArea,CodSubCanal,CodSetor,CodCliente,Periodo,Item,Volume,Preco) 
     VALUES (0,0,0,0,0,0,'" + Funcoes.getDataSql(periodo) + @"', '" + Aspas(item) + @"', 0 ,0) ";
            dbAcess.execSql(Sql, Banco);
            if (dbAcess.Erros.Count > 0) { Erros.Add("MetaAdicional.CadastrarMetaItem: " + dbAcess.Erros[0].ToString()); return false; }
            return true;
        }

        /// <summary>
        /// Copies client-level goals (CodCliente other than 0) with a nonzero volume or price for a
        /// month from metas_metas into pub.[ld-metas-metas]. It first resets volume to 0 for the
        /// whole period on the ems2espe side, then inserts or updates row by row, so ems2espe rows
        /// with no exported match end with volume 0. An empty export returns true before touching
        /// ems2espe.
        /// </summary>
        public bool ExportarMetas(DateTime periodo, string Banco)
        {
            Erros.Clear();
            DsMetaAdicional = new DataSet();

            // The month filter is built as month/01/year, for example month 3 of year Y gives
            // "3/01/Y", so any day inside the month selects the month; volumes are rounded to
            // whole units by ROUND(Volume, 0).
            Sql = @" SELECT CodCanal, CodRegiao, CodArea, CodSubCanal, CodSetor, CodCliente,
                        Periodo, Item, ROUND(m.Volume,0) as Volume, Preco
                                   FROM metas_metas m
                                                                      WHERE Periodo = '" + periodo.Month.ToString() + @"/01/" + periodo.Year.ToString() + @"' 
      AND CodCliente <> 0
                                                                      AND (Volume <> 0 OR Preco <> 0)   
                                                                    ";
 
            DsMetaAdicional = dbAcess.execSql(Sql, Banco);
            // The helper's list replaces Erros here, as in Validar, sharing one ArrayList between
            // them afterwards.
            if (dbAcess.Erros.Count > 0) { Erros = dbAcess.Erros; return false; }
            if (DsMetaAdicional.Tables.Count == 0) { Erros.Add("MetaAdicional.ExportarMetas: Problemas ao consultas SQL Server"); return false; }
            if (DsMetaAdicional.Tables[0].Rows.Count == 0) return true;
            
            DbAcessoProgress dbAceDatasul = new DbAcessoProgress("ems2espe", false, true, Banco);
            // This reset uses periodo exactly as passed, while the select above uses the first of
            // the month, so the two cover the same rows only when periodo is already day 1; the
            // result of this update is not checked.
            Sql = "UPDATE pub.[ld-metas-metas] SET [volume] = 0 WHERE [periodo] = '" + Funcoes.getDataSql(periodo) + "' ";
            dbAceDatasul.Update(Sql, "ems2espe", Banco);

            try
            {
                // Same existence check as in AtualizaMetaAddCanal, keyed by every code including
                // the client code.
                for (int k = 0; k < DsMetaAdicional.Tables[0].Rows.Count; k++)
                {
                    Sql = @"SELECT * FROM pub.[ld-metas-metas]  WHERE [cod-canal]=" + DsMetaAdicional.Tables[0].Rows[k]["codCanal"].ToString() +
                          @"    AND [cod-regiao]=" + DsMetaAdicional.Tables[0].Rows[k]["codRegiao"].ToString() +
                          @"    AND [cod-area]=" + DsMetaAdicional.Tables[0].Rows[k]["codArea"].ToString() +
                          @"    AND [cod-sub-canal]=" + DsMetaAdicional.Tables[0].Rows[k]["codSubCanal"].ToString() +
                          @"    AND [cod-setor]=" + DsMetaAdicional.Tables[0].Rows[k]["codSetor"].ToString() +
                          @"   AND [cod-cliente]=" + DsMetaAdicional.Tables[0].Rows[k]["codCliente"].ToString() +
                          @"   AND [periodo]='" + Funcoes.getDataSql(Funcoes.convData(DsMetaAdicional.Tables[0].Rows[k]["periodo"])) + @"'" +
                          @"    AND [it-codigo]=@Item ";

                    dbAceDatasul.addParam("@Item", DsMetaAdicional.Tables[0].Rows[k]["item"].ToString());
                    DataSet DsVerificaExist = dbAceDatasul.ExecSql(Sql, "ems2espe", Banco);

                    if (dbAceDatasul.Erro.Count > 0)
                    {
                        Erros = dbAceDatasul.Erro;
                        return false;
                    }

                    if (DsVerificaExist.Tables[0].Rows.Count == 0)
                    {
                        // New rows get volume and price only; volume-add is not written here.
                        Sql = @"INSERT INTO pub.[ld-metas-metas] ([cod-canal], [cod-regiao],[cod-area], [cod-sub-canal], [cod-setor], [cod-cliente], [periodo], [it-codigo], [volume], [preco]) VALUES " +
                              @"  (" + DsMetaAdicional.Tables[0].Rows[k]["codCanal"].ToString() + " ," + DsMetaAdicional.Tables[0].Rows[k]["codRegiao"].ToString() + " ,"
                                   + DsMetaAdicional.Tables[0].Rows[k]["codArea"].ToString() + " ," + DsMetaAdicional.Tables[0].Rows[k]["codSubCanal"].ToString() + " ,"
                                   + DsMetaAdicional.Tables[0].Rows[k]["codSetor"].ToString() + " ," + DsMetaAdicional.Tables[0].Rows[k]["codCliente"].ToString() + " ,'"
                                   + Funcoes.getDataSql(Funcoes.convData(DsMetaAdicional.Tables[0].Rows[k]["periodo"])) + @"'  ,@Item  ,"
                                   + DsMetaAdicional.Tables[0].Rows[k]["volume"].ToString().Replace(",", ".") + @"  ,"
                                   + DsMetaAdicional.Tables[0].Rows[k]["preco"].ToString().Replace(",", ".") + @" )";

                        dbAceDatasul.addParam("@Item", DsMetaAdicional.Tables[0].Rows[k]["item"].ToString());
                        dbAceDatasul.Update(Sql, "ems2espe", Banco);
                        if (dbAceDatasul.Erro.Count > 0)
                        {
                            Erros = dbAceDatasul.Erro;
                            return false;
                        }
                    }
                    else
                    {
                        // Existing rows get their volume and price replaced while volume-add is
                        // left as it was.
                        Sql = @"UPDATE pub.[ld-metas-metas] SET    [volume] = " + DsMetaAdicional.Tables[0].Rows[k]["volume"].ToString().Replace(",", ".") +
                              @"   ,[preco] = " + DsMetaAdicional.Tables[0].Rows[k]["preco"].ToString().Replace(",", ".") +
                              @" WHERE [cod-canal]=" + DsMetaAdicional.Tables[0].Rows[k]["codCanal"].ToString() +
                              @"    AND [cod-regiao]=" + DsMetaAdicional.Tables[0].Rows[k]["codRegiao"].ToString() +
                              @"    AND [cod-area]=" + DsMetaAdicional.Tables[0].Rows[k]["codArea"].ToString() +
                              @"    AND [cod-sub-canal]=" + DsMetaAdicional.Tables[0].Rows[k]["codSubCanal"].ToString() +
                              @"    AND [cod-setor]=" + DsMetaAdicional.Tables[0].Rows[k]["codSetor"].ToString() +
                              @"   AND [cod-cliente]=" + DsMetaAdicional.Tables[0].Rows[k]["codCliente"].ToString() +
                              @"   AND [periodo]='" + Funcoes.getDataSql(Funcoes.convData(DsMetaAdicional.Tables[0].Rows[k]["periodo"])) + @"'" +
                              @"    AND [it-codigo]=@Item ";

                        dbAceDatasul.addParam("@Item", DsMetaAdicional.Tables[0].Rows[k]["item"].ToString());
                        dbAceDatasul.Update(Sql, "ems2espe", Banco);
                        if (dbAceDatasul.Erro.Count > 0)
                        {
                            Erros = dbAceDatasul.Erro;
                            return false;
                        }
                    }
                }
            }
            catch (Exception e) { Erros.Add("MetaAdicional.ExportarMetas: " + e.Message); return false; }
            return true;
        }

        /// <summary>
        /// Rebuilds the local metas_metas_add rows for a period from the nonzero volume-add values
        /// stored in pub.[ld-metas-metas]. The ems2espe read happens first, so a failed read leaves
        /// the local table untouched. After that, the local rows of the period are deleted and one
        /// row is inserted per source row, which means keys whose volume-add is 0 on the other side
        /// disappear locally. Erros is not cleared at the start, so earlier messages remain.
        /// </summary>
        public bool EqualizaMetaAdicional( string Banco, DateTime periodo )
        {
            // The constructor's last argument is the literal "sqlserver" instead of Banco, while
            // the query below still passes Banco.
            DbAcessoProgress dbAceDatasul = new DbAcessoProgress("ems2espe", false, true, "sqlserver");

            Sql = "SELECT [cod-canal], [cod-regiao], [cod-area], [cod-sub-canal], [cod-setor], [it-codigo], [volume-add]  " +
                  "FROM pub.[ld-metas-metas] WHERE [volume-add] <> 0 AND [periodo] = '" + Funcoes.getDataSql(periodo) + "' ";

            DataSet DsMetasAdd = dbAceDatasul.ExecSql(Sql, "ems2espe", Banco);
            if (dbAceDatasul.Erro.Count > 0) { Erro.Add("Integração.Equalizar: " + dbAceDatasul.Erro[0].ToString()); return false; }
            if (DsMetasAdd.Tables.Count == 0) { Erro.Add("Integrar.Equalizar: Erro execução SQL"); return false; }


            // Uses getDataSqlN, the same formatter as the inserts below, so the deleted and
            // reinserted rows carry the same period text.
            Sql = "DELETE FROM metas_metas_add where periodo='" + Funcoes.getDataSqlN(periodo) + "' ";
            dbAcess.execSql(Sql, Banco);
            if (dbAcess.Erros.Count > 0) { Erros.Add("Integrar.Equalizador: " + dbAcess.Erros[0].ToString()); return false; }

            for (int i = 0; i < DsMetasAdd.Tables[0].Rows.Count; i++)
            {
                // Positional insert without a column list: codes, period, @Item, then volume-add,
                // in the same order as the columns named in Incluir. Each code passes through
                // getInt, and the volume has its comma turned into a point.
                Sql = "insert into metas_metas_add select " + Funcoes.getInt(DsMetasAdd.Tables[0].Rows[i]["cod-canal"].ToString()) +
                      ", " + Funcoes.getInt(DsMetasAdd.Tables[0].Rows[i]["cod-regiao"].ToString()) +
                      ", " + Funcoes.getInt(DsMetasAdd.Tables[0].Rows[i]["cod-area"].ToString()) +
                      ", " + Funcoes.getInt(DsMetasAdd.Tables[0].Rows[i]["cod-sub-canal"].ToString()) +
                      ", " + Funcoes.getInt(DsMetasAdd.Tables[0].Rows[i]["cod-setor"].ToString()) +
                      ", '" + Funcoes.getDataSqlN(periodo) + "', @Item, "+ DsMetasAdd.Tables[0].Rows[i]["volume-add"].ToString().Replace(",",".") +" ";
                // The item code is passed as a parameter, so quotes in it need no escaping.
                dbAcess.addParam("@Item", Funcoes.getString(DsMetasAdd.Tables[0].Rows[i]["it-codigo"]));
                dbAcess.execSql(Sql, Banco);
                if (dbAcess.Erros.Count > 0) { Erros.Add("Integrar.Equalizador: " + dbAcess.Erros[0].ToString()); return false; }
            }

            return true;
        }

        /// <summary>
        /// Checks the instance key before a write. "add" rejects a key already present in
        /// metas_metas_add. Both "add" and "mod" reject a volume that would make the rounded sum of
        /// client volumes plus VolumeADD negative. Any other Status skips every check and returns
        /// true.
        /// </summary>
        bool Validar(string Status, string Banco)
        {
            Erros.Clear();

            if (Status == "mod")
            {
                // A missing table means Localizar was not run since the dataset was last reset; a
                // table with no rows means the key was not found.
                if (DsMetaAdicional.Tables.Count == 0) { Erros.Add("MetaAdicional.Validar: O Metodo Localizar deve ser executado antes do Modificar"); return false; }
                if (DsMetaAdicional.Tables[0].Rows.Count == 0) { Erros.Add("MetaAdicional.Validar: MetaAdicional nao encontrado"); return false; }
            }

            if (Status == "add") // Nao pode existir a mesma Meta cadastrada
            {
                // Duplicate check on the seven key columns; an existing match blocks the insert.
                Sql = @"SELECT Item FROM metas_metas_add  WHERE Periodo = '" + Funcoes.getDataSql(Periodo) + @"'    AND Item = '" + Aspas(Item) + @"'" +
                   @"    AND CodCanal = " + Codigo(CodCanal) + @"   AND CodRegiao = " + Codigo(CodRegiao) + @"   AND CodArea = " + Codigo(CodArea) + @"   AND CodSubCanal = " + Codigo(CodSubCanal) + @"   AND CodSetor = " + Codigo(CodSetor) + @" ";

                DataSet DsMetaAdicionalVer = dbAcess.execSql(Sql, Banco);
                if (dbAcess.Erros.Count > 0) { Erros = dbAcess.Erros; return false; }

                // Assumes the query returned a table; an error result is handled just above by
                // returning false.
                if (DsMetaAdicionalVer.Tables[0].Rows.Count > 0) { Erros.Add("MetaAdicional.Validar: MetaAdicional ja cadastrado"); return false; }
            }

            //Se a soma do baico + ADD nao Pode ficar menor q 0 
            if ((Status == "mod") || (Status == "add"))
            {
                // Sums the volume of every client row (CodCliente not 0) for the key; this is the
                // base that a negative VolumeADD may not exceed.
                Sql = @"SELECT SUM(volume) FROM metas_metas  WHERE Periodo = '" + Funcoes.getDataSql(Periodo) + @"'    AND Item = '" + Aspas(Item) + @"'" +
                   @"    AND CodCanal = " + Codigo(CodCanal) + @"   AND CodRegiao = " + Codigo(CodRegiao) + @"   AND CodArea = " + Codigo(CodArea) + @"   AND CodSubCanal = " + Codigo(CodSubCanal) + @"   AND CodSetor = " + Codigo(CodSetor) + @"   AND CodCliente <> 0 ";

                DataSet ds = dbAcess.execSql(Sql, Banco);
                if (dbAcess.Erros.Count > 0) { Erros = dbAcess.Erros; return false; }

                // The sum is rounded with Math.Round's default to-even rule, then compared with
                // -VolumeADD. With a sum of 100.4 (rounded to 100) and VolumeADD -150, 100 < 150
                // fails; with VolumeADD -100, 100 < 100 is false and validation passes. A positive
                // VolumeADD always passes when the sum is zero or positive.
                if (Math.Round(Funcoes.getDec(ds.Tables[0].Rows[0][0])) < (this.VolumeADD * -1))
                {
                    Erros.Add("MetaAdicional.Validar: Volume informado deixará o saldo negativo");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Loads the metas_metas_add row for the instance key into DsMetaAdicional and copies its
        /// columns back into the properties, including VolumeADD. Returns false with a message when
        /// the query fails or no row matches.
        /// </summary>
        public bool Localizar(string Banco)
        {
            DsMetaAdicional = new DataSet();
            Erros.Clear();

            Sql = @"SELECT * FROM metas_metas_add  WHERE Periodo = '" + Funcoes.getDataSql(Periodo) + @"'    AND Item = '" + Aspas(Item) + @"'" +
                 @"    AND CodCanal = " + Codigo(CodCanal) + @"   AND CodRegiao = " + Codigo(CodRegiao) + @"   AND CodArea = " + Codigo(CodArea) + @"   AND CodSubCanal = " + Codigo(CodSubCanal) + @"   AND CodSetor = " + Codigo(CodSetor) + @" ";

            DsMetaAdicional = dbAcess.execSql(Sql, Banco);
            if (dbAcess.Erros.Count > 0) { Erros.Add("MetaAdicional.Localizar: " + dbAcess.Erros[0].ToString()); return false; }

            // CarregaAtributos reports the no-row case, so a missing key is turned into false here
            // with its message in Erro.
            if (!CarregaAtributos())
                return false;
            return true;
        }

        /// <summary>
        /// Returns the channel-level (CodCliente 999999) volume for one item, month and key, the
        /// summed additional volume from metas_metas_add, and the item description. Returns null
        /// when the item is empty, when the channel is 0 or when the query fails; those cases can
        /// be told apart only through Erro.
        /// </summary>
        public DataSet PesquisaMetasCanal(string it, DateTime data, int canal, int regiao, int area, int subCanal, int setor, string Banco)
        {
            DsMetaAdicional = new DataSet();
            Erros.Clear();

            if (it == "" || canal == 0) return null;

            // The volumeAdd subquery yields NULL when no additional rows exist. The inner join
            // with ldp_item drops goals whose item has no description row, giving an empty table
            // rather than null.
            Sql = @"SELECT m.Item, m.CodCanal, m.CodRegiao, m.CodArea, m.CodSubCanal, m.CodSetor, m.Periodo,        ROUND(SUM(m.Volume), 0) as Volume, 
       (SELECT SUM(volumeadd) from metas_metas_add ma where ma.CodCanal = m.CodCanal 
                                                   AND ma.CodRegiao = m.CodRegiao 
                                                   AND ma.CodArea = m.CodArea 
                                                   AND ma.CodSubCanal = m.CodSubCanal 
                                                   AND ma.CodSetor = m.CodSetor 
                                                   AND ma.Periodo = m.periodo 
                                                   AND ma.Item = m.Item) as volumeAdd,
        it.descItem
    FROM metas_metas m
  INNER JOIN ldp_item it 
	ON it.itCodigo = m.Item
  WHERE m.Item = '" + Aspas(it) + @"'
    AND m.Periodo = '" + Funcoes.getDataSql(data) + @"'
    AND m.CodCanal = " + canal.ToString() + @"
    AND m.CodRegiao = " + regiao.ToString() + @"
    AND m.CodArea = " + area.ToString() + @"
    AND m.CodSubCanal = " + subCanal.ToString() + @"
    AND m.CodSetor = " + setor.ToString() + @"
    AND m.CodCliente = 999999
  GROUP BY m.Item, m.CodCanal, m.CodRegiao, m.CodArea, m.CodSubCanal, m.CodSetor, m.Periodo, it.descItem";

            DsMetaAdicional = dbAcess.execSql(Sql, Banco);
            if (dbAcess.Erros.Count > 0) { Erros.Add("MetaAdicional.PesquisaMeta: " + dbAcess.Erros[0].ToString()); return null; }

            return DsMetaAdicional;
        }

        /// <summary>
        /// Lists the change history of one additional goal in registration order; returns null on a
        /// query error. The channel goes through Codigo, while the other codes are ints written
        /// directly into the text.
        /// </summary>
        public DataSet PesquisaHistorico(DateTime per, string it, string canal, int regiao, int area, int subCanal, int setor, string Banco)
        {
            DsMetaAdicional = new DataSet();
            Erros.Clear();

            Sql = "SELECT * FROM metas_metas_add_hist " +
                  "WHERE Periodo = '" + Funcoes.getDataSql(per) + "'" +
                  "  AND Item = '" + Aspas(it) + "'" +
                  "  AND CodCanal = " + Codigo(canal) +
                  " AND CodRegiao = " + regiao +
                  " AND CodArea = " + area +
                  " AND CodSubCanal = " + subCanal +
                  " AND CodSetor = " + setor +
                  "order by dtreg ";

            DsMetaAdicional = dbAcess.execSql(Sql, Banco);
            if (dbAcess.Erros.Count > 0) { Erros.Add("MetaAdicional.PesquisaHistorico: " + dbAcess.Erros[0].ToString()); return null; }
            return DsMetaAdicional;
        }

        /// <summary>
        /// Finds a price for the instance key and copies it down to the key's channel-level row.
        /// Returns 0 when that row already has a nonzero price. Otherwise it takes the first
        /// nonzero price among rows sharing channel and region, then among rows sharing only the
        /// channel, copies it into the exact row and returns it. Returns -1 on any query error or
        /// when no price is found.
        /// </summary>
        public decimal PesquisaSeHaPrecoCadastrado(string Banco)
        {
            decimal Preco = 0;

            // Exact key with CodCliente 999999: a nonzero price here means nothing needs copying,
            // which is the else branch returning 0.
            Sql = @"SELECT Preco FROM metas_metas  WHERE Periodo = '" + Funcoes.getDataSql(Periodo) + @"'    AND Item = '" + Aspas(Item) + @"'" +
               @"    AND CodCanal = " + Codigo(CodCanal) + @"   AND CodRegiao = " + Codigo(CodRegiao) + @"   AND CodArea = " + Codigo(CodArea) + @"   AND CodSubCanal = " + Codigo(CodSubCanal) + @"   AND CodSetor = " + Codigo(CodSetor) + @"   AND CodCliente = 999999";
            DsMetaAdicional = dbAcess.execSql(Sql, Banco);
            if (dbAcess.Erros.Count > 0) { return -1; }

            // Localiza Canal... Region.. Setor..
            if (DsMetaAdicional.Tables[0].Rows.Count == 0 || Funcoes.getDec(DsMetaAdicional.Tables[0].Rows[0]["Preco"]) == 0)
            {
                // Wider match on channel and region only; the exact row itself is included but has
                // price 0 or is missing, so it is skipped by the nonzero test.
                Sql = @"SELECT Preco FROM metas_metas  WHERE Periodo = '" + Funcoes.getDataSql(Periodo) + @"'    AND Item = '" + Aspas(Item) + @"'" +
                   @"    AND CodCanal = " + Codigo(CodCanal) + @"   AND CodRegiao = " + Codigo(CodRegiao) + @"   AND CodCliente = 999999";

                DsMetaAdicional = dbAcess.execSql(Sql, Banco);
                if (dbAcess.Erros.Count > 0) { return -1; }

                for (int i = 0; i < DsMetaAdicional.Tables[0].Rows.Count; i++)
                {
                    // Rows are scanned in the order returned, so with several nonzero prices the
                    // first one wins.
                    if (Funcoes.getDec(DsMetaAdicional.Tables[0].Rows[i]["Preco"]) != 0)
                    {
                        Preco = Funcoes.getDec(DsMetaAdicional.Tables[0].Rows[i]["Preco"].ToString());
                        // Writes the found price into the exact-key row; the price is returned
                        // even if that update matched no row, for example when the exact row does
                        // not exist.
                        Sql = @"UPDATE metas_metas SET Preco=" + DsMetaAdicional.Tables[0].Rows[i]["Preco"].ToString().Replace(",", ".") +
                              @" WHERE Periodo = '" + Funcoes.getDataSql(Periodo) + @"'    AND Item = '" + Aspas(Item) + @"'" +
                              @"    AND CodCanal = " + Codigo(CodCanal) + @"   AND CodRegiao = " + Codigo(CodRegiao) + @"   AND CodArea = " + Codigo(CodArea) + @"   AND CodSubCanal = " + Codigo(CodSubCanal) + @"   AND CodSetor = " + Codigo(CodSetor) + @"   AND CodCliente = 999999";
                        DsMetaAdicional = dbAcess.execSql(Sql, Banco);
                        if (dbAcess.Erros.Count > 0) { return -1; }
                        return Preco;
                    }
                }

                // Localiza canal dos clientes
                Sql = @"SELECT Preco FROM metas_metas  WHERE Periodo = '" + Funcoes.getDataSql(Periodo) + @"'    AND Item = '" + Aspas(Item) + @"'" +
                   @"    AND CodCanal = " + Codigo(CodCanal) + @"   AND CodCliente = 999999";

                // Widest level: any channel-level row of the same channel for the item and month.
                DsMetaAdicional = dbAcess.execSql(Sql, Banco);
                if (dbAcess.Erros.Count > 0) { return -1; }

                for (int i = 0; i < DsMetaAdicional.Tables[0].Rows.Count; i++)
                {
                    if (Funcoes.getDec(DsMetaAdicional.Tables[0].Rows[i]["Preco"]) != 0)
                    {
                        Preco = Funcoes.getDec(DsMetaAdicional.Tables[0].Rows[i]["Preco"].ToString());
                        Sql = @"UPDATE metas_metas SET Preco=" + DsMetaAdicional.Tables[0].Rows[i]["Preco"].ToString().Replace(",", ".") +
                              @" WHERE Periodo = '" + Funcoes.getDataSql(Periodo) + @"'    AND Item = '" + Aspas(Item) + @"'" +
                              @"    AND CodCanal = " + Codigo(CodCanal) + @"   AND CodRegiao = " + Codigo(CodRegiao) + @"   AND CodArea = " + Codigo(CodArea) + @"   AND CodSubCanal = " + Codigo(CodSubCanal) + @"   AND CodSetor = " + Codigo(CodSetor) + @"   AND CodCliente = 999999";
                        DsMetaAdicional = dbAcess.execSql(Sql, Banco);
                        if (dbAcess.Erros.Count > 0) { return -1; }
                        return Preco;
                    }
                }

            }
            else
                return 0;

            // Reached only when neither wider level holds a nonzero price.
            return -1;
        }

        /// <summary>
        /// Records a price change in metas_metas_historico with PrecoAnterior 0 and user 'sistema'.
        /// It always uses the "sqlserver" database name instead of taking a Banco parameter, and
        /// returns false without a message when the insert fails.
        /// </summary>
        public bool InsereHistoricoMeta(DateTime data, DateTime periodo, string item, string codCanal, string codRegiao, String codArea, String codSubCanal, String codSetor, decimal precoAtual)
        {
            // The price is formatted with the invariant culture so the decimal separator is a
            // point, for example 9,90 in a comma culture becomes 9.90.
            Sql = @"INSERT INTO metas_metas_historico (DataAlteracao,Periodo,Item,CodCanal,CodRegiao,CodArea,CodSubCanal,CodSetor,PrecoAnterior,PrecoAtual,Usuario) VALUES ('" + Funcoes.getDataSql(data) + "', '" + Funcoes.getDataSql(periodo) + "', '" + Aspas(item) + "', " + Codigo(codCanal) + ", " + Codigo(codRegiao) + ", " + Codigo(codArea) + ", " + Codigo(codSubCanal) + ", " + Codigo(codSetor) + ",0," + precoAtual.ToString(CultureInfo.InvariantCulture) + ", 'sistema')";
            // The insert goes through execSql and its returned dataset replaces DsMetaAdicional.
            DsMetaAdicional = dbAcess.execSql(Sql, "sqlserver");
            if (dbAcess.Erros.Count > 0)
                return false;
            return true;
        }

        /// <summary>
        /// Escapes a value for a single-quoted SQL literal by doubling each quote, so d'agua
        /// becomes d''agua; null stays null.
        /// </summary>
        static string Aspas(string valor)
        {
            return valor == null ? null : valor.Replace("'", "''");
        }

        /// <summary>
        /// Turns a key code into an SQL literal. Text that parses as a long under the invariant
        /// culture, with surrounding spaces or a sign allowed, is rewritten as plain digits, so "
        /// 07 " becomes 7. Anything else is quoted and escaped, so A'1 becomes 'A''1'.
        /// </summary>
        static string Codigo(string valor)
        {
            long numero;
            if (long.TryParse(valor, NumberStyles.Integer, CultureInfo.InvariantCulture, out numero))
                return numero.ToString(CultureInfo.InvariantCulture);
            return "'" + Aspas(valor) + "'";
        }

        //------------------------------------------------------------------------------------------
        // Objetos/Atributos  Get/Set
        //------------------------------------------------------------------------------------------
        public string CodCanal { get { return _CodCanal; } set { _CodCanal = value; } }
        public string CodRegiao { get { return _CodRegiao; } set { _CodRegiao = value; } }
        public string CodArea { get { return _CodArea; } set { _CodArea = value; } }
        public string CodSubCanal { get { return _CodSubCanal; } set { _CodSubCanal = value; } }
        public string CodSetor { get { return _CodSetor; } set { _CodSetor = value; } }
        public string Item { get { return _Item; } set { _Item = value; } }
        public DateTime Periodo { get { return _Periodo; } set { _Periodo = value; } }
        public decimal VolumeADD { get { return _VolumeADD; } set { _VolumeADD = value; } }
        /// <summary>
        /// Exposes the same list object as Erros; assigning it replaces the list used by every
        /// later call on this instance.
        /// </summary>
        public ArrayList Erro { get { return Erros; } set { Erros = value; } }
        //------------------------------------------------------------------------------------------

        bool CarregaAtributos()
        {
            // Reads the first row of whatever DsMetaAdicional holds, so it must run right after a
            // query on metas_metas_add such as the one in Localizar.
            if (DsMetaAdicional.Tables.Count == 0) { Erros.Add("MetaAdicional.CarregaAtributos: Nenhum registro foi encontrado"); return false; }
            if (DsMetaAdicional.Tables[0].Rows.Count == 0) { Erros.Add("MetaAdicional.CarregaAtributos: Nenhum registro foi encontrado"); return false; }
            // A missing column or an unconvertible value throws inside this block and is reported
            // as false; properties assigned before the failing line keep their new values.
            try
            {
                CodCanal = Funcoes.getString(DsMetaAdicional.Tables[0].Rows[0]["CodCanal"]);
                CodRegiao = Funcoes.getString(DsMetaAdicional.Tables[0].Rows[0]["CodRegiao"]);
                CodArea = Funcoes.getString(DsMetaAdicional.Tables[0].Rows[0]["CodArea"]);
                CodSubCanal = Funcoes.getString(DsMetaAdicional.Tables[0].Rows[0]["CodSubCanal"]);
                CodSetor = Funcoes.getString(DsMetaAdicional.Tables[0].Rows[0]["CodSetor"]);
                Periodo = Funcoes.convData(DsMetaAdicional.Tables[0].Rows[0]["Periodo"]);
                Item = Funcoes.getString(DsMetaAdicional.Tables[0].Rows[0]["Item"]);
                // Replaces any VolumeADD the caller set earlier with the stored value, which is
                // why Modificar's new volume has to be assigned after Localizar.
                VolumeADD = Funcoes.getDec(DsMetaAdicional.Tables[0].Rows[0]["VolumeADD"]);
            }
            catch (Exception e) { Erros.Add("MetaAdicional.CarregaAtributos: " + e.Message); return false; }
            
            return true;
        }
    }
}
