// Stand-in for the Jet/ACE OLE DB provider (MS Access database, Excel files), running on SQLite
// through Mono.Data.Sqlite. Only the members the program calls are declared; Jet SQL is rewritten
// in JetSql.cs. Excel files are read through ExcelDataReader.
using System.Collections.Generic;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public sealed class OleDbConnection
    {
        internal readonly string Source;
        internal readonly bool Excel;
        internal SqliteConnection Sqlite;

        // Data Source is the file; Extended Properties naming Excel makes it a workbook. The
        // database password is ignored.
        public OleDbConnection(string connectionString)
        {
            DbConnectionStringBuilder b = new DbConnectionStringBuilder();
            b.ConnectionString = connectionString;
            object ext;
            Excel = b.TryGetValue("Extended Properties", out ext) && ext.ToString().IndexOf("Excel", StringComparison.OrdinalIgnoreCase) >= 0;
            Source = b["Data Source"].ToString();
            if (IO.Path.DirectorySeparatorChar == '/')
                Source = Source.Replace('\\', '/');
        }

        public void Open()
        {
            if (!Excel)
                Sqlite = JetSql.Open(Source);
        }

        public void Close()
        {
            if (Sqlite != null)
                Sqlite.Close();
            Sqlite = null;
        }

        /// <summary>
        /// With no open database (after Close, or on an Excel connection, where Open sets nothing)
        /// this throws NullReferenceException, where OleDb throws InvalidOperationException for a
        /// connection that is not open.
        /// </summary>
        public OleDbTransaction BeginTransaction()
        {
            return new OleDbTransaction(Sqlite.BeginTransaction());
        }

        // Restrictions {catalog, schema, table, type} for Tables, {catalog, schema, table, column}
        // for Columns; names compare without case, as in Jet.
        public DataTable GetOleDbSchemaTable(Guid schema, object[] restrictions)
        {
            // Any schema Guid other than Columns is answered as Tables, and the result holds only
            // TABLE_NAME with TABLE_TYPE or COLUMN_NAME, unlike OleDb, which returns catalog,
            // schema and more columns; catalog and schema restrictions are ignored here.
            string sql = schema == OleDbSchemaGuid.Columns
                ? "select m.name as TABLE_NAME, p.name as COLUMN_NAME from sqlite_master m, pragma_table_info(m.name) p where m.type in ('table','view') and (@t is null or m.name=@t collate nocase) and (@r is null or p.name=@r collate nocase)"
                : "select name as TABLE_NAME, upper(type) as TABLE_TYPE from sqlite_master where type in ('table','view') and name not like 'sqlite%' and (@t is null or name=@t collate nocase) and (@r is null or type=lower(@r))";
            using (SqliteCommand c = Sqlite.CreateCommand())
            {
                c.CommandText = sql;
                c.Parameters.Add(new SqliteParameter("@t", restrictions[2] ?? DBNull.Value));
                c.Parameters.Add(new SqliteParameter("@r", restrictions[3] ?? DBNull.Value));
                DataTable t = new DataTable();
                JetSql.Load(t, c);
                return t;
            }
        }
    }

    public sealed class OleDbTransaction
    {
        internal readonly SqliteTransaction Sqlite;

        internal OleDbTransaction(SqliteTransaction t)
        {
            Sqlite = t;
        }

        public void Commit()
        {
            Sqlite.Commit();
        }

        public void Rollback()
        {
            Sqlite.Rollback();
        }
    }

    public static class OleDbSchemaGuid
    {
        public static readonly Guid Tables = new Guid("c8b52229-5cf3-11ce-ade5-00aa0044773d");
        public static readonly Guid Columns = new Guid("c8b52214-5cf3-11ce-ade5-00aa0044773d");
    }

    public sealed class OleDbCommand
    {
        private readonly string sql;
        private readonly OleDbConnection conn;
        private readonly OleDbParameterCollection parameters = new OleDbParameterCollection();

        public OleDbCommand(string sql, OleDbConnection connection)
        {
            this.sql = sql;
            conn = connection;
        }

        public OleDbTransaction Transaction { get; set; }

        // Positional ? parameters, bound in the order they were added.
        public OleDbParameterCollection Parameters
        {
            get { return parameters; }
        }

        public int ExecuteNonQuery()
        {
            using (SqliteCommand c = Build())
                return c.ExecuteNonQuery();
        }

        // Like DbDataAdapter: a closed connection is opened for the read and closed again.
        internal int Fill(DataTable t)
        {
            if (conn.Excel)
                return JetSql.ReadSheet(conn.Source, sql, t);
            bool open = conn.Sqlite != null;
            if (!open)
                conn.Open();
            try
            {
                using (SqliteCommand c = Build())
                    return JetSql.Load(t, c);
            }
            finally
            {
                if (!open)
                    conn.Close();
            }
        }

        private SqliteCommand Build()
        {
            SqliteCommand c = conn.Sqlite.CreateCommand();
            c.CommandText = JetSql.Rewrite(sql);
            if (Transaction != null)
                c.Transaction = Transaction.Sqlite;
            foreach (object v in parameters.Values)
                c.Parameters.Add(new SqliteParameter { Value = JetSql.Value(v) });
            return c;
        }
    }

    public sealed class OleDbParameterCollection
    {
        internal readonly List<object> Values = new List<object>();

        /// <summary>
        /// Returns nothing, unlike OleDb, which returns the new OleDbParameter; the name is dropped
        /// and only the order of adding counts.
        /// </summary>
        public void AddWithValue(string name, object value)
        {
            Values.Add(value);
        }
    }

    public sealed class OleDbDataAdapter
    {
        private readonly OleDbCommand cmd;

        public OleDbDataAdapter(OleDbCommand selectCommand)
        {
            cmd = selectCommand;
        }

        public OleDbDataAdapter(string sql, OleDbConnection connection)
            : this(new OleDbCommand(sql, connection))
        {
        }

        public OleDbDataAdapter(string sql, string connectionString)
            : this(new OleDbCommand(sql, new OleDbConnection(connectionString)))
        {
        }

        public int Fill(DataTable t)
        {
            return cmd.Fill(t);
        }

        public int Fill(DataSet ds)
        {
            DataTable t = new DataTable("Table");
            int n = cmd.Fill(t);
            ds.Tables.Add(t);
            return n;
        }
    }
}
