/*
 * Starts a separate WeChat member service process, fills its member store with four rows, and
 * checks how the application merges those members into the local member table. WeChatService is an
 * xUnit class fixture, so one process and one store are created before the first WeChatTests test
 * and torn down after the last, and both tests share them. Each test adds three local members
 * through Members, triggers a sync through the startup path or Func.GetWeiXin, and compares Dump
 * snapshots of the table.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace BRITEVEX.Tests
{
    //微信会员服务替身 stubs/WeChat：本机 18931 端口，会员库在自己的临时目录
    public class WeChatService : IDisposable
    {
        public const string Url = "http://127.0.0.1:18931/Service";
        /// <summary>
        /// The process id in the folder name keeps each test run's store separate; Dispose deletes
        /// the folder.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "wechat-test-" + Process.GetCurrentProcess().Id);
        readonly Process service;

        public WeChatService()
        {
            Directory.CreateDirectory(folder);
            string exe = Path.GetFullPath(Path.Combine(Application.StartupPath, "../../../../../stubs/WeChat/bin/Debug/net48/WeChatService.exe"));
            // The port and the store folder are passed as arguments. Standard output is redirected
            // so the next line can read the service's first line.
            service = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" 18931 \"" + folder + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
            // ReadLine blocks until the service writes its first line, so seeding and the tests
            // only start once the process is running.
            Assert.StartsWith("WeChat member service", service.StandardOutput.ReadLine());
            //两位微信会员：一位手机号与本地会员相同，一位新会员；一位没填姓名（本地姓名不变），一位未绑定微信（wxno 为空，不同步）
            Process p = Process.Start(new ProcessStartInfo("sqlite3", "wechat.db") { WorkingDirectory = folder, UseShellExecute = false, RedirectStandardInput = true });
            // Columns go in table order: mobile, name, registration date, wxno, qrc. The third
            // value is what the first test later reads back as reg_date.
            p.StandardInput.Write("insert into member values('13800000001','张三','2024-01-05','wx1','q1');"
                + "insert into member values('13900000002','李四','2024-02-06','wx2','q2');"
                + "insert into member values('13600000004','','2024-03-07','wx4','q4');"
                + "insert into member values('13700000003','王五','2024-03-07','','q3');");
            // Closing standard input ends sqlite3's input so it can exit; without it WaitForExit
            // would wait for ever.
            p.StandardInput.Close();
            p.WaitForExit();
            Assert.Equal(0, p.ExitCode);
        }

        public void Dispose()
        {
            // Waiting for exit before deleting means the service no longer has the database file
            // in use when the folder is removed.
            service.Kill();
            service.WaitForExit();
            Directory.Delete(folder, true);
        }
    }

    public class WeChatTests : IClassFixture<WeChatService>
    {
        //本地会员 8001、8004、8003 与第一位、没填姓名的、未绑定的微信会员手机号相同
        static void Members()
        {
            // None of the three local rows has wxno or qrc yet, and all use org 1.
            TestDb.Upgraded();
            DB.ExecuteNonQuery("insert into member(member_no,member_name,mobile,org) values('8001','旧名','13800000001',1)");
            DB.ExecuteNonQuery("insert into member(member_no,member_name,mobile,org) values('8003','赵六','13700000003',1)");
            DB.ExecuteNonQuery("insert into member(member_no,member_name,mobile,org) values('8004','钱七','13600000004',1)");
        }

        static string Dump()
        {
            // Each row becomes "member_no,name,mobile,wxno,qrc" and rows are joined with "|" in
            // member_no order. Null columns print as empty text, which gives the ",," in 8003's
            // expected entry.
            return string.Join("|", DB.GetSql("select member_no,member_name,mobile,wxno,qrc from member order by member_no").Rows
                .Cast<DataRow>().Select(r => string.Join(",", r.ItemArray)));
        }

        [Fact]
        public void StartAddsNewWeChatMemberAndUpdatesKnownOneOnce()
        {
            Members();
            // Nothing reaches the service until an s_oem row holds its URL.
            DB.ExecuteNonQuery("insert into s_oem(logoname,url) values('',?)", WeChatService.Url);
            // Running the startup twice checks that the second run neither duplicates the new
            // member nor changes the others.
            for (int run = 0; run < 2; run++)
                new startup().PrintMsg(null);
            // Trace: the new service member gets its mobile as member_no. 8001 takes the service
            // name, wx1 and q1. 8003 stays untouched because its service row has no wxno. 8004
            // keeps its local name because the service name is empty, but it still gains wx4 and
            // q4.
            Assert.Equal("13900000002,李四,13900000002,wx2,q2|8001,张三,13800000001,wx1,q1|8003,赵六,13700000003,,|8004,钱七,13600000004,wx4,q4", Dump());
            Assert.Equal(new DateTime(2024, 2, 6), Convert.ToDateTime(DB.GetSql("select reg_date from member where member_no='13900000002'").Rows[0][0]));
            Assert.Empty(Ui.Messages);
        }

        [Fact]
        public void NoRowBlankUrlOrServiceDownChangeNothing()
        {
            Members();
            string before = Dump();
            // There are three cases in turn: no s_oem row, a blank URL, and a URL on a port where
            // nothing listens.
            Func.GetWeiXin();
            DB.ExecuteNonQuery("insert into s_oem(logoname,url) values('','')");
            Func.GetWeiXin();
            DB.ExecuteNonQuery("update s_oem set url='http://127.0.0.1:18939/Service'");
            // This confirms that the unreachable URL makes InvokeWebService return null rather
            // than throw, which is the path GetWeiXin meets.
            Assert.Null(WebServiceHelper.InvokeWebService("http://127.0.0.1:18939/Service", "GetDS", new object[] { "select * from member" }));
            Func.GetWeiXin();
            Assert.Equal(before, Dump());
        }
    }
}
