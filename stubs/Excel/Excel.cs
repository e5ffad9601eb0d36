// Stand-in for the Excel automation library (Microsoft.Office.Interop.Excel): Excel cannot be had here.
// Only the members the program calls. It keeps the cells written and, when the application is made
// visible, saves each sheet as a UTF-8 .csv file in the temp folder and prints its path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlWBATemplate { xlWBATWorksheet = -4167 }

    public class Application
    {
        private bool visible;
        public Workbooks Workbooks { get; } = new Workbooks();
        public Sheets Sheets { get { return Workbooks.Last().Worksheets; } }

        public bool Visible
        {
            get { return visible; }
            set
            {
                visible = value;
                // Unlike Excel, which only shows its window, setting this to true saves every
                // sheet of every workbook to a new CSV file and prints each path.
                if (value)
                    foreach (Workbook wb in Workbooks)
                        foreach (Worksheet ws in wb.Worksheets)
                            Console.WriteLine(ws.SaveCsv());
            }
        }

        public Range get_Range(object cell1, object cell2)
        {
            return ((Range)cell1).To(cell2);
        }
    }

    public class ApplicationClass : Application { }

    public class Workbooks : List<Workbook>
    {
        public Workbook Add(object template)
        {
            Workbook wb = new Workbook();
            base.Add(wb);
            return wb;
        }
    }

    public class _Workbook
    {
        public Sheets Worksheets { get; } = new Sheets();
    }

    public class Workbook : _Workbook
    {
        public Workbook() { Worksheets.Add(new Worksheet()); }
    }

    public class Sheets : IEnumerable<Worksheet>
    {
        private readonly List<Worksheet> list = new List<Worksheet>();
        internal void Add(Worksheet ws) { list.Add(ws); }
        //下标从 1 开始
        public object this[object index] { get { return list[Convert.ToInt32(index) - 1]; } }
        public IEnumerator<Worksheet> GetEnumerator() { return list.GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return list.GetEnumerator(); }
    }

    public class _Worksheet
    {
        internal readonly SortedDictionary<int, SortedDictionary<int, object>> cells = new SortedDictionary<int, SortedDictionary<int, object>>();
        public string Name { get; set; } = "Sheet1";
        public PageSetup PageSetup { get; } = new PageSetup();
        public Range Cells { get { return new Range(this, 1, 1, int.MaxValue, int.MaxValue); } }
        public Range Columns { get { return Cells; } }

        public Range get_Range(object cell1, object cell2)
        {
            // Any string address gives cell A1 here, whereas Excel uses the address it is given.
            if (cell1 is string)   // 只用到 "A1"
                return new Range(this, 1, 1, 1, 1);
            return ((Range)cell1).To(cell2);
        }

        internal void Set(int row, int col, object value)
        {
            if (!cells.ContainsKey(row))
                cells[row] = new SortedDictionary<int, object>();
            cells[row][col] = value;
        }

        internal string SaveCsv()
        {
            int maxCol = cells.Count == 0 ? 0 : cells.Values.Max(r => r.Keys.Max());
            StringBuilder sb = new StringBuilder();
            for (int row = 1; row <= (cells.Count == 0 ? 0 : cells.Keys.Max()); row++)
            {
                string[] line = new string[maxCol];
                for (int col = 1; col <= maxCol; col++)
                {
                    object v;
                    string text = cells.ContainsKey(row) && cells[row].TryGetValue(col, out v) && v != null ? v.ToString() : "";
                    line[col - 1] = "\"" + text.Replace("\"", "\"\"") + "\"";
                }
                sb.AppendLine(string.Join(",", line));
            }
            string path = Path.Combine(Path.GetTempPath(), "export-" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".csv");
            File.WriteAllText(path, sb.ToString(), new UTF8Encoding(true));
            return path;
        }
    }

    public class Worksheet : _Worksheet { }

    public class PageSetup
    {
        public string CenterHeader { get; set; }
        public string CenterFooter { get; set; }
    }

    public class Range
    {
        private readonly _Worksheet sheet;
        private readonly int row, col, lastRow, lastCol;

        internal Range(_Worksheet sheet, int row, int col, int lastRow, int lastCol)
        {
            this.sheet = sheet; this.row = row; this.col = col; this.lastRow = lastRow; this.lastCol = lastCol;
        }

        internal Range To(object other)
        {
            Range r = other as Range ?? this;
            return new Range(sheet, row, col, r.row, r.col);
        }

        //Cells[行, 列]
        public object this[object r, object c]
        {
            get { return new Range(sheet, Convert.ToInt32(r), Convert.ToInt32(c), Convert.ToInt32(r), Convert.ToInt32(c)); }
            set { sheet.Set(Convert.ToInt32(r), Convert.ToInt32(c), value); }
        }

        /// <summary>
        /// The format is stored but never applied to the saved text, unlike Excel.
        /// </summary>
        public string NumberFormatLocal { get; set; }
        /// <summary>
        /// Here this is the same range, not the whole column as in Excel.
        /// </summary>
        public Range EntireColumn { get { return this; } }
        /// <summary>
        /// Does nothing here, whereas Excel resizes the columns to fit their contents.
        /// </summary>
        public void AutoFit() { }

        public object Value2
        {
            set
            {
                object[,] data = value as object[,];
                if (data == null) { sheet.Set(row, col, value); return; }
                for (int i = 0; i < data.GetLength(0) && row + i <= lastRow; i++)
                    for (int j = 0; j < data.GetLength(1) && col + j <= lastCol; j++)
                        sheet.Set(row + i, col + j, data[i, j]);
            }
        }
    }
}
