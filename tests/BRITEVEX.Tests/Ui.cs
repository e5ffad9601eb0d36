/*
 * Lets tests drive modal dialogs and message boxes that would otherwise block the calling code.
 * Handlers are queued by form type. A WinForms timer, which keeps ticking inside modal message
 * loops, matches each newly visible form. Message boxes are recognised by Mono's internal type and
 * their text is read into Messages, then they are closed with Answer. Any other form goes to the
 * first queued handler if its type fits. TestDb rebuilds FENBETO.dat once, then restores an
 * upgraded snapshot, and parallel tests are off because all of this state is static.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BRITEVEX.Tests
{
    /// <summary>
    /// Drives the program's modal dialogs and message boxes while a handler runs: each queued action
    /// takes the next form of its type that is shown; message boxes are recorded and answered.
    /// </summary>
    static class Ui
    {
        /// <summary>
        /// Holds the message texts in the order the boxes appeared. Only Reset clears it.
        /// </summary>
        public static readonly List<string> Messages = new List<string>();
        /// <summary>
        /// Read when each message box is found, so a handler can change it just before a click that
        /// raises a box.
        /// </summary>
        public static DialogResult Answer = DialogResult.OK;
        /// <summary>
        /// A first-in, first-out queue in which only the head is checked. Handlers must therefore
        /// be queued in the order their dialogs open. A form that does not match stays unhandled
        /// and is checked again on the next tick.
        /// </summary>
        static readonly List<KeyValuePair<Type, Action<Form>>> expected = new List<KeyValuePair<Type, Action<Form>>>();
        /// <summary>
        /// Keeps a form from being acted on twice on later ticks while it is still open.
        /// </summary>
        static readonly HashSet<Form> handled = new HashSet<Form>();
        /// <summary>
        /// These are Mono's private message-box form type and its text field, read through
        /// reflection.
        /// </summary>
        static readonly Type msgType = typeof(Form).Assembly.GetType("System.Windows.Forms.MessageBox+MessageBoxForm");
        static readonly FieldInfo msgText = msgType.GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
        /// <summary>
        /// Created once by the first Reset and kept across tests. It ticks on the UI thread,
        /// including inside ShowDialog and MessageBox.Show loops.
        /// </summary>
        static Timer timer;

        public static void On<T>(Action<T> act) where T : Form
        {
            // Stores the typed action as an Action<Form> that casts the form back to T.
            expected.Add(new KeyValuePair<Type, Action<Form>>(typeof(T), f => act((T)f)));
        }

        public static void Reset()
        {
            //上一个测试留下的窗体不能再被当作这次要处理的窗体
            foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                f.Dispose();
            Messages.Clear();
            expected.Clear();
            Answer = DialogResult.OK;
            if (timer == null)
            {
                // Checks the open forms every 30 ms.
                timer = new Timer { Interval = 30 };
                timer.Tick += Tick;
                timer.Start();
            }
        }

        static void Tick(object sender, EventArgs e)
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
            {
                // Forms that are not shown yet, or were already dealt with, are skipped.
                if (!f.Visible || handled.Contains(f))
                    continue;
                //Mono 在终结器里释放有 Owner 的窗体会出错，测试中不让它们进终结器
                GC.SuppressFinalize(f);
                if (f.GetType() == msgType)
                {
                    handled.Add(f);
                    Messages.Add((string)msgText.GetValue(f));
                    // Answer is copied now so that a later change does not affect this box.
                    // BeginInvoke sets DialogResult after Tick returns, inside the box's own loop,
                    // which closes it.
                    DialogResult answer = Answer;
                    f.BeginInvoke(new MethodInvoker(() => f.DialogResult = answer));
                }
                else if (expected.Count > 0 && expected[0].Key.IsInstanceOfType(f))
                {
                    Action<Form> act = expected[0].Value;
                    expected.RemoveAt(0);
                    handled.Add(f);
                    // The handler runs posted on the dialog's loop. Dialogs or boxes it opens are
                    // handled by later ticks.
                    f.BeginInvoke(new MethodInvoker(() => act(f)));
                }
            }
        }

        public static T Get<T>(Control root, string name) where T : Control
        {
            // Searches all descendants and takes the first match. It throws if none is found or if
            // the control is not a T.
            return (T)root.Controls.Find(name, true)[0];
        }

        public static void Click(Control root, string name)
        {
            Get<Button>(root, name).PerformClick();
        }

        public static void Set(Control root, string name, string text)
        {
            Get<Control>(root, name).Text = text;
        }

        //把界面放进一个窗体里显示，触发其 Load
        public static Form Host(Control screen)
        {
            // Shows the form without making it modal so the screen's Load runs. DoEvents then
            // processes pending messages before the test continues.
            Form f = new Form();
            screen.Dock = DockStyle.Fill;
            f.Controls.Add(screen);
            f.Show();
            GC.SuppressFinalize(f);
            Application.DoEvents();
            return f;
        }

        public static DataGridView Grid(Control root)
        {
            return Get<DataGridView>(root, "dgv");
        }

        //等表格有了数据源：会员查询在后台线程取数后才填表
        public static DataGridView WaitForGrid(Control root)
        {
            DataGridView dgv = Grid(root);
            // Polls at most 250 times, 20 ms apart, which is about 5 s. The grid is returned even
            // if still unbound, so the caller's asserts fail.
            for (int i = 0; i < 250 && dgv.DataSource == null; i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            return dgv;
        }

        //一列各行的文字，按表格的顺序；sorted 时排好序（界面不定顺序时用）
        public static string[] Column(Control root, string name, bool sorted = false)
        {
            // Convert.ToString turns null and DBNull cells into "".
            IEnumerable<string> cells = Grid(root).Rows.Cast<DataGridViewRow>().Select(r => Convert.ToString(r.Cells[name].Value));
            return (sorted ? cells.OrderBy(s => s) : cells).ToArray();
        }

        //只选中 column 列为 value 的第一行
        public static void Select(Control root, string column, string value)
        {
            DataGridView dgv = Grid(root);
            dgv.ClearSelection();
            // First throws if no row has that value.
            dgv.Rows.Cast<DataGridViewRow>().First(r => Convert.ToString(r.Cells[column].Value) == value).Selected = true;
        }

        //双击表格选中行
        public static void DoubleClick(Control root)
        {
            DataGridView dgv = Grid(root);
            // Raises the double-click on column 0 of the first selected row, so a row must already
            // be selected.
            typeof(DataGridView).GetMethod("OnCellMouseDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dgv,
                new object[] { new DataGridViewCellMouseEventArgs(0, dgv.SelectedRows[0].Index, 0, 0, new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0)) });
        }

        //点“数据导出”(btn_excel)：Excel 替身把表存成 .csv 并打印其路径，返回该文件的内容
        public static string ExportedCsv(Control root)
        {
            // Console output is captured and then restored in finally. The trimmed output is taken
            // as the path of the exported file.
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try { Click(root, "btn_excel"); }
            finally { Console.SetOut(console); }
            return File.ReadAllText(output.ToString().Trim());
        }
    }

    /// <summary>A new FENBETO.dat from FENBETO.sql, brought up to date by the program's own start-up.</summary>
    static class TestDb
    {
        /// <summary>
        /// The database file sits next to the test binary.
        /// </summary>
        static readonly string dat = Path.Combine(Application.StartupPath, "FENBETO.dat");
        /// <summary>
        /// Holds the upgraded database's bytes, taken once per run by the first call to Upgraded.
        /// </summary>
        static byte[] upgraded;

        public static void New()
        {
            File.Delete(dat);
            // Pipes FENBETO.sql into sqlite3 through sh, so both must be on the path; a non-zero
            // exit fails the test.
            Process p = Process.Start(new ProcessStartInfo("sh", "-c \"sqlite3 FENBETO.dat < FENBETO.sql\"") { WorkingDirectory = Application.StartupPath, UseShellExecute = false });
            p.WaitForExit();
            Assert.Equal(0, p.ExitCode);
        }

        //新库执行过启动升级（PrintMsg）之后的状态
        public static void Upgraded()
        {
            // Clears Ui state and switches to standalone mode before touching the file.
            Ui.Reset();
            Global.flag = "单机版";
            if (upgraded == null)
            {
                New();
                // PrintMsg runs the start-up upgrade directly, without showing the splash. Its
                // result is kept so that later calls just copy the bytes back.
                new startup().PrintMsg(null);
                upgraded = File.ReadAllBytes(dat);
            }
            File.WriteAllBytes(dat, upgraded);
            // Sets the user and organisation the way a login as admin in org 1 would.
            Global.userno = "admin";
            Global.orgid = "1";
        }
    }
}
