// Stand-in for the Jet/ACE OLE DB provider (MS Access database, Excel files), running on SQLite:
// the Jet SQL forms the program uses, rewritten for SQLite or given as SQLite functions, the
// reading of results into DataTables, and the Excel sheet reader.
//
// Dates are stored as ISO text ("yyyy-MM-dd HH:mm:ss", or "yyyy-MM-dd" at midnight) in columns
// declared DATETIME, which Mono.Data.Sqlite reads back as DateTime; ISO text also sorts in time
// order. String literals and string parameters written in the current culture's general or short
// date form (DateTime.ToString(), ToShortDateString()) are turned into that form.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using ExcelDataReader;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    internal static class JetSql
    {
        private const RegexOptions I = RegexOptions.IgnoreCase;
        private static readonly string[] CultureDates = { "G", "g", "d" };
        private static readonly string[] IsoDates = { "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd", "yyyy-MM-dd HH:mm:ss.FFFFFFF", "yyyy-MM-ddTHH:mm:ss" };

        // Jet functions that SQLite lacks: datediff, now, month, day, year, format.
        static JetSql()
        {
            foreach (Type t in new Type[] { typeof(JetDateDiff), typeof(JetNow), typeof(JetMonth), typeof(JetDay), typeof(JetYear), typeof(JetFormat) })
                SqliteFunction.RegisterFunction(t);
        }

        internal static SqliteConnection Open(string path)
        {
            SqliteConnection c = new SqliteConnection("Data Source=" + path + ";FailIfMissing=True");
            c.Open();
            return c;
        }

        // iif, True/False and parenthesised joins are SQLite's own; the rest is rewritten here:
        // "add column c Counter", "counter" in create table, "top N", "[select ...]. AS a", and
        // culture date literals.
        internal static string Rewrite(string sql)
        {
            Match m = Regex.Match(sql, @"^\s*alter\s+table\s+(\w+)\s+add\s+column\s+(\w+)\s+counter[\s;]*$", I);
            if (m.Success)
                return string.Format("alter table {0} add column {1} integer; update {0} set {1}=rowid; "
                    + "create trigger {0}_{1}_counter after insert on {0} when new.{1} is null begin update {0} set {1}=new.rowid where rowid=new.rowid; end",
                    m.Groups[1].Value, m.Groups[2].Value);
            bool create = Regex.IsMatch(sql, @"^\s*create\s+table\b", I);
            m = Regex.Match(sql, @"^\s*select\s+top\s+(\d+)\s+(.*?)[\s;]*$", I | RegexOptions.Singleline);
            if (m.Success)
                sql = "select " + m.Groups[2].Value + " limit " + m.Groups[1].Value;
            StringBuilder sb = new StringBuilder();
            foreach (Match p in Regex.Matches(sql, "'(?:[^']|'')*'?|[^']+"))
            {
                string s = p.Value;
                if (s[0] == '\'')
                {
                    string d = s.Length > 1 && s.EndsWith("'") ? IsoDate(s.Substring(1, s.Length - 2)) : null;
                    sb.Append(d == null ? s : "'" + d + "'");
                    continue;
                }
                if (create)
                    s = Regex.Replace(s, @"\bcounter\b", "integer primary key autoincrement", I);
                s = Regex.Replace(s, @"\[\s*(?=select\b)", "(", I);
                s = Regex.Replace(s, @"\]\s*\.\s*(?=as\b)", ") ", I);
                sb.Append(s);
            }
            return sb.ToString();
        }

        internal static object Value(object v)
        {
            if (v is DateTime)
                return Iso((DateTime)v);
            string s = v as string;
            return s == null ? v ?? DBNull.Value : IsoDate(s) ?? s;
        }

        private static string IsoDate(string s)
        {
            DateTime d;
            if (s.Length < 6 || !DateTime.TryParseExact(s, CultureDates, CultureInfo.CurrentCulture, DateTimeStyles.AllowWhiteSpaces, out d))
                return null;
            return Iso(d);
        }

        internal static string Iso(DateTime d)
        {
            return d.ToString(d.TimeOfDay == TimeSpan.Zero ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        internal static DateTime? ToDate(object v)
        {
            if (v is DateTime)
                return (DateTime)v;
            string s = v as string;
            DateTime d;
            if (s != null && (DateTime.TryParseExact(s, IsoDates, CultureInfo.InvariantCulture, DateTimeStyles.None, out d)
                || DateTime.TryParse(s, CultureInfo.CurrentCulture, DateTimeStyles.None, out d)))
                return d;
            return null;
        }

        // Column types: the declared type where there is one (DATETIME gives DateTime; integers give
        // Int32, as Jet gives Long Integer and AutoNumber), else the type of the values: numbers of
        // both kinds give Double, ISO dates (with '' as none, as in max(saletime) or
        // iif(...,'',birthday)) DateTime, other mixed values String;
        // no value at all (no rows, or all null, as sum() over nothing) Double, as Jet types sum().
        internal static int Load(DataTable t, SqliteCommand c)
        {
            using (SqliteDataReader r = c.ExecuteReader())
            {
                int n = r.FieldCount;
                string[] names = new string[n];
                Type[] types = new Type[n];
                for (int i = 0; i < n; i++)
                {
                    names[i] = r.GetName(i);
                    if (r.GetDataTypeName(i) != "")
                        types[i] = r.GetFieldType(i) == typeof(long) ? typeof(int) : r.GetFieldType(i);
                }
                List<object[]> rows = new List<object[]>();
                while (r.Read())
                {
                    object[] row = new object[n];
                    for (int i = 0; i < n; i++)
                    {
                        try
                        {
                            row[i] = r.GetValue(i);
                        }
                        catch (FormatException)
                        {
                            row[i] = (object)ToDate(r.GetString(i)) ?? DBNull.Value;
                        }
                    }
                    rows.Add(row);
                }
                return Fill(t, names, types, rows);
            }
        }

        private static int Fill(DataTable t, string[] names, Type[] types, List<object[]> rows)
        {
            DataColumn[] cols = new DataColumn[names.Length];
            HashSet<string> used = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < names.Length; i++)
            {
                string name = names[i];
                for (int k = 1; !used.Add(name); k++)
                    name = names[i] + k;
                cols[i] = t.Columns.Contains(name) ? t.Columns[name] : t.Columns.Add(name, types[i] ?? TypeOf(rows, i));
            }
            foreach (object[] row in rows)
            {
                DataRow dr = t.NewRow();
                for (int i = 0; i < cols.Length; i++)
                    dr[cols[i]] = cols[i].DataType == typeof(DateTime) && row[i] is string ? (object)ToDate(row[i]) ?? DBNull.Value : row[i] ?? DBNull.Value;
                t.Rows.Add(dr);
                dr.AcceptChanges();
            }
            return rows.Count;
        }

        private static Type TypeOf(List<object[]> rows, int i)
        {
            Type type = null;
            int dates = 0;
            DateTime d;
            foreach (object[] row in rows)
            {
                if (row[i] == null || row[i] is DBNull)
                    continue;
                string s = row[i] as string;
                if (s == null || s != "" && !DateTime.TryParseExact(s, IsoDates, CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
                    dates = int.MinValue;
                else if (s != "")
                    dates++;
                Type vt = row[i].GetType();
                if (type == null)
                    type = vt;
                else if (type != vt)
                    type = IsNumber(type) && IsNumber(vt) ? typeof(double) : typeof(string);
            }
            return type == typeof(string) && dates > 0 ? typeof(DateTime) : type ?? typeof(double);
        }

        private static bool IsNumber(Type t)
        {
            return t == typeof(long) || t == typeof(int) || t == typeof(double);
        }

        // "select * from [sheet1$]": the named sheet, its first row as column names (empty ones
        // named F1, F2, ... as Jet does), rows with no value left out.
        internal static int ReadSheet(string path, string sql, DataTable t)
        {
            Match m = Regex.Match(sql, @"\[(.+?)\$\]");
            using (FileStream s = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (IExcelDataReader r = ExcelReaderFactory.CreateReader(s))
            {
                while (m.Success && !string.Equals(r.Name, m.Groups[1].Value, StringComparison.OrdinalIgnoreCase))
                    if (!r.NextResult())
                        throw new InvalidOperationException("找不到工作表 " + m.Groups[1].Value + "$");
                string[] names = null;
                List<object[]> rows = new List<object[]>();
                while (r.Read())
                {
                    object[] row = new object[r.FieldCount];
                    for (int i = 0; i < row.Length; i++)
                        row[i] = r.GetValue(i);
                    if (names == null)
                    {
                        names = new string[row.Length];
                        for (int i = 0; i < row.Length; i++)
                            names[i] = Convert.ToString(row[i]) == "" ? "F" + (i + 1) : Convert.ToString(row[i]);
                    }
                    else if (Array.Exists(row, v => v != null && !(v is DBNull)))
                        rows.Add(row);
                }
                names = names ?? new string[0];
                return Fill(t, names, new Type[names.Length], rows);
            }
        }
    }

    // datediff(interval, a, b): whole intervals from a to b. 'yyyy' years, 'm' months, anything
    // else ('d', and Jet's 'y' = day of year) days; the time of day is ignored.
    [SqliteFunction(Name = "datediff", Arguments = 3, FuncType = FunctionType.Scalar)]
    internal sealed class JetDateDiff : SqliteFunction
    {
        public override object Invoke(object[] a)
        {
            DateTime? x = JetSql.ToDate(a[1]), y = JetSql.ToDate(a[2]);
            if (x == null || y == null)
                return null;
            switch (Convert.ToString(a[0]).ToLowerInvariant())
            {
                case "yyyy":
                    return y.Value.Year - x.Value.Year;
                case "m":
                    return (y.Value.Year - x.Value.Year) * 12 + y.Value.Month - x.Value.Month;
                default:
                    return (long)(y.Value.Date - x.Value.Date).TotalDays;
            }
        }
    }

    [SqliteFunction(Name = "now", Arguments = 0, FuncType = FunctionType.Scalar)]
    internal sealed class JetNow : SqliteFunction
    {
        public override object Invoke(object[] a)
        {
            return JetSql.Iso(DateTime.Now);
        }
    }

    [SqliteFunction(Name = "month", Arguments = 1, FuncType = FunctionType.Scalar)]
    internal sealed class JetMonth : SqliteFunction
    {
        public override object Invoke(object[] a)
        {
            DateTime? d = JetSql.ToDate(a[0]);
            return d == null ? null : (object)d.Value.Month;
        }
    }

    [SqliteFunction(Name = "day", Arguments = 1, FuncType = FunctionType.Scalar)]
    internal sealed class JetDay : SqliteFunction
    {
        public override object Invoke(object[] a)
        {
            DateTime? d = JetSql.ToDate(a[0]);
            return d == null ? null : (object)d.Value.Day;
        }
    }

    [SqliteFunction(Name = "year", Arguments = 1, FuncType = FunctionType.Scalar)]
    internal sealed class JetYear : SqliteFunction
    {
        public override object Invoke(object[] a)
        {
            DateTime? d = JetSql.ToDate(a[0]);
            return d == null ? null : (object)d.Value.Year;
        }
    }

    // format(number, '##0.00'): the number in that .NET custom format (same meaning for it).
    [SqliteFunction(Name = "format", Arguments = 2, FuncType = FunctionType.Scalar)]
    internal sealed class JetFormat : SqliteFunction
    {
        public override object Invoke(object[] a)
        {
            if (a[0] is DBNull)
                return null;
            return Convert.ToDouble(a[0], CultureInfo.InvariantCulture).ToString(Convert.ToString(a[1]), CultureInfo.CurrentCulture);
        }
    }
}
