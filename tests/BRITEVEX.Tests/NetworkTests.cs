/*
 * Runs the program in network mode against a stub service process. Each test gets its own temp
 * folder, which holds the service's database and uploaded files. The constructor restores the
 * local upgraded database, sets Global.ServerUrl from DB.GetUrl and starts the stub under mono. It
 * waits for the stub's ready line before switching Global.flag. Dispose undoes those steps in
 * reverse. The tests check that start-up, login, organisation edits, member query, schema probes,
 * transactions and photo files go through the service.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using BRITEVEX.Sys;
using Xunit;

namespace BRITEVEX.Tests
{
    /// <summary>
    /// 网络版：程序经 SMWS 代理访问测试启动的 SMWS 替身服务（stubs/SMWS），其地址取自本项目 App.config，
    /// 数据库是服务在临时目录里由 FENBETO.sql 新建的 FENBETO.dat。
    /// </summary>
    public class NetworkTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own folder; the "N"
        /// format gives the GUID without hyphens.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "smws-" + Guid.NewGuid().ToString("N"));
        readonly Process server;

        public NetworkTests()
        {
            // Upgraded leaves Global.flag in standalone mode, so the local file is restored and
            // the URL is read before the flag switches to network mode at the end.
            TestDb.Upgraded();
            Global.ServerUrl = DB.GetUrl();
            Directory.CreateDirectory(folder);
            // Climbs five folders from the test output folder to reach the stub's build output, so
            // the stub must already be built.
            string exe = Path.GetFullPath(Path.Combine(Application.StartupPath, "../../../../../stubs/SMWS/bin/Debug/net48/SMWS.exe"));
            // Passes the port and the data folder, with each path quoted so that spaces survive.
            // Standard output is redirected so the ready line can be read below.
            server = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" 18081 \"" + folder + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
            //服务开始监听后写出 "SMWS: 地址"；端口被占用时它退出
            ManualResetEvent up = new ManualResetEvent(false);
            // e.Data is null when the stream closes. A stub that exits never sets the event, so
            // the wait below runs out and the test fails with its message.
            server.OutputDataReceived += (s, e) => { if (e.Data != null && e.Data.StartsWith("SMWS:")) up.Set(); };
            server.BeginOutputReadLine();
            // Waits at most 20000 ms for the ready line.
            Assert.True(up.WaitOne(20000), "SMWS 替身服务没有启动");
            // The flag changes only once the service answers, so every DB call after this point
            // goes to the service's database.
            Global.flag = "网络版";
        }

        public void Dispose()
        {
            // Returns the program to standalone mode with no URL. It then kills the stub and waits
            // for it to exit before deleting the folder and everything in it.
            Global.flag = "单机版";
            Global.ServerUrl = "";
            server.Kill();
            server.WaitForExit();
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Queues the OrgAdd handler. Callers must call this before clicking the button that opens
        /// the dialog, because the click blocks until the dialog closes.
        /// </summary>
        static void Save(string name)
        {
            Ui.On<OrgAdd>(f =>
            {
                Ui.Set(f, "txb_OrgName", name);
                Ui.Click(f, "btn_Save");
            });
        }

        [Fact]
        public void FirstStartUpgradesServerDatabaseThenLoginAndOrgWorkThroughIt()
        {
            // The service's new database lacks m_trans until the program's start-up upgrade runs
            // through it.
            Assert.False(DB.GetTables("m_trans"));
            startup splash = new startup();
            // Application.Run blocks until the splash closes. Exit being true shows the upgrade
            // finished.
            Application.Run(splash);
            Assert.True(splash.Exit);
            // Checks one table, one view and one column from the upgrade, then checks that the
            // single version row matches Global.version.
            Assert.True(DB.GetTables("m_trans") && DB.GetVIEW("v_product2") && DB.checkField("b_role", "btnfunc"));
            Assert.Equal(Global.version, DB.GetSql("select version from s_version").Rows[0][0]);

            Login login = new Login();
            login.Show();
            Ui.Set(login, "txb_User", "admin");
            Ui.Set(login, "txb_Pwd", "admin");
            Ui.Click(login, "btn_Login");
            Assert.Equal(DialogResult.OK, login.DialogResult);
            // The login log row is read back through the service, which shows the write went
            // there.
            Assert.Equal("登录", DB.GetSql("select logtype from sys_userlog where userno=?", "admin").Rows[0][0]);

            Org org = new Org();
            Form host = Ui.Host(org);
            DataGridView dgv = Ui.Get<DataGridView>(org, "dgv");
            // Adds the 二分店 branch, then selects its row and renames it to 三分店. The grid then holds
            // only the head office and the renamed branch.
            Save("二分店");
            Ui.Click(org, "btn_add");
            dgv.ClearSelection();
            dgv.Rows.Cast<DataGridViewRow>().Single(r => r.Cells["orgname"].Value.ToString() == "二分店").Selected = true;
            Save("三分店");
            Ui.Click(org, "btn_mod");
            Assert.Equal(new[] { "总店", "三分店" }, dgv.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["orgname"].Value.ToString()));
            Assert.Equal(new[] { "新增组织机构操作成功", "修改组织机构操作成功" }, Ui.Messages);
            host.Close();

            //会员查询在网络版显示机构列
            DB.ExecuteNonQuery("insert into member(member_no,member_name,org,MEMBER_GRADE_ID) values(?,?,?,?)", "M1", "张三", 1, 1);
            // MemberQuery fills its grid on a background thread, so WaitForGrid polls until a data
            // source is bound.
            host = Ui.Host(new BRITEVEX.Member.MemberQuery());
            dgv = Ui.WaitForGrid(host);
            Assert.True(dgv.Columns["机构"].Visible);
            // The member was inserted with org 1, and its row shows the head-office name.
            Assert.Equal("总店", dgv.Rows[0].Cells["机构"].Value);
            host.Close();
            //本机的库没有被动过
            Global.flag = "单机版";
            // Standalone mode is back on, so this query reads the local file. An empty result
            // shows the rename reached only the service.
            Assert.Empty(DB.GetSql("select * from sys_org where orgname='三分店'").Rows);
        }

        [Fact]
        public void SchemaProbesAndOneTransactionThatAFailingStatementUndoes()
        {
            // The probes run against the service's database. The false results show that a missing
            // table or view is reported rather than thrown.
            Assert.True(DB.GetTables("sys_org"));
            Assert.False(DB.GetTables("nothing"));
            Assert.True(DB.GetVIEW("v_operator"));
            Assert.False(DB.GetVIEW("nothing"));
            Assert.True(DB.checkField("sys_org", "orgname"));
            Assert.False(DB.checkField("sys_org", "nothing"));
            // Selecting from a missing table throws instead of returning an empty table.
            Assert.ThrowsAny<Exception>(() => DB.GetSql("select * from nothing"));

            // Each entry pairs an SQL string with its parameter array. The apostrophe in the name
            // must round-trip through the parameter.
            List<object[]> list = new List<object[]>
            {
                new object[] { "insert into sys_org(orgname) values(?)", new object[] { "O'Neil 店" } },
                new object[] { "insert into nothing(x) values(?)", new object[] { 1 } },
            };
            // The second statement fails, so the whole list throws. The check below shows the
            // first insert was rolled back as well.
            Assert.ThrowsAny<Exception>(() => DB.ExecuteNonQueryList(list));
            Assert.Empty(DB.GetSql("select * from sys_org where orgname=?", "O'Neil 店").Rows);
            list.RemoveAt(1);
            // Replaces the failing statement with an update that takes a DateTime parameter. The
            // value is read back further down and must be equal.
            list.Add(new object[] { "update sys_admin set servertime=? where admin_id=?", new object[] { new DateTime(2014, 3, 11, 9, 30, 0), "admin" } });
            DB.ExecuteNonQueryList(list);
            Assert.Single(DB.GetSql("select * from sys_org where orgname=?", "O'Neil 店").Rows);
            Assert.Equal(new DateTime(2014, 3, 11, 9, 30, 0), DB.GetSql("select servertime from sys_admin").Rows[0][0]);
            // None of these steps raised a message box.
            Assert.Empty(Ui.Messages);
        }

        [Fact]
        public void MemberPhotoIsUploadedToTheServerShownAndDeleted()
        {
            // A 4×4 PNG stands for the file picked in the dialog. The upload is expected under the
            // stub's Photo folder.
            string png = Path.Combine(folder, "选择的.png");
            using (Bitmap b = new Bitmap(4, 4))
                b.Save(png, ImageFormat.Png);
            string saved = Path.Combine(folder, "Photo", "M1.jpg");
            //照片管理“打开”选好文件后的上传
            Func.UploadPhoto("M1.jpg", png);
            // The upload is stored as M1.jpg even though its content is PNG.
            Assert.True(File.Exists(saved));
            //下载到一个文件夹：文件以原名存进该文件夹
            string got = Directory.CreateDirectory(Path.Combine(folder, "got")).FullName;
            // DownLoadFile2 takes a target folder and returns true on success. The byte compare
            // shows the file came back unchanged.
            Assert.True(Func.DownLoadFile2(Global.ServerUrl + "Photo/M1.jpg", got));
            Assert.Equal(File.ReadAllBytes(png), File.ReadAllBytes(Path.Combine(got, "M1.jpg")));
            bool shown = false, cleared = false;
            // This handler runs when the Photo dialog opens. It checks that the picture loaded,
            // answers Yes to the confirm box, deletes the picture, checks that it cleared, and
            // closes the dialog.
            Ui.On<BRITEVEX.Member.Photo>(f =>
            {
                shown = Ui.Get<PictureBox>(f, "pic").Image != null;
                Ui.Answer = DialogResult.Yes;
                Ui.Click(f, "btn_del");
                cleared = Ui.Get<PictureBox>(f, "pic").Image == null;
                f.Close();
            });
            using (Form f = new BRITEVEX.Member.Photo("M1"))
                f.ShowDialog();
            // After the delete, the file is also gone from the service's folder.
            Assert.Equal(new[] { true, true, false }, new[] { shown, cleared, File.Exists(saved) });
            // No copy was left in the program's local Photo folder either.
            Assert.False(File.Exists(Path.Combine(Application.StartupPath, "Photo", "M1.jpg")));
        }
    }
}
