/*
 * Reads and writes rows of metas_metas, each keyed by six location codes (CodCanal to CodCliente),
 * a period and an item, with Volume and Preco as values. It also runs aggregate reads joined to
 * ldp_item, ldp_fam_comerc and metas_estatisticas. Single-row writes take their values from the
 * instance properties. The query methods take codes as int arguments and use the first zero code
 * to choose which level of the location chain to list or sum. All methods share one DbAcesso, the
 * DsMetas result and the Erros list behind Erro. Modificar needs a successful Localizar first.
 */
using System;
using System.Data;
using dba;
using Util;

namespace FENBETO
{
    /// <summary>
    /// An instance carries one row's key and values in its properties, plus the last SQL text, the
    /// last DataSet and an error list. Every public method overwrites some of that state, so the
    /// order of calls on one instance matters.
    /// </summary>
    public class Metas
    {
        /// <summary>
        /// Inserts one row built from all ten properties. Validar("add") first runs a SELECT for
        /// the same eight key values and refuses if any row matches, so a duplicate key returns
        /// false with 'Metas ja cadastrado' instead of reaching the INSERT.
        /// </summary>
        public bool Incluir(string Banco)
        {
            // Drops messages from an earlier call so Erro reports only this attempt; Validar
            // clears the list again on entry.
            this.Erros.Clear();
            if (!this.Validar("add",Banco))
            {
                return false;
            }

            // Values go in as named parameters added on the shared dbAcess, while the lookup
            // queries in this class splice their values into the SQL text.
            this.Sql = "INSERT INTO metas_metas "+
            "(CodCanal,CodRegiao,CodArea,CodSubCanal,CodSetor,CodCliente,Periodo,Item,Volume,Preco)" +
             "     VALUES "+
            "(@CodCanal,@CodRegiao,@CodArea,@CodSubCanal,@CodSetor,@CodCliente,@Periodo,@Item,@Volume,@Preco) ";

            this.dbAcess.addParam("@CodCanal", this.CodCanal);
            this.dbAcess.addParam("@CodRegiao", this.CodRegiao);
            this.dbAcess.addParam("@CodArea", this.CodArea);
            this.dbAcess.addParam("@CodSubCanal", this.CodSubCanal);
            this.dbAcess.addParam("@CodSetor", this.CodSetor);
            this.dbAcess.addParam("@CodCliente", this.CodCliente);
            this.dbAcess.addParam("@Periodo", this.Periodo);
            this.dbAcess.addParam("@Item", this.Item);
            this.dbAcess.addParam("@Volume", this.Volume);
            this.dbAcess.addParam("@Preco", this.Preco);

            // Success is judged only by dbAcess.Erros being empty afterwards; the number of
            // affected rows is never looked at.
            this.dbAcess.execQueryUpdate(this.Sql,Banco);

            if(this.dbAcess.Erros.Count > 0)
            {
                // Only the first access error is copied, prefixed with the method name.
                this.Erros.Add("Metas.Incluir: "+this.dbAcess.Erros[0].ToString());
                return false;
            }

            return true;
            
        }

        /// <summary>
        /// Overwrites Volume and Preco of the row matching the eight key properties. Validar("mod")
        /// only checks that DsMetas holds a table with at least one row, which a successful
        /// Localizar leaves behind. Any method that reassigns DsMetas in between changes what that
        /// check sees.
        /// </summary>
        public bool Modificar(string Banco)
        {
            this.Erros.Clear();
            if (!this.Validar("mod", Banco))
            {
                return false;
            }


            /* Nao atualiza a PK */
            this.Sql = "UPDATE metas_metas SET" +
            "     Volume=@Volume,Preco=@Preco " +
            " WHERE CodCanal=@CodCanal AND CodRegiao=@CodRegiao AND CodArea=@CodArea "+
            "   AND CodSubCanal=@CodSubCanal AND CodSetor=@CodSetor AND CodCliente=@CodCliente " +
            "   AND Periodo=@Periodo AND Item=@Item ";

            // The key parameters come from the properties as they stand now, which Localizar
            // refreshed from the found row, so changing a key property after Localizar targets a
            // different row.
            this.dbAcess.addParam("@CodCanal", this.CodCanal);
            this.dbAcess.addParam("@CodRegiao", this.CodRegiao);
            this.dbAcess.addParam("@CodArea", this.CodArea);
            this.dbAcess.addParam("@CodSubCanal", this.CodSubCanal);
            this.dbAcess.addParam("@CodSetor", this.CodSetor);
            this.dbAcess.addParam("@CodCliente", this.CodCliente);
            this.dbAcess.addParam("@Periodo", this.Periodo);
            this.dbAcess.addParam("@Item", this.Item);
            this.dbAcess.addParam("@Volume", this.Volume);
            this.dbAcess.addParam("@Preco", this.Preco);

            this.dbAcess.execQueryUpdate(this.Sql, Banco);

            // A key that matches no row still returns true, because only dbAcess.Erros is checked.
            if (this.dbAcess.Erros.Count > 0)
            {
                this.Erros.Add("Metas.Modificar: " + this.dbAcess.Erros[0].ToString());
                return false;
            }

            return true;
            
        }

        /// <summary>
        /// Deletes the row with the eight key values; Validar("del") enters neither of its branches
        /// and returns true, so no lookup runs before the delete.
        /// </summary>
        public bool Excluir(string Banco)
        {
            this.Erros.Clear();
            if (!this.Validar("del", Banco))
            {
                return false;
            }

            this.Sql = " DELETE FROM metas_metas "+
            " WHERE CodCanal=@CodCanal AND CodRegiao=@CodRegiao AND CodArea=@CodArea "+
            "   AND CodSubCanal=@CodSubCanal AND CodSetor=@CodSetor AND CodCliente=@CodCliente " +
            "   AND Periodo=@Periodo AND Item=@Item ";


            // Volume and Preco are not bound here because the DELETE text does not reference them.
            this.dbAcess.addParam("@CodCanal", this.CodCanal);
            this.dbAcess.addParam("@CodRegiao", this.CodRegiao);
            this.dbAcess.addParam("@CodArea", this.CodArea);
            this.dbAcess.addParam("@CodSubCanal", this.CodSubCanal);
            this.dbAcess.addParam("@CodSetor", this.CodSetor);
            this.dbAcess.addParam("@CodCliente", this.CodCliente);
            this.dbAcess.addParam("@Periodo", this.Periodo);
            this.dbAcess.addParam("@Item", this.Item);


            this.dbAcess.execQueryUpdate(this.Sql, Banco);

            if (this.dbAcess.Erros.Count > 0)
            {
                this.Erros.Add("Metas.Excluir: " + this.dbAcess.Erros[0].ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Makes sure the current month has at least one row for Item, inserting a row with all six
        /// location codes, Volume and Preco set to 0 when none exists. Returns true both when a row
        /// already existed and after a successful insert. Unlike the other writers it does not
        /// clear Erros first, so earlier messages stay in Erro.
        /// </summary>
        public bool IncluirNovoItem(string Banco)
        {
            // Only the empty string is rejected; a null Item passes, and TextoSql then returns
            // null, which the concatenation renders as an empty literal.
            if (this.Item == "")
            {
                this.Erros.Add("Metas.IncluirNovoItem: Item Inválido");
                return false;
            }

            // The period literal is built from the clock without zero padding, so month 3 gives
            // '-3-01' and month 11 gives '-11-01'. The match is on period and item only, at any
            // location.
            this.Sql = "SELECT COUNT(*) FROM metas_metas "+
            " WHERE Periodo='"+System.DateTime.Now.Year.ToString()+"-"+ System.DateTime.Now.Month.ToString()+"-01'" +
            "   AND Item='"+this.TextoSql(this.Item)+"' ";
            // The count result is stored in DsMetas, replacing whatever Localizar left there.
            this.DsMetas = this.dbAcess.execSql(this.Sql, Banco);

            if (this.dbAcess.Erros.Count > 0)
            {
                this.Erros.Add("Metas.IncluirNovoItem: "+this.dbAcess.Erros[0].ToString());
                return false;
            }

            // COUNT(*) always returns exactly one row, so Rows[0][0] exists whenever the query
            // succeeded; any count above zero ends the method with true and no insert.
            if (this.Funcoes.getInt(
                this.DsMetas.Tables[0].Rows[0][0]) > 0)
            {
                /* Ja existe meta para este item */
                return true;
            }

            // Periodo is overwritten with day 1 of the current month, and the INSERT binds this
            // property, so the instance keeps that period after the call.
            this.Periodo = new DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, 1);

            this.Sql = "INSERT INTO metas_metas " +
            "(CodCanal,CodRegiao,CodArea,CodSubCanal,CodSetor,CodCliente,Periodo,Item,Volume,Preco)" +
             "     VALUES " +
            "(@CodCanal,@CodRegiao,@CodArea,@CodSubCanal,@CodSetor,@CodCliente,@Periodo,@Item,@Volume,@Preco) ";


            // Literal zeros replace the location and value properties, so whatever the instance
            // held for them is ignored here.
            this.dbAcess.addParam("@CodCanal", 0);
            this.dbAcess.addParam("@CodRegiao", 0);
            this.dbAcess.addParam("@CodArea", 0);
            this.dbAcess.addParam("@CodSubCanal",0);
            this.dbAcess.addParam("@CodSetor", 0);
            this.dbAcess.addParam("@CodCliente", 0);
            this.dbAcess.addParam("@Periodo", this.Periodo);
            this.dbAcess.addParam("@Item", this.Item);
            this.dbAcess.addParam("@Volume", 0);
            this.dbAcess.addParam("@Preco", 0);

            this.dbAcess.execQueryUpdate(this.Sql, Banco);

            if (this.dbAcess.Erros.Count > 0)
            {
                this.Erros.Add("Metas.IncluirNovoItem: " + this.dbAcess.Erros[0].ToString());
                return false;
            }

            return true;

        }

        /// <summary>
        /// Sets Preco on the rows with CodCliente 999999 for one item and period, narrowed by as
        /// long a prefix of the location codes as the arguments give. The price is written into the
        /// SQL text rather than bound, and Erros is not cleared first.
        /// </summary>
        public bool AtualizaPreco(int canal, int regiao, int area, int subcanal,
            int setor, string item, DateTime per, Decimal novoPreco, string Banco)
        {

            // decimal.ToString() follows the current culture, so a comma decimal separator is
            // turned into a dot: 12,5 becomes 12.5 in the statement. CodCanal <> -1 gives the
            // WHERE clause a first condition so each later filter can start with AND; it excludes
            // only rows whose CodCanal is -1.
            this.Sql = "UPDATE metas_metas SET"+
            " Preco="+novoPreco.ToString().Replace(",",".") +
            "  WHERE CodCanal <> -1 ";

            // Filters nest: a level is applied only if it and every level above it are nonzero.
            // With canal 3, regiao 0 and area 5, only CodCanal=3 is added; area is skipped because
            // its test sits inside the regiao test.
            if (canal != 0)
            {
                this.Sql = this.Sql + " AND CodCanal=" + canal.ToString();

                if (regiao != 0)
                {
                    this.Sql = this.Sql + " AND CodRegiao=" + regiao.ToString();

                    if (area != 0)
                    {
                        this.Sql = this.Sql + " AND CodArea=" + area.ToString();

                        if (subcanal != 0)
                        {
                            this.Sql = this.Sql + " AND CodSubCanal=" + subcanal.ToString();

                            if (setor != 0)
                            {
                                this.Sql = this.Sql + " AND CodSetor=" + setor.ToString();
                            }
                        }
                    }
                }
            }


            // These three conditions are always appended: the client filter is the fixed 999999
            // rather than an argument, and per is formatted by Funcoes.getDataSql.
            this.Sql = this.Sql +
            "  AND Periodo='"+this.Funcoes.getDataSql(per) +"' "+
            "  AND Item='"+this.TextoSql(item)+"' "+
            "  AND CodCliente = 999999";

            this.dbAcess.execQueryUpdate(this.Sql, Banco);

            if (this.dbAcess.Erros.Count > 0)
            {
                this.Erros.Add("Metas.Modificar: " + this.dbAcess.Erros[0].ToString());
                return false;
            }

            return true;


        }

        /// <summary>
        /// Checks preconditions for each operation code. 'mod' needs a non-empty DsMetas and 'add'
        /// needs the key to be unused. Any other code, including 'del', passes unchecked. Erros is
        /// cleared on entry, repeating the callers' own Clear.
        /// </summary>
        private bool Validar(string Status, string Banco)
        {

            //Valida PK e campos relacionados
            // Metodo Modificar apenas valida se o metodo Localizar foi executado

            this.Erros.Clear();

            if (Status == "mod")
            {
                // DsMetas starts as a DataSet with no tables and Localizar replaces it with the
                // query result, so zero tables means no lookup has run on this instance.
                if (this.DsMetas.Tables.Count == 0)
                {
                    this.Erros.Add("Metas.Validar: O Metodo Localizar deve ser executado antes do Modificar");
                    return false;
                }
                // A lookup that ran but matched nothing leaves an empty table, and it fails here
                // with a different message.
                if (this.DsMetas.Tables[0].Rows.Count == 0)
                {
                    this.Erros.Add("Metas.Validar: Metas nao encontrado");
                    return false;
                }

            }

            // The duplicate check compares each code property as a quoted string literal, and
            // Periodo through getDataSql, against the same eight columns that the INSERT writes.
            if (Status == "add")
            {
                // Verifica se ja foi cadastrada meta para este item, local e periodo
                this.Sql = "SELECT Item FROM metas_metas "+
                " WHERE CodCanal='"+this.TextoSql(this.CodCanal)+"'"+
                "    AND CodRegiao='"+this.TextoSql(this.CodRegiao)+"'"+
                "    AND CodArea='"+this.TextoSql(this.CodArea)+"'"+
                "    AND CodSubCanal='"+this.TextoSql(this.CodSubCanal)+"'" +
                "    AND CodSetor='"+this.TextoSql(this.CodSetor)+"'" +
                "    AND CodCliente='"+this.TextoSql(this.CodCliente)+"'" +
                "    AND Periodo='"+this.Funcoes.getDataSql(this.Periodo) + "'" +
                "    AND Item='"+this.TextoSql(this.Item)+"' ";

                // The result goes into a local DataSet, so DsMetas from an earlier Localizar is
                // left as it was.
                DataSet DsAux = this.dbAcess.execSql(this.Sql, Banco);

                if (this.dbAcess.Erros.Count > 0)
                {
                    // Erros is pointed at dbAcess's own list object rather than copied, so Erro
                    // then returns that list with all of its messages and none of the method
                    // prefix that the other paths add.
                    this.Erros = this.dbAcess.Erros;
                    return false;
                }


                // A single returned row is enough to treat the key as already taken.
                if (DsAux.Tables[0].Rows.Count > 0)
                {
                    this.Erros.Add("Metas.Validar: Metas ja cadastrado");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Looks up the row with the eight key property values. On a match, CarregaAtributos copies
        /// the first returned row into all ten properties, so Volume and Preco set before the call
        /// are overwritten. DsMetas keeps the result, which is what Modificar's check reads.
        /// </summary>
        public bool Localizar(string Banco)
        {
            this.DsMetas = new DataSet();
            this.Erros.Clear();

            this.Sql = "SELECT * FROM metas_metas "+
            " WHERE CodCanal='"+this.TextoSql(this.CodCanal)+"'"+
            "    AND CodRegiao='"+this.TextoSql(this.CodRegiao)+"'"+
            "    AND CodArea='"+this.TextoSql(this.CodArea)+"'"+
            "    AND CodSubCanal='"+this.TextoSql(this.CodSubCanal)+"'" +
            "    AND CodSetor='"+this.TextoSql(this.CodSetor)+"'" +
            "    AND CodCliente='"+this.TextoSql(this.CodCliente)+"'" +
            "    AND Periodo='"+this.Funcoes.getDataSql(this.Periodo) + "'" +
            "    AND Item='"+this.TextoSql(this.Item)+"' ";

            this.DsMetas = this.dbAcess.execSql(this.Sql, Banco);

            if (this.dbAcess.Erros.Count > 0)
            {
                this.Erros.Add("Metas.Localizar: "+this.dbAcess.Erros[0].ToString());
                return false;
            }


            // When nothing matched, CarregaAtributos adds 'Nenhum registro foi encontrado' and
            // this method returns false.
            if (!this.CarregaAtributos())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Lists the distinct codes one level below the deepest nonzero argument for period per.
        /// The first zero among canal, reg, area, subcanal, set and cliente, tested in that order,
        /// picks the level. For canal 2 and reg 0 it returns the distinct CodRegiao of rows with
        /// CodCanal 2, a nonzero CodRegiao and CodArea 0, which are rows stored at that level and
        /// not deeper ones. On error it returns null and adds a message to Erros.
        /// </summary>
        public DataSet ConsultarLocaisFilhos(DateTime per, int canal, int reg, 
            int area, int subcanal, int set, int cliente, string Banco)
        {
            this.DsMetas = new DataSet();
            this.Erros.Clear();

            if (canal == 0)
            {
                this.Sql =
                "SELECT distinct CodCanal "+
                " FROM metas_metas "+
                " WHERE periodo = '"+this.Funcoes.getDataSql(per)  +"' " +
                " AND CodCanal <> 0 AND CodRegiao = 0";

            }else if(reg == 0)
            {
                this.Sql =
                "SELECT distinct CodRegiao "+
                " FROM metas_metas "+
                " WHERE periodo = '"+this.Funcoes.getDataSql(per) +"'" +
                "   AND CodCanal = "+canal.ToString()+" AND CodRegiao <> 0 AND CodArea = 0";
            }
            else if (area == 0)
            {
                this.Sql =
                "SELECT distinct CodArea "+
                " FROM metas_metas "+
                " WHERE periodo = '"+this.Funcoes.getDataSql(per) +"'" +
                "   AND CodCanal = "+canal.ToString()+"" +
                "   AND CodRegiao = "+reg.ToString()+
                " AND CodArea <> 0 AND CodSubCanal = 0";
            }
            else if (subcanal == 0)
            {
                this.Sql =
                "SELECT distinct CodSubCanal "+
                " FROM metas_metas "+
                " WHERE periodo = '"+this.Funcoes.getDataSql(per) +"'" +
                "   AND CodCanal = "+canal.ToString()+"" +
                "   AND CodRegiao = "+reg.ToString()+"" +
                "   AND CodArea = "+area.ToString()+
                " AND CodSubCanal <> 0 AND CodSetor = 0";
            }
            else if (set == 0)
            {
                // The setor branch puts no condition on CodCliente, so setor codes come both from
                // setor-level rows and from any client rows below them.
                this.Sql =
                "SELECT distinct CodSetor "+
                " FROM metas_metas "+
                " WHERE periodo = '"+this.Funcoes.getDataSql(per) +"'" +
                "   AND CodCanal = "+canal.ToString()+"" +
                "   AND CodRegiao = "+reg.ToString()+"" +
                "   AND CodArea = "+area.ToString()+"" +
                "   AND CodSubCanal = "+subcanal.ToString()+
                " AND CodSetor <> 0 ";
            }
            else if (cliente == 0)
            {
                this.Sql =
                "SELECT distinct CodCliente " +
                " FROM metas_metas "+
                " WHERE periodo = '"+this.Funcoes.getDataSql(per) +"'" +
                "   AND CodCanal = "+canal.ToString()+"" +
                "   AND CodRegiao = "+reg.ToString()+"" +
                "   AND CodArea = "+area.ToString()+"" +
                "   AND CodSubCanal = "+subcanal.ToString()+"" +
                "   AND CodSetor = "+set.ToString()+
                " AND CodCliente <> 0";
            }else
            {
                // With every code nonzero there is no level below, so the statement reads no table
                // and returns one row whose only column is the cliente value.
                this.Sql = "SELECT "+cliente.ToString();
            }


            // Each branch ends here; on an access error the caller gets null instead of a DataSet.
            this.DsMetas = this.dbAcess.execSql(this.Sql, Banco);

            if (this.dbAcess.Erros.Count > 0)
            {
                this.Erros.Add("Metas.ConsultarLocaisFilhos: "+this.dbAcess.Erros[0].ToString());
                return null;
            }

            return this.DsMetas;
        }

        /// <summary>
        /// Uses the same level choice as ConsultarLocaisFilhos but returns whole rows instead of
        /// distinct codes, so one child code can appear in several rows, for example one per item.
        /// </summary>
        public DataSet ConsultarMetasFilhos(DateTime per, int canal, int reg,
            int area, int subcanal, int set, int cliente, string Banco)
        {
            this.DsMetas = new DataSet();
            this.Erros.Clear();

            if (canal == 0)
            {
                this.Sql =
                "SELECT * " +
                " FROM metas_metas "+
                " WHERE periodo = '" + this.Funcoes.getDataSql(per) + "' " +
                " AND CodCanal <> 0 AND CodRegiao = 0";

            }
            else if (reg == 0)
            {
                this.Sql =
                "SELECT * " +
                " FROM metas_metas "+
                " WHERE periodo = '" + this.Funcoes.getDataSql(per) + "'" +
                "   AND CodCanal = " + canal.ToString() + " AND CodRegiao <> 0 AND CodArea = 0";
            }
            else if (area == 0)
            {
                this.Sql =
                "SELECT * " +
                " FROM metas_metas "+
                " WHERE periodo = '" + this.Funcoes.getDataSql(per) + "'" +
                "   AND CodCanal = " + canal.ToString() + "" +
                "   AND CodRegiao = " + reg.ToString() +
                " AND CodArea <> 0 AND CodSubCanal = 0";
            }
            else if (subcanal == 0)
            {
                this.Sql =
                "SELECT * " +
                " FROM metas_metas "+
                " WHERE periodo = '" + this.Funcoes.getDataSql(per) + "'" +
                "   AND CodCanal = " + canal.ToString() + "" +
                "   AND CodRegiao = " + reg.ToString() + "" +
                "   AND CodArea = " + area.ToString() +
                " AND CodSubCanal <> 0 AND CodSetor = 0";
            }
            else if (set == 0)
            {
                // As in the listing method, the setor branch leaves CodCliente unrestricted, so
                // client-level rows come back together with setor-level ones.
                this.Sql =
                "SELECT * " +
                " FROM metas_metas "+
                " WHERE periodo = '" + this.Funcoes.getDataSql(per) + "'" +
                "   AND CodCanal = " + canal.ToString() + "" +
                "   AND CodRegiao = " + reg.ToString() + "" +
                "   AND CodArea = " + area.ToString() + "" +
                "   AND CodSubCanal = " + subcanal.ToString() +
                " AND CodSetor <> 0 ";
            }
            else if (cliente == 0)
            {
                this.Sql =
                "SELECT * " +
                " FROM metas_metas "+
                " WHERE periodo = '" + this.Funcoes.getDataSql(per) + "'" +
                "   AND CodCanal = " + canal.ToString() + "" +
                "   AND CodRegiao = " + reg.ToString() + "" +
                "   AND CodArea = " + area.ToString() + "" +
                "   AND CodSubCanal = " + subcanal.ToString() + "" +
                "   AND CodSetor = " + set.ToString() +
                " AND CodCliente <> 0";
            }else
            {
                // With every code nonzero it returns the rows of that one exact location, for all
                // items of the period.
                this.Sql =
                "SELECT * " +
                " FROM metas_metas "+
                " WHERE periodo = '" + this.Funcoes.getDataSql(per) + "'" +
                "   AND CodCanal = " + canal.ToString() + "" +
                "   AND CodRegiao = " + reg.ToString() + "" +
                "   AND CodArea = " + area.ToString() + "" +
                "   AND CodSubCanal = " + subcanal.ToString() + "" +
                "   AND CodSetor = " + set.ToString() + "" +
                "   AND CodCliente = " + cliente.ToString();
            }

            this.DsMetas = this.dbAcess.execSql(this.Sql, Banco);

            if (this.dbAcess.Erros.Count > 0)
            {
                this.Erros.Add("Metas.ConsultarMetasFilhos: " + this.dbAcess.Erros[0].ToString());
                return null;
            }

            return this.DsMetas;
        }

        /// <summary>
        /// Lists each item with target rows in period per whose ldp_item row belongs to family
        /// familia, together with its description. The inner join drops target items that have no
        /// ldp_item row, and familia is compared as a quoted string.
        /// </summary>
        public DataSet ConsultarItensFilhos(DateTime per, int familia, string Banco)
        {
            this.DsMetas = new DataSet();
            this.Erros.Clear();

            this.Sql =
                "SELECT distinct m.Item, i.descItem "+
                " FROM metas_metas m " +
                " INNER JOIN ldp_item i on i.itCodigo = m.item "+
                " WHERE m.periodo = '" + this.Funcoes.getDataSql(per) + "' " +
                "    AND i.fmCodCom = '"+familia.ToString()+"' ";

            this.DsMetas = this.dbAcess.execSql(this.Sql, Banco);

            if (this.dbAcess.Erros.Count > 0)
            {
                this.Erros.Add("Metas.ConsultarItensFilhos: " + this.dbAcess.Erros[0].ToString());
                return null;
            }

            return this.DsMetas;
        }

        /// <summary>
        /// Returns the rows for one exact location, period and item, with the codes written as
        /// unquoted integers. Unlike Localizar it leaves the properties untouched, though it still
        /// replaces DsMetas, which Modificar's check reads.
        /// </summary>
        public DataSet ConsultarMeta(DateTime per, int canal, int reg,
            int area, int subcanal, int set, int cliente, string item, string Banco)
        {
            this.DsMetas = new DataSet();
            this.Erros.Clear();
            // item is the only text argument, so it alone goes through TextoSql; the integer codes
            // are inserted through ToString.
            item = this.TextoSql(item);

            this.Sql =
            "SELECT * " +
            " FROM metas_metas "+
            " WHERE CodCanal = " + canal.ToString() + "" +
            "    AND CodRegiao = " + reg.ToString() + "" +
            "    AND CodArea = " + area.ToString() + "" +
            "    AND CodSubCanal = " + subcanal.ToString() + "" +
            "    AND CodSetor = " + set.ToString() + "" +
            "    AND CodCliente = " + cliente.ToString() +
            "    AND periodo = '" + this.Funcoes.getDataSql(per) + "'" +
            "    AND Item = '"+item+"' ";

            this.DsMetas = this.dbAcess.execSql(this.Sql, Banco);

            if (this.dbAcess.Erros.Count > 0)
            {
                this.Erros.Add("Metas.ConsultarMetasFilhos: " + this.dbAcess.Erros[0].ToString());
                return null;
            }

            return this.DsMetas;
        }

        /// <summary>
        /// Returns full ldp_fam_comerc rows for every family that has at least one item with a
        /// target row in period per. The inner IN subquery picks the period's items and the outer
        /// one picks their families, so each family appears once, ordered by code.
        /// </summary>
        public DataSet ConsultarFamiliasPeriodo(DateTime per, string Banco)
        {
            this.DsMetas = new DataSet();
            this.Erros.Clear();

            this.Sql =
            "select * from ldp_fam_comerc where "+
                "fmCodCom in "+
	                "(" +
		                "select distinct fmCodCom from ldp_item where itCodigo in "+
			                "(SELECT distinct item from metas_metas where Periodo = '"+this.Funcoes.getDataSql(per)  +"' )" +
	                ") order by fmcodcom";

            this.DsMetas = this.dbAcess.execSql(this.Sql, Banco);

            if (this.dbAcess.Erros.Count > 0)
            {
                this.Erros.Add("Metas.ConsultarFamiliasPeriodo: " + this.dbAcess.Erros[0].ToString());
                return null;
            }

            return this.DsMetas;
        }

        /// <summary>
        /// For one channel and period, returns one row per item with the highest Preco among all of
        /// that item's rows in the channel, whatever their location level.
        /// </summary>
        public DataSet ConsultarPrecoPeriodo(DateTime per, int canal, string Banco)
        {
            this.DsMetas = new DataSet();
            this.Erros.Clear();

            this.Sql =
            "select Item, MAX(preco) as preco from metas_metas where CodCanal = "+canal.ToString() +
            " AND Periodo = '" + this.Funcoes.getDataSql(per) + "' group by item order by item ";

            this.DsMetas = this.dbAcess.execSql(this.Sql, Banco);

            if (this.dbAcess.Erros.Count > 0)
            {
                this.Erros.Add("Metas.ConsultarPrecoPeriodo: " + this.dbAcess.Erros[0].ToString());
                return null;
            }

            return this.DsMetas;
        }

        /// <summary>
        /// Returns the highest Preco for each child code of the level chosen by the first zero
        /// argument and each item. The first column has no alias and joins the child code and the
        /// item with a dash, so CodRegiao 4 and item A1 give 4-A1. Convert and the + string
        /// operator are T-SQL.
        /// </summary>
        public DataSet ConsultarPrecoPeriodo(DateTime per, int canal, int reg,
            int area, int subcanal, int setor, int cliente, string Banco)
        {
            this.DsMetas = new DataSet();
            this.Erros.Clear();

            if (canal == 0)
            {
                this.Sql =
                "select Convert(varchar, CodCanal) + '-' + Convert(varchar, Item), MAX(preco) as preco " +
                "  from metas_metas "+
                "  where CodCanal <> 0 AND Periodo = '" + this.Funcoes.getDataSql(per) + "' " +
                "  group by CodCanal, item order by CodCanal, item ";
            }
            else if(reg==0)
            {
                // These branches require only that the child code be nonzero, not that the level
                // below be zero, so MAX also covers deeper rows. For reg 0, a price on an area or
                // client row inside that region counts toward the region's value.
                this.Sql =
                "select Convert(varchar, CodRegiao) + '-' + Convert(varchar, Item), MAX(preco) as preco " +
                "  from metas_metas "+
                "  where CodCanal = " + canal.ToString() + " AND CodRegiao <> 0 AND Periodo = '" + this.Funcoes.getDataSql(per) + "' " +
                "  group by CodRegiao, item order by CodRegiao, item ";
            }
            else if (area == 0)
            {
                this.Sql =
                "select Convert(varchar, CodArea) + '-' + Convert(varchar, Item), MAX(preco) as preco " +
                "  from metas_metas "+
                "  where CodCanal = " + canal.ToString() +
                "   AND CodRegiao = " +reg.ToString() +
                "   AND CodArea <> 0 AND Periodo = '" + this.Funcoes.getDataSql(per) + "' " +
                "  group by CodArea, item order by CodArea, item ";
            }
            else if (subcanal == 0)
            {
                this.Sql =
                "select Convert(varchar, CodSubCanal) + '-' + Convert(varchar, Item), MAX(preco) as preco " +
                "  from metas_metas "+
                "  where CodCanal = " + canal.ToString() +
                "   AND CodRegiao = " + reg.ToString() +
                "   AND CodArea = " + area.ToString() +
                "   AND CodSubCanal <> 0 AND Periodo = '" + this.Funcoes.getDataSql(per) + "' " +
                "  group by CodSubCanal, item order by CodSubCanal, item ";
            }
            else if (setor == 0)
            {
                this.Sql =
                "select Convert(varchar, CodSetor) + '-' + Convert(varchar, Item), MAX(preco) as preco " +
                "  from metas_metas "+
                "  where CodCanal = " + canal.ToString() +
                "   AND CodRegiao = " + reg.ToString() +
                "   AND CodArea = " + area.ToString() +
                "   AND CodSubCanal = " + subcanal.ToString() +
                "   AND CodSetor <> 0 AND Periodo = '" + this.Funcoes.getDataSql(per) + "' " +
                "  group by CodSetor, item order by CodSetor, item ";
            }
            else if (cliente == 0)
            {
                this.Sql =
                "select Convert(varchar, CodCliente) + '-' + Convert(varchar, Item), MAX(preco) as preco " +
                "  from metas_metas "+
                "  where CodCanal = " + canal.ToString() +
                "   AND CodRegiao = " + reg.ToString() +
                "   AND CodArea = " + area.ToString() +
                "   AND CodSubCanal = " + subcanal.ToString() +
                "   AND CodSetor = " + setor.ToString() +
                "   AND CodCliente <> 0 AND Periodo = '" + this.Funcoes.getDataSql(per) + "' " +
                "  group by CodCliente, item order by CodCliente, item ";
            }
            else
            {
                // With every code given, it returns the prices of that single client, keyed by
                // client code and item.
                this.Sql =
                "select Convert(varchar, CodCliente) + '-' + Convert(varchar, Item), MAX(preco) as preco " +
                "  from metas_metas "+
                "  where CodCanal = " + canal.ToString() +
                "   AND CodRegiao = " + reg.ToString() +
                "   AND CodArea = " + area.ToString() +
                "   AND CodSubCanal = " + subcanal.ToString() +
                "   AND CodSetor = " + setor.ToString() +
                "   AND CodCliente = " + cliente.ToString() +
                "   AND Periodo = '" + this.Funcoes.getDataSql(per) + "' " +
                "  group by CodCliente, item order by CodCliente, item ";
            }



            this.DsMetas = this.dbAcess.execSql(this.Sql, Banco);

            if (this.dbAcess.Erros.Count > 0)
            {
                this.Erros.Add("Metas.ConsultarPrecoPeriodo: " + this.dbAcess.Erros[0].ToString());
                return null;
            }

            return this.DsMetas;
        }


        /// <summary>
        /// Builds the same family listing as ConsultarFamiliasPeriodo, except that an item counts
        /// only through target rows with CodCanal below 99.
        /// </summary>
        public DataSet ConsultarFamiliasDoComercialPeriodo(DateTime per, string Banco)
        {
            this.DsMetas = new DataSet();
            this.Erros.Clear();

            this.Sql =
            "select * from ldp_fam_comerc where "+
                "fmCodCom in "+
	                "(" +
		                "select distinct fmCodCom from ldp_item where itCodigo in "+
			                "(SELECT distinct item from metas_metas where Periodo = '"+this.Funcoes.getDataSql(per)  +"' and CodCanal < 99 )" +
	                ") order by fmcodcom";

            this.DsMetas = this.dbAcess.execSql(this.Sql, Banco);

            if (this.dbAcess.Erros.Count > 0)
            {
                this.Erros.Add("Metas.ConsultarFamiliasPeriodo: " + this.dbAcess.Erros[0].ToString());
                return null;
            }

            return this.DsMetas;
        }


        /// <summary>
        /// Tells whether a nonzero Preco exists for the current Item, Periodo and five location
        /// properties on the row with CodCliente 999999. The period here goes through getDataSqlN,
        /// not getDataSql. False covers three cases: a failed query (message added to Erros), no
        /// row, and a zero price, so only Erro tells a failure apart.
        /// </summary>
        public bool ConsultaSeHaPreco(string Banco)
        {
            this.Sql = "SELECT Preco FROM metas_metas " +
            " WHERE Periodo = '"+ this.Funcoes.getDataSqlN(this.Periodo)+ "'" +
            "    AND Item = '"+this.TextoSql(this.Item)+"'" +
            "    AND CodCliente = 999999 "+
            "   AND CodCanal = '" + this.TextoSql(this.CodCanal) + "'" +
            "    AND CodRegiao = '" + this.TextoSql(this.CodRegiao) + "'" +
            "    AND CodArea = '" + this.TextoSql(this.CodArea) + "'" +
            "    AND CodSubCanal = '" + this.TextoSql(this.CodSubCanal) + "'" +
            "    AND CodSetor = '" + this.TextoSql(this.CodSetor) + "' " ;

            DataSet DsAux = this.dbAcess.execSql(this.Sql, Banco);

            if (this.dbAcess.Erros.Count > 0)
            {
                this.Erros.Add("Metas.ConsultaSeHaPreco: " + this.dbAcess.Erros[0].ToString());
                return false;
            }


            // Only the first returned row is examined; when Rows.Count is 0 the || short-circuits,
            // so Rows[0] is never read on an empty table.
            if (
                (DsAux.Tables[0].Rows.Count == 0)
              || (this.Funcoes.getDec(DsAux.Tables[0].Rows[0]["Preco"]) == 0))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sums volFat and valFat from metas_estatisticas for one item, at the location chosen by
        /// the first zero argument, for period per and the two months before. Each derived table is
        /// an aggregate without GROUP BY, so it yields exactly one row even when nothing matches,
        /// and isnull turns the empty SUM into 0. The three rows are cross-joined into a single
        /// result row.
        /// </summary>
        public DataSet ConsultarEstatisticas(DateTime per, int canal, int reg,
            int area, int subcanal, int set, int cli, string item, string Banco)
        {
            this.DsMetas = new DataSet();
            this.Erros.Clear();
            item = this.TextoSql(item);

            if (canal == 0)
            {
                // volTri and valTri add the three months: with volMes 10, volAnt 5 and volAA 0,
                // volTri is 15. The month two back appears only inside these totals, never as its
                // own column. For canal 0 no location filter applies, so the sums span every
                // location.
                this.Sql =
                "SELECT volMes, valMes, volAnt, valAnt, "+
                "       (volMes + volAnt + volAA) volTri, "+
                "       (valMes + valAnt + valAA) valTri "+
                "FROM "+
                "  (SELECT isnull(SUM(volFat),0) as volMes, isnull(SUM(valFat),0) as valMes "+
                "from metas_estatisticas " +
                "     WHERE periodo = '" + this.Funcoes.getDataSql(per) + "' " +
                "     AND Item = '" + item + "') as m, " +

                " (SELECT isnull(SUM(volFat),0) as volAnt, isnull(SUM(valFat),0) as valAnt "+
                "from metas_estatisticas " +
                "     WHERE periodo = '" + this.Funcoes.getDataSql(per.AddMonths(-1)) + "' " +
                "     AND Item = '" + item + "') as a, " +

                " (SELECT isnull(SUM(volFat),0) as volAA, isnull(SUM(valFat),0) as valAA "+
                "from metas_estatisticas " +
                "     WHERE periodo = '" + this.Funcoes.getDataSql(per.AddMonths(-2)) + "' " +
                "     AND Item = '" + item + "') as aa";
            }
            else if (reg == 0)
            {
                // AddMonths steps back whole months and clamps the day to the target month's
                // length, so a period on day 1 stays on day 1 of each earlier month.
                this.Sql =
                "SELECT volMes, valMes, volAnt, valAnt, " +
                       "(volMes + volAnt + volAA) volTri, " +
                       "(valMes + valAnt + valAA) valTri " +
                "FROM " +
                "  (SELECT isnull(SUM(volFat),0) as volMes, isnull(SUM(valFat),0) as valMes "+
                " from metas_estatisticas " +
                "     WHERE periodo = '" + this.Funcoes.getDataSql(per) + "' " +
                "     AND CodCanal = " + canal.ToString() +
                "    AND Item = '" + item + "') as m, " +

                " (SELECT isnull(SUM(volFat),0) as volAnt, isnull(SUM(valFat),0) as valAnt "+
                "from metas_estatisticas " +
                "     WHERE periodo = '" + this.Funcoes.getDataSql(per.AddMonths(-1)) + "' " +
                "     AND CodCanal = " + canal.ToString() +
                "    AND Item = '" + item + "') as a, " +

                " (SELECT isnull(SUM(volFat),0) as volAA, isnull(SUM(valFat),0) as valAA "+
                "from metas_estatisticas " +
                "     WHERE periodo = '" + this.Funcoes.getDataSql(per.AddMonths(-2)) + "' " +
                "     AND CodCanal = " + canal.ToString() +
                "    AND Item = '" + item + "') as aa";
            }
            else if (area == 0)
            {
                this.Sql =
                "SELECT volMes, valMes, volAnt, valAnt, "+
                       "(volMes + volAnt + volAA) volTri, "+
                       "(valMes + valAnt + valAA) valTri "+
                "FROM "+
                "  (SELECT isnull(SUM(volFat),0) as volMes, isnull(SUM(valFat),0) as valMes "+
                " from metas_estatisticas " +
                "     WHERE periodo = '" + this.Funcoes.getDataSql(per) + "' " +
                "     AND CodCanal = " + canal.ToString() +
                "     AND CodRegiao =  " + reg.ToString() +
                "    AND Item = '" + item + "') as m, " +

                " (SELECT isnull(SUM(volFat),0) as volAnt, isnull(SUM(valFat),0) as valAnt "+
                "from metas_estatisticas " +
                "     WHERE periodo = '" + this.Funcoes.getDataSql(per.AddMonths(-1)) + "' " +
                "     AND CodCanal = " + canal.ToString() +
                "     AND CodRegiao =  " + reg.ToString() +
                "    AND Item = '" + item + "') as a, " +

                " (SELECT isnull(SUM(volFat),0) as volAA, isnull(SUM(valFat),0) as valAA "+
                "from metas_estatisticas " +
                "     WHERE periodo = '" + this.Funcoes.getDataSql(per.AddMonths(-2)) + "' " +
                "     AND CodCanal = " + canal.ToString() +
                "     AND CodRegiao =  " + reg.ToString() +
                "    AND Item = '" + item + "') as aa";
            }
            else if (subcanal == 0)
            {
                this.Sql =
                "SELECT volMes, valMes, volAnt, valAnt, "+
                       "(volMes + volAnt + volAA) volTri, "+
                       "(valMes + valAnt + valAA) valTri "+
                "FROM "+
                "  (SELECT isnull(SUM(volFat),0) as volMes, isnull(SUM(valFat),0) as valMes "+
                " from metas_estatisticas " +
                "     WHERE periodo = '" + this.Funcoes.getDataSql(per) + "' " +
                "     AND CodCanal = " + canal.ToString() +
                "     AND CodRegiao =  " + reg.ToString() +
                "     AND CodArea =  " + area.ToString() +
                "    AND Item = '" + item + "') as m, " +

                " (SELECT isnull(SUM(volFat),0) as volAnt, isnull(SUM(valFat),0) as valAnt "+
                "from metas_estatisticas " +
                "     WHERE periodo = '" + this.Funcoes.getDataSql(per.AddMonths(-1)) + "' " +
                "     AND CodCanal = " + canal.ToString() +
                "     AND CodRegiao =  " + reg.ToString() +
                "     AND CodArea =  " + area.ToString() +
                "    AND Item = '" + item + "') as a, " +

                " (SELECT isnull(SUM(volFat),0) as volAA, isnull(SUM(valFat),0) as valAA "+
                "from metas_estatisticas " +
                "     WHERE periodo = '" + this.Funcoes.getDataSql(per.AddMonths(-2)) + "' " +
                "     AND CodCanal = " + canal.ToString() +
                "     AND CodRegiao =  " + reg.ToString() +
                "     AND CodArea =  " + area.ToString() +
                "    AND Item = '" + item + "') as aa";
            }
            else if (set == 0)
            {
                this.Sql =
                "SELECT volMes, valMes, volAnt, valAnt, "+
                       "(volMes + volAnt + volAA) volTri, "+
                       "(valMes + valAnt + valAA) valTri "+
                "FROM "+
                "  (SELECT isnull(SUM(volFat),0) as volMes, isnull(SUM(valFat),0) as valMes "+
                " from metas_estatisticas " +
                "     WHERE periodo = '" + this.Funcoes.getDataSql(per) + "' " +
                "     AND CodCanal = " + canal.ToString() +
                "     AND CodRegiao =  " + reg.ToString() +
                "     AND CodArea =  " + area.ToString() +
                "     AND CodSubCanal =  " + subcanal.ToString() +
                "     AND Item = '" + item + "') as m, " +

                " (SELECT isnull(SUM(volFat),0) as volAnt, isnull(SUM(valFat),0) as valAnt "+
                "from metas_estatisticas " +
                "     WHERE periodo = '" + this.Funcoes.getDataSql(per.AddMonths(-1)) + "' " +
                "     AND CodCanal = " + canal.ToString() +
                "     AND CodRegiao =  " + reg.ToString() +
                "     AND CodArea =  " + area.ToString() +
                "     AND CodSubCanal =  " + subcanal.ToString() +
                "     AND Item = '" + item + "') as a, " +

                " (SELECT isnull(SUM(volFat),0) as volAA, isnull(SUM(valFat),0) as valAA "+
                "from metas_estatisticas " +
                "     WHERE periodo = '" + this.Funcoes.getDataSql(per.AddMonths(-2)) + "' " +
                "     AND CodCanal = " + canal.ToString() +
                "     AND CodRegiao =  " + reg.ToString() +
                "     AND CodArea =  " + area.ToString() +
                "     AND CodSubCanal =  " + subcanal.ToString() +
                "     AND Item = '" + item + "') as aa";
            }
            else if (cli == 0 || cli == 999999)
            {
                // A cli of 0 or 999999 takes this branch, so both omit the client filter and sum
                // the whole setor; only another nonzero cli reaches the exact-client branch.
                this.Sql =
                "SELECT volMes, valMes, volAnt, valAnt, "+
                       "(volMes + volAnt + volAA) volTri, "+
                       "(valMes + valAnt + valAA) valTri "+
                "FROM "+
                "  (SELECT isnull(SUM(volFat),0) as volMes, isnull(SUM(valFat),0) as valMes "+
                " from metas_estatisticas " +
                "     WHERE periodo = '" + this.Funcoes.getDataSql(per) + "' " +
                "     AND CodCanal = " + canal.ToString() +
                "     AND CodRegiao =  " + reg.ToString() +
                "     AND CodArea =  " + area.ToString() +
                "     AND CodSubCanal =  " + subcanal.ToString() +
                "     AND CodSetor = " + set.ToString() +
                "     AND Item = '" + item + "') as m, " +

                " (SELECT isnull(SUM(volFat),0) as volAnt, isnull(SUM(valFat),0) as valAnt "+
                "from metas_estatisticas " +
                "     WHERE periodo = '" + this.Funcoes.getDataSql(per.AddMonths(-1)) + "' " +
                "     AND CodCanal = " + canal.ToString() +
                "     AND CodRegiao =  " + reg.ToString() +
                "     AND CodArea =  " + area.ToString() +
                "     AND CodSubCanal =  " + subcanal.ToString() +
                "     AND CodSetor = " + set.ToString() +
                "     AND Item = '" + item + "') as a, " +

                " (SELECT isnull(SUM(volFat),0) as volAA, isnull(SUM(valFat),0) as valAA "+
                "from metas_estatisticas " +
                "     WHERE periodo = '" + this.Funcoes.getDataSql(per.AddMonths(-2)) + "' " +
                "     AND CodCanal = " + canal.ToString() +
                "     AND CodRegiao =  " + reg.ToString() +
                "     AND CodArea =  " + area.ToString() +
                "     AND CodSubCanal =  " + subcanal.ToString() +
                "     AND CodSetor = " + set.ToString() +
                "     AND Item = '" + item + "') as aa";
            }
            else
            {
                // Every location code, CodCliente included, is filtered in each of the three month
                // subqueries.
                this.Sql =
                "SELECT volMes, valMes, volAnt, valAnt, "+
                       "(volMes + volAnt + volAA) volTri, "+
                       "(valMes + valAnt + valAA) valTri "+
                "FROM "+
                "  (SELECT isnull(SUM(volFat),0) as volMes, isnull(SUM(valFat),0) as valMes "+
                " from metas_estatisticas " +
                "     WHERE periodo = '" + this.Funcoes.getDataSql(per) + "' " +
                "     AND CodCanal = " + canal.ToString() +
                "     AND CodRegiao =  " + reg.ToString() +
                "     AND CodArea =  " + area.ToString() +
                "     AND CodSubCanal =  " + subcanal.ToString() +
                "     AND CodSetor = " + set.ToString() +
                "     AND CodCliente = " + cli.ToString() +
                "     AND Item = '" + item + "') as m, " +

                " (SELECT isnull(SUM(volFat),0) as volAnt, isnull(SUM(valFat),0) as valAnt "+
                "from metas_estatisticas " +
                "     WHERE periodo = '" + this.Funcoes.getDataSql(per.AddMonths(-1)) + "' " +
                "     AND CodCanal = " + canal.ToString() +
                "     AND CodRegiao =  " + reg.ToString() +
                "     AND CodArea =  " + area.ToString() +
                "     AND CodSubCanal =  " + subcanal.ToString() +
                "     AND CodSetor = " + set.ToString() +
                "     AND CodCliente = " + cli.ToString() +
                "     AND Item = '" + item + "') as a, " +

                " (SELECT isnull(SUM(volFat),0) as volAA, isnull(SUM(valFat),0) as valAA "+
                "from metas_estatisticas " +
                "     WHERE periodo = '" + this.Funcoes.getDataSql(per.AddMonths(-2)) + "' " +
                "     AND CodCanal = " + canal.ToString() +
                "     AND CodRegiao =  " + reg.ToString() +
                "     AND CodArea =  " + area.ToString() +
                "     AND CodSubCanal =  " + subcanal.ToString() +
                "     AND CodSetor = " + set.ToString() +
                "     AND CodCliente = " + cli.ToString() +
                "     AND Item = '" + item + "') as aa";
            }

            this.DsMetas = this.dbAcess.execSql(this.Sql, Banco);

            if (this.dbAcess.Erros.Count > 0)
            {
                this.Erros.Add("Metas.ConsultarMetasFilhos: " + this.dbAcess.Erros[0].ToString());
                return null;
            }

            return this.DsMetas;
        }

        /// <summary>
        /// Totals target volume and revenue per commercial family for the children of the level
        /// picked by the first zero argument, rolling client rows (CodCliente &lt;&gt; 0) up to
        /// that level. Lower levels are filled with literal 0 columns so each branch returns the
        /// same nine columns. faturamento sums Volume*Preco row by row: rows with volume 10 at
        /// price 3 and 5 at price 4 give volume 15 and faturamento 50.
        /// </summary>
        public DataSet RelatorioMetasPorFamiliasFilhos(DateTime per, int canal, 
            int reg, int area, int subcanal, int set, int cliente, string Banco)
        {
            this.DsMetas = new DataSet();
            this.Erros.Clear();

            if (canal == 0)
            {
                // Only this top branch excludes CodCanal 99, 100 and 101; the deeper branches
                // filter on the given canal instead.
                this.Sql =
                "SELECT m.CodCanal, 0 as CodRegiao, 0 as CodArea, "+
                "   0 as CodSubCanal, 0 as CodSetor, 0 as CodCliente,"+
                "   f.fmCodCom, SUM(m.volume) as volume, "+
                "   SUM(m.Volume * m.Preco) as faturamento "+
                "   FROM metas_metas m "+
                "  INNER JOIN ldp_item i on i.itCodigo = m.item "+
                "  INNER JOIN ldp_fam_comerc f on f.fmCodCom = i.fmCodCom "+
                "  WHERE m.periodo = '" + this.Funcoes.getDataSql(per) + "' " +
                "    AND m.CodCliente <> 0"+
                "    AND m.CodCanal not in (99,100,101)" +
                "  GROUP BY m.CodCanal, f.fmCodCom "+
                "  ORDER BY m.CodCanal, f.fmCodCom";

            }
            else if (reg == 0)
            {
                // With canal given, client rows are grouped by their own CodRegiao, so each
                // region's totals include every client row inside it.
                this.Sql =
                "SELECT m.CodCanal, m.CodRegiao, 0 as CodArea, "+
                "   0 as CodSubCanal, 0 as CodSetor, 0 as CodCliente,"+
                "   f.fmCodCom, SUM(m.volume) as volume, "+
                "   SUM(m.Volume * m.Preco) as faturamento "+
                "   FROM metas_metas m "+
                "  INNER JOIN ldp_item i on i.itCodigo = m.item "+
                "  INNER JOIN ldp_fam_comerc f on f.fmCodCom = i.fmCodCom "+
                "  WHERE m.periodo = '" + this.Funcoes.getDataSql(per) + "' " +
                "    AND m.CodCliente <> 0"+
                "    AND m.CodCanal = " + canal.ToString() + "" +
                "  GROUP BY m.CodCanal, m.CodRegiao, f.fmCodCom "+
                "  ORDER BY m.CodCanal, m.CodRegiao, f.fmCodCom";
            }
            else if (area == 0)
            {
                this.Sql =
                "SELECT m.CodCanal, m.CodRegiao, m.CodArea, "+
                "   0 as CodSubCanal, 0 as CodSetor, 0 as CodCliente,"+
                "   f.fmCodCom, SUM(m.volume) as volume, "+
                "   SUM(m.Volume * m.Preco) as faturamento "+
                "   FROM metas_metas m "+
                "  INNER JOIN ldp_item i on i.itCodigo = m.item "+
                "  INNER JOIN ldp_fam_comerc f on f.fmCodCom = i.fmCodCom "+
                "  WHERE m.periodo = '" + this.Funcoes.getDataSql(per) + "' " +
                "    AND m.CodCliente <> 0"+
                "    AND m.CodCanal = " + canal.ToString() + "" +
                "    AND m.CodRegiao = "+reg.ToString() +
                "  GROUP BY m.CodCanal, m.CodRegiao, m.CodArea, f.fmCodCom "+
                "  ORDER BY m.CodCanal, m.CodRegiao, m.CodArea, f.fmCodCom";
            }
            else if (subcanal == 0)
            {
                this.Sql =
                "SELECT m.CodCanal, m.CodRegiao, m.CodArea, "+
                "   m.CodSubCanal, 0 as CodSetor, 0 as CodCliente,"+
                "   f.fmCodCom, SUM(m.volume) as volume, "+
                "   SUM(m.Volume * m.Preco) as faturamento "+
                "   FROM metas_metas m "+
                "  INNER JOIN ldp_item i on i.itCodigo = m.item "+
                "  INNER JOIN ldp_fam_comerc f on f.fmCodCom = i.fmCodCom "+
                "  WHERE m.periodo = '" + this.Funcoes.getDataSql(per) + "' " +
                "    AND m.CodCliente <> 0"+
                "    AND m.CodCanal = " + canal.ToString() + "" +
                "    AND m.CodRegiao = "+reg.ToString() +
                "    AND m.CodArea = "+area +
                "  GROUP BY m.CodCanal, m.CodRegiao, m.CodArea, m.CodSubCanal, f.fmCodCom "+
                "  ORDER BY m.CodCanal, m.CodRegiao, m.CodArea, m.CodSubCanal, f.fmCodCom";
            }
            else if (set == 0)
            {
                this.Sql =
                "SELECT m.CodCanal, m.CodRegiao, m.CodArea, "+
                "    m.CodSubCanal, m.CodSetor, 0 as CodCliente,"+
                "    f.fmCodCom, SUM(m.volume) as volume, "+
                "   SUM(m.Volume * m.Preco) as faturamento "+
                "   FROM metas_metas m "+
                "  INNER JOIN ldp_item i on i.itCodigo = m.item "+
                "  INNER JOIN ldp_fam_comerc f on f.fmCodCom = i.fmCodCom "+
                "  WHERE m.periodo = '" + this.Funcoes.getDataSql(per) + "' " +
                "    AND m.CodCliente <> 0"+
                "    AND m.CodCanal = " + canal.ToString() + "" +
                "    AND m.CodRegiao = "+reg.ToString() +
                "    AND m.CodArea = "+area.ToString() +
                "    AND m.CodSubCanal = "+subcanal.ToString() +
                "  GROUP BY m.CodCanal, m.CodRegiao, m.CodArea, m.CodSubCanal, m.CodSetor, f.fmCodCom "+
                "  ORDER BY m.CodCanal, m.CodRegiao, m.CodArea, m.CodSubCanal, m.CodSetor, f.fmCodCom";
            }
            else if (cliente == 0)
            {
                this.Sql =
                "SELECT m.CodCanal, m.CodRegiao, m.CodArea, "+
                "    m.CodSubCanal, m.CodSetor, m.CodCliente,"+
                "    f.fmCodCom, SUM(m.volume) as volume, "+
                "   SUM(m.Volume * m.Preco) as faturamento "+
                "   FROM metas_metas m "+
                "  INNER JOIN ldp_item i on i.itCodigo = m.item "+
                "  INNER JOIN ldp_fam_comerc f on f.fmCodCom = i.fmCodCom "+
                "  WHERE m.periodo = '" + this.Funcoes.getDataSql(per) + "' " +
                "    AND m.CodCliente <> 0"+
                "    AND m.CodCanal = " + canal.ToString() + "" +
                "    AND m.CodRegiao = "+reg.ToString() +
                "    AND m.CodArea = "+area.ToString() +
                "    AND m.CodSubCanal = "+subcanal.ToString() +
                "    AND m.CodSetor = "+set.ToString() +
                "  GROUP BY m.CodCanal, m.CodRegiao, m.CodArea, m.CodSubCanal, m.CodSetor, m.CodCliente, f.fmCodCom "+
                "  ORDER BY m.CodCanal, m.CodRegiao, m.CodArea, m.CodSubCanal, m.CodSetor, m.CodCliente, f.fmCodCom";
            }else
            {
                // With every code given, the CodCliente <> 0 test gives way to the exact client.
                this.Sql =
                "SELECT m.CodCanal, m.CodRegiao, m.CodArea, "+
                "    m.CodSubCanal, m.CodSetor, m.CodCliente,"+
                "    f.fmCodCom, SUM(m.volume) as volume, "+
                "   SUM(m.Volume * m.Preco) as faturamento "+
                "   FROM metas_metas m "+
                "  INNER JOIN ldp_item i on i.itCodigo = m.item "+
                "  INNER JOIN ldp_fam_comerc f on f.fmCodCom = i.fmCodCom "+
                "  WHERE m.periodo = '" + this.Funcoes.getDataSql(per) + "' " +
                "    AND m.CodCanal = " + canal.ToString() + "" +
                "    AND m.CodRegiao = "+reg.ToString() +
                "    AND m.CodArea = "+area.ToString() +
                "    AND m.CodSubCanal = "+subcanal.ToString() +
                "    AND m.CodSetor = "+set.ToString() +
                "    AND m.CodCliente = "+cliente.ToString() +
                "  GROUP BY m.CodCanal, m.CodRegiao, m.CodArea, m.CodSubCanal, m.CodSetor, m.CodCliente, f.fmCodCom "+
                "  ORDER BY m.CodCanal, m.CodRegiao, m.CodArea, m.CodSubCanal, m.CodSetor, m.CodCliente, f.fmCodCom";
            }

            this.DsMetas = this.dbAcess.execSql(this.Sql, Banco);

            if (this.dbAcess.Erros.Count > 0)
            {
                this.Erros.Add("Metas.ConsultarMetasFilhos: " + this.dbAcess.Erros[0].ToString());
                return null;
            }

            return this.DsMetas;
        }


        /// <summary>
        /// Returns the same column set as RelatorioMetasPorFamiliasFilhos, but each branch sums
        /// rows stored exactly at the child level instead of client rows: the child code must be
        /// nonzero and, where there is one, the next code 0. That way it uses the targets entered
        /// at that level. Every branch, not just the top one, excludes CodCanal 99, 100 and 101.
        /// </summary>
        public DataSet RelatorioMetasPorFamiliasFilhosNivelado(DateTime per, 
            int canal, int reg, int area, int subcanal, int set, int cliente, string Banco)
        {
            this.DsMetas = new DataSet();
            this.Erros.Clear();

            if (canal == 0)
            {
                // At the top, the rows summed are channel-level rows, those with CodRegiao 0.
                this.Sql =
                "SELECT m.CodCanal, 0 as CodRegiao, 0 as CodArea, "+
                "   0 as CodSubCanal, 0 as CodSetor, 0 as CodCliente,"+
                "   f.fmCodCom, SUM(m.volume) as volume, "+
                "   SUM(m.Volume * m.Preco) as faturamento "+
                "   FROM metas_metas m "+
                "  INNER JOIN ldp_item i on i.itCodigo = m.item "+
                "  INNER JOIN ldp_fam_comerc f on f.fmCodCom = i.fmCodCom "+
                "  WHERE m.periodo = '" + this.Funcoes.getDataSql(per) + "' " +
                "    AND m.CodCanal <> 0"+
                "    AND m.CodRegiao = 0 " +
                "    AND m.CodCanal not in (99,100,101)" +
                "  GROUP BY m.CodCanal, f.fmCodCom "+
                "  ORDER BY m.CodCanal, f.fmCodCom";

            }
            else if (reg == 0)
            {
                this.Sql =
                "SELECT m.CodCanal, CodRegiao, 0 as CodArea, "+
                "   0 as CodSubCanal, 0 as CodSetor, 0 as CodCliente,"+
                "   f.fmCodCom, SUM(m.volume) as volume, "+
                "   SUM(m.Volume * m.Preco) as faturamento "+
                "   FROM metas_metas m "+
                "  INNER JOIN ldp_item i on i.itCodigo = m.item "+
                "  INNER JOIN ldp_fam_comerc f on f.fmCodCom = i.fmCodCom "+
                "  WHERE m.periodo = '" + this.Funcoes.getDataSql(per) + "' " +
                "    AND m.CodCanal = " + canal.ToString() + "" +
                "    AND m.CodRegiao <> 0" +
                "    AND m.CodArea = 0 "+
                "    AND m.CodCanal not in (99,100,101)" +
                "  GROUP BY m.CodCanal, m.CodRegiao, f.fmCodCom "+
                "  ORDER BY m.CodCanal, m.CodRegiao, f.fmCodCom";
            }
            else if (area == 0)
            {
                this.Sql =
                "SELECT m.CodCanal, CodRegiao, CodArea, "+
                "   0 as CodSubCanal, 0 as CodSetor, 0 as CodCliente,"+
                "   f.fmCodCom, SUM(m.volume) as volume, "+
                "   SUM(m.Volume * m.Preco) as faturamento "+
                "   FROM metas_metas m "+
                "  INNER JOIN ldp_item i on i.itCodigo = m.item "+
                "  INNER JOIN ldp_fam_comerc f on f.fmCodCom = i.fmCodCom "+
                "  WHERE m.periodo = '" + this.Funcoes.getDataSql(per) + "' " +
                "    AND m.CodCanal = " + canal.ToString() + "" +
                "    AND m.CodRegiao = " + reg.ToString() +
                "    AND m.CodArea <> 0" +
                "    AND m.CodSubCanal = 0 "+
                "    AND m.CodCanal not in (99,100,101)" +
                "  GROUP BY m.CodCanal, m.CodRegiao, m.CodArea, f.fmCodCom "+
                "  ORDER BY m.CodCanal, m.CodRegiao, m.CodArea, f.fmCodCom";
            }
            else if (subcanal == 0)
            {
                this.Sql =
                "SELECT m.CodCanal, CodRegiao, CodArea, "+
                "   CodSubCanal, 0 as CodSetor, 0 as CodCliente,"+
                "   f.fmCodCom, SUM(m.volume) as volume, "+
                "   SUM(m.Volume * m.Preco) as faturamento "+
                "   FROM metas_metas m "+
                "  INNER JOIN ldp_item i on i.itCodigo = m.item "+
                "  INNER JOIN ldp_fam_comerc f on f.fmCodCom = i.fmCodCom "+
                "  WHERE m.periodo = '" + this.Funcoes.getDataSql(per) + "' " +
                "    AND m.CodCanal = " + canal.ToString() + "" +
                "    AND m.CodRegiao = " + reg.ToString() +
                "    AND m.CodArea = " + area.ToString() +
                "    AND m.CodSubCanal <> 0" +
                "    AND m.CodSetor = 0 "+
                "    AND m.CodCanal not in (99,100,101)" +
                "  GROUP BY m.CodCanal, m.CodRegiao, m.CodArea, m.CodSubCanal, f.fmCodCom "+
                "  ORDER BY m.CodCanal, m.CodRegiao, m.CodArea, m.CodSubCanal, f.fmCodCom";
            }
            else if (set == 0)
            {
                // The level below setor is the client, so setor-level rows are the ones with
                // CodCliente 0.
                this.Sql =
                "SELECT m.CodCanal, CodRegiao, CodArea, "+
                "    CodSubCanal, CodSetor, 0 as CodCliente,"+
                "    f.fmCodCom, SUM(m.volume) as volume, "+
                "   SUM(m.Volume * m.Preco) as faturamento  "+
                "   FROM metas_metas m "+
                "  INNER JOIN ldp_item i on i.itCodigo = m.item "+
                "  INNER JOIN ldp_fam_comerc f on f.fmCodCom = i.fmCodCom "+
                "  WHERE m.periodo = '" + this.Funcoes.getDataSql(per) + "' " +
                "    AND m.CodCanal = " + canal.ToString() + "" +
                "    AND m.CodRegiao = " + reg.ToString() +
                "    AND m.CodArea = " + area.ToString() +
                "    AND m.CodSubCanal = " + subcanal.ToString() +
                "    AND m.CodSetor <> 0" +
                "    AND m.CodCliente = 0 "+
                "    AND m.CodCanal not in (99,100,101)" +
                "  GROUP BY m.CodCanal, m.CodRegiao, m.CodArea, m.CodSubCanal, m.CodSetor, f.fmCodCom "+
                "  ORDER BY m.CodCanal, m.CodRegiao, m.CodArea, m.CodSubCanal, m.CodSetor, f.fmCodCom";
            }
            else if (cliente == 0)
            {
                // For cliente 0 the children are client rows, so the test is only CodCliente <> 0,
                // with no lower level to check.
                this.Sql =
                "SELECT m.CodCanal, CodRegiao, CodArea, "+
                "    CodSubCanal, CodSetor, CodCliente,"+
                "    f.fmCodCom, SUM(m.volume) as volume, "+
                "   SUM(m.Volume * m.Preco) as faturamento "+
                "   FROM metas_metas m "+
                "  INNER JOIN ldp_item i on i.itCodigo = m.item "+
                "  INNER JOIN ldp_fam_comerc f on f.fmCodCom = i.fmCodCom "+
                "  WHERE m.periodo = '" + this.Funcoes.getDataSql(per) + "' " +
                "    AND m.CodCanal = " + canal.ToString() + "" +
                "    AND m.CodRegiao = " + reg.ToString() +
                "    AND m.CodArea = " + area.ToString() +
                "    AND m.CodSubCanal = " + subcanal.ToString() +
                "    AND m.CodSetor = " + set.ToString() +
                "    AND m.CodCliente <> 0" +
                "    AND m.CodCanal not in (99,100,101)" +
                "  GROUP BY m.CodCanal, m.CodRegiao, m.CodArea, m.CodSubCanal, m.CodSetor, m.CodCliente, f.fmCodCom "+
                "  ORDER BY m.CodCanal, m.CodRegiao, m.CodArea, m.CodSubCanal, m.CodSetor, m.CodCliente, f.fmCodCom";
            }
            else
            {
                // With every code given, the totals cover the rows of that single client only.
                this.Sql =
                "SELECT m.CodCanal, CodRegiao, CodArea, "+
                "    CodSubCanal, CodSetor, CodCliente,"+
                "    f.fmCodCom, SUM(m.volume) as volume, "+
                "   SUM(m.Volume * m.Preco) as faturamento "+
                "   FROM metas_metas m "+
                "  INNER JOIN ldp_item i on i.itCodigo = m.item "+
                "  INNER JOIN ldp_fam_comerc f on f.fmCodCom = i.fmCodCom "+
                "  WHERE m.periodo = '" + this.Funcoes.getDataSql(per) + "' " +
                "    AND m.CodCanal = " + canal.ToString() + "" +
                "    AND m.CodRegiao = " + reg.ToString() +
                "    AND m.CodArea = " + area.ToString() +
                "    AND m.CodSubCanal = " + subcanal.ToString() +
                "    AND m.CodSetor = " + set.ToString() +
                "    AND m.codCliente = " + cliente.ToString() +
                "    AND m.CodCanal not in (99,100,101)" +
                "  GROUP BY m.CodCanal, m.CodRegiao, m.CodArea, m.CodSubCanal, m.CodSetor, m.CodCliente, f.fmCodCom "+
                "  ORDER BY m.CodCanal, m.CodRegiao, m.CodArea, m.CodSubCanal, m.CodSetor, m.CodCliente, f.fmCodCom";
            }

            this.DsMetas = this.dbAcess.execSql(this.Sql, Banco);

            if (this.dbAcess.Erros.Count > 0)
            {
                this.Erros.Add("Metas.ConsultarMetasFilhos: " + this.dbAcess.Erros[0].ToString());
                return null;
            }

            return this.DsMetas;
        }

        //Gets e Sets
        public string CodCanal
        {
            // The six location codes are stored as strings, while the query methods take ints.
            // Localizar, Validar and ConsultaSeHaPreco quote them as SQL string literals, and the
            // writers bind them as string parameters.
            get { return _CodCanal; }
            set { _CodCanal = value; }
        }
        public string CodRegiao
        {
            get { return _CodRegiao; }
            set { _CodRegiao = value; }
        }
        public string CodArea
        {
            get { return _CodArea; }
            set { _CodArea = value; }
        }
        public string CodSubCanal
        {
            get { return _CodSubCanal; }
            set { _CodSubCanal = value; }
        }
        public string CodSetor
        {
            get { return _CodSetor; }
            set { _CodSetor = value; }
        }
        public string CodCliente
        {
            get { return _CodCliente; }
            set { _CodCliente = value; }
        }
        public string Item
        {
            get { return _Item; }
            set { _Item = value; }
        }
        public DateTime Periodo
        {
            // _Periodo has no initializer, so this returns DateTime.MinValue until a caller,
            // Localizar or IncluirNovoItem assigns it.
            get { return _Periodo; }
            set { _Periodo = value; }
        }
        public decimal Volume
        {
            get { return _Volume; }
            set { _Volume = value; }
        }
        public decimal Preco
        {
            get { return _Preco; }
            set { _Preco = value; }
        }
        public System.Collections.ArrayList Erro
        {
            // The getter returns the list object itself, so a caller's reference sees later
            // additions and the Clear at the start of the next call. The setter swaps in the
            // caller's list, which the methods then clear and fill.
            get { return this.Erros; }
            set { this.Erros = value; }
        }

        //Atributos da Classe
        private string Sql = "";
        /// <summary>
        /// This single DbAcesso per instance takes the writers' parameters and runs every
        /// statement, and its Erros list is read after each call to detect failure.
        /// </summary>
        private dba.DbAcesso dbAcess = new dba.DbAcesso();
        /// <summary>
        /// DsMetas holds the last result. The Consultar methods return this same object, and
        /// Validar("mod") reads it.
        /// </summary>
        private DataSet DsMetas = new DataSet();
        private System.Collections.ArrayList Erros = new System.Collections.ArrayList();
        /// <summary>
        /// Used for the date literals and for reading typed values out of result rows.
        /// </summary>
        private Util.Funcoes Funcoes = new Util.Funcoes();

        /// <summary>
        /// Codes start as empty strings and the numbers as 0, so Localizar on a fresh instance
        /// searches for empty-string codes.
        /// </summary>
        private string _CodCliente = "";
        private string _CodSetor = "";
        private string _CodSubCanal = "";
        private string _CodArea = "";
        private string _CodRegiao = "";
        private string _CodCanal = "";
        private string _Item = "";
        private decimal _Volume = 0;
        private decimal _Preco = 0;

        private DateTime _Periodo;

        /// <summary>
        /// Doubles every apostrophe so a value stays inside a single-quoted SQL literal: a'b
        /// becomes a''b. A null comes back as null, which string concatenation renders as an empty
        /// string.
        /// </summary>
        private string TextoSql(string valor)
        {
            if (valor == null)
            {
                return null;
            }
            return valor.Replace("'", "''");
        }

        /// <summary>
        /// Copies the first row of DsMetas into the ten properties and ignores any further rows. A
        /// missing table and an empty table both produce the same message and false.
        /// </summary>
        private bool CarregaAtributos()
        {
            if (this.DsMetas.Tables.Count == 0)
            {
                this.Erros.Add("Metas.CarregaAtributos: Nenhum registro foi encontrado");
                return false;
            }

            if (this.DsMetas.Tables[0].Rows.Count == 0)
            {
                this.Erros.Add("Metas.CarregaAtributos: Nenhum registro foi encontrado");
                return false;
            }

            // The assignments run in order, so if one conversion throws, the properties set before
            // it keep their new values and the rest keep their old ones. The exception message is
            // recorded and false is returned.
            try
            {
                this.CodCanal = this.Funcoes.getString(this.DsMetas.Tables[0].Rows[0]["CodCanal"]);
                this.CodRegiao = this.Funcoes.getString(this.DsMetas.Tables[0].Rows[0]["CodRegiao"]);
                this.CodArea = this.Funcoes.getString(this.DsMetas.Tables[0].Rows[0]["CodArea"]);
                this.CodSubCanal = this.Funcoes.getString(this.DsMetas.Tables[0].Rows[0]["CodSubCanal"]);
                this.CodSetor = this.Funcoes.getString(this.DsMetas.Tables[0].Rows[0]["CodSetor"]);
                this.CodCliente = this.Funcoes.getString(this.DsMetas.Tables[0].Rows[0]["CodCliente"]);
                this.Periodo = this.Funcoes.convData(this.DsMetas.Tables[0].Rows[0]["Periodo"]);
                this.Item = this.Funcoes.getString(this.DsMetas.Tables[0].Rows[0]["Item"]);
                this.Volume = this.Funcoes.getDec(this.DsMetas.Tables[0].Rows[0]["Volume"]);
                this.Preco = this.Funcoes.getDec(this.DsMetas.Tables[0].Rows[0]["Preco"]);
            }
            catch (Exception erro)
            {
                this.Erros.Add("Metas.CarregaAtributos: " + erro.Message);
                return false;
            }
            return true;
        }

    }
}
