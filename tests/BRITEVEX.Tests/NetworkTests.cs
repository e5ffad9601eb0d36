using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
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
        readonly string folder = Path.Combine(Path.GetTempPath(), "smws-" + Guid.NewGuid().ToString("N"));
        readonly Process server;

        public NetworkTests()
        {
            TestDb.Upgraded();
            Global.ServerUrl = DB.GetURl();
            Directory.CreateDirectory(folder);
            string exe = Path.GetFullPath(Path.Combine(Application.StartupPath, "../../../../../stubs/SMWS/bin/Debug/net48/SMWS.exe"));
            server = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" 18081 \"" + folder + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
            server.BeginOutputReadLine();
            for (int i = 0; i < 100 && DB.GetServerTime() == ""; i++)
                Thread.Sleep(100);
            Global.flag = "网络版";
        }

        public void Dispose()
        {
            Global.flag = "单机版";
            Global.ServerUrl = "";
            server.Kill();
            server.WaitForExit();
            Directory.Delete(folder, true);
        }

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
            Assert.False(DB.GetTables("m_trans"));
            startup splash = new startup();
            Application.Run(splash);
            Assert.True(splash.Exit);
            Assert.True(DB.GetTables("m_trans") && DB.GetVIEW("v_product2") && DB.checkField("b_role", "btnfunc"));
            Assert.Equal(Global.version, DB.GetSql("select version from s_version").Rows[0][0]);

            Login login = new Login();
            login.Show();
            Ui.Set(login, "txb_User", "admin");
            Ui.Set(login, "txb_Pwd", "admin");
            Ui.Click(login, "btn_Login");
            Assert.Equal(DialogResult.OK, login.DialogResult);
            Assert.Equal("登录", DB.GetSql("select logtype from sys_userlog where userno=?", "admin").Rows[0][0]);

            Org org = new Org();
            Form host = Ui.Host(org);
            DataGridView dgv = Ui.Get<DataGridView>(org, "dgv");
            Save("二分店");
            Ui.Click(org, "btn_add");
            dgv.ClearSelection();
            dgv.Rows.Cast<DataGridViewRow>().Single(r => r.Cells["orgname"].Value.ToString() == "二分店").Selected = true;
            Save("三分店");
            Ui.Click(org, "btn_mod");
            Assert.Equal(new[] { "总店", "三分店" }, dgv.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["orgname"].Value.ToString()));
            Assert.Equal(new[] { "新增组织机构操作成功", "修改组织机构操作成功" }, Ui.Messages);
            host.Close();
            //本机的库没有被动过
            Global.flag = "单机版";
            Assert.Empty(DB.GetSql("select * from sys_org where orgname='三分店'").Rows);
        }

        [Fact]
        public void SchemaProbesAndOneTransactionThatAFailingStatementUndoes()
        {
            Assert.True(DB.GetTables("sys_org"));
            Assert.False(DB.GetTables("nothing"));
            Assert.True(DB.GetVIEW("v_operator"));
            Assert.False(DB.GetVIEW("nothing"));
            Assert.True(DB.checkField("sys_org", "orgname"));
            Assert.False(DB.checkField("sys_org", "nothing"));
            Assert.ThrowsAny<Exception>(() => DB.GetSql("select * from nothing"));

            List<object[]> list = new List<object[]>
            {
                new object[] { "insert into sys_org(orgname) values(?)", new object[] { "O'Neil 店" } },
                new object[] { "insert into nothing(x) values(?)", new object[] { 1 } },
            };
            Assert.ThrowsAny<Exception>(() => DB.ExecuteNonQueryList(list));
            Assert.Empty(DB.GetSql("select * from sys_org where orgname=?", "O'Neil 店").Rows);
            list.RemoveAt(1);
            list.Add(new object[] { "update sys_admin set servertime=? where admin_id=?", new object[] { new DateTime(2014, 3, 11, 9, 30, 0), "admin" } });
            DB.ExecuteNonQueryList(list);
            Assert.Single(DB.GetSql("select * from sys_org where orgname=?", "O'Neil 店").Rows);
            Assert.Equal(new DateTime(2014, 3, 11, 9, 30, 0), DB.GetSql("select servertime from sys_admin").Rows[0][0]);
            Assert.Empty(Ui.Messages);
        }

        [Fact]
        public void PhotoIsUploadedServedAndDeleted()
        {
            string src = Path.Combine(folder, "选择的.jpg");
            File.WriteAllBytes(src, new byte[] { 0xff, 0xd8, 1, 2 });
            Func.UploadPhoto("会员 1.jpg", src);
            Assert.True(File.Exists(Path.Combine(folder, "Photo", "会员 1.jpg")));
            Assert.Equal(new byte[] { 0xff, 0xd8, 1, 2 }, new WebClient().DownloadData(Global.ServerUrl + "Photo/会员 1.jpg"));
            DB.DelFile("Photo/会员 1.jpg");
            Assert.False(File.Exists(Path.Combine(folder, "Photo", "会员 1.jpg")));
        }
    }
}
