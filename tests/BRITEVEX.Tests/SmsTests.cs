/*
 * Sends birthday greetings through a stub SMS gateway process that IClassFixture shares across all
 * tests in the class. SmsGateway starts the stub from its build folder and waits for its listening
 * line. The stub writes each message it accepts to sent.txt, and Send deletes that file before
 * each attempt. Send also restores the database, sets the channel and credentials and adds two
 * members born today. It then queries, clicks send and returns the recorded message boxes joined
 * by '|'. The tests compare those messages with the gateway's record and with SMS_SEND_HISTORY.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BRITEVEX.SMS;
using Xunit;

namespace BRITEVEX.Tests
{
    //短信网关替身 stubs/SmsGateway：本机 18082 端口（本测试的 App.config 把 LinkWS、sdk105 指向它），帐号 8888 密码 secret
    public class SmsGateway : IDisposable
    {
        /// <summary>
        /// The stub runs in this folder, so its relative sent.txt is written here.
        /// </summary>
        public static readonly string Record = Path.GetFullPath(Path.Combine(Application.StartupPath, "../../../../../stubs/SmsGateway/bin/Debug/net48/sent.txt"));
        readonly Process gateway;

        public SmsGateway()
        {
            // Passes the port and the account:password pair. The working directory lets the
            // relative exe name resolve.
            gateway = Process.Start(new ProcessStartInfo("mono", "SmsGateway.exe 18082 8888:secret") { WorkingDirectory = Path.GetDirectoryName(Record), UseShellExecute = false, RedirectStandardOutput = true });
            // ReadLine blocks until the stub writes its first line. A stub that fails to start
            // fails this assertion.
            Assert.StartsWith("SmsGateway listening", gateway.StandardOutput.ReadLine());
        }

        public void Dispose()
        {
            gateway.Kill();
            gateway.WaitForExit();
        }
    }

    public class SmsTests : IClassFixture<SmsGateway>
    {
        //两位今天生日的会员；通道设为 company，在生日提醒里点 发送祝福短信，返回提示
        static string Send(string company, string password)
        {
            TestDb.Upgraded();
            // File.Delete does nothing when the file is absent, so every send starts with no
            // record.
            File.Delete(SmsGateway.Record);
            // The update has no where clause, so it sets the channel and credentials on every
            // sys_info row.
            DB.ExecuteNonQuery("update sys_info set sms_company_no=?,sms_accout=?,sms_password=?", company, "8888", password);
            // A fixed year with today's month and day puts both birthdays inside a range that ends
            // today.
            string birthday = "1990-" + DateTime.Today.ToString("MM-dd");
            DB.ExecuteNonQuery("insert into member(member_no,member_name,mobile,birthday,org) values('9001','张三','13800000001',?,1)", birthday);
            DB.ExecuteNonQuery("insert into member(member_no,member_name,mobile,birthday,org) values('9002','李四','13800000002',?,1)", birthday);
            BirthAlert screen = new BirthAlert();
            Form f = Ui.Host(screen);
            Ui.Get<DateTimePicker>(screen, "dtp_end").Value = DateTime.Today;
            Ui.Click(screen, "btn_query");
            // LinkWS sends this template unchanged to both numbers, while sdk105 replaces the
            // placeholder with each member's name.
            Ui.Set(screen, "txb_content", "{会员姓名}生日快乐");
            Ui.Click(screen, "btn_send");
            f.Close();
            return string.Join("|", Ui.Messages);
        }

        static DataTable History()
        {
            return DB.GetSql("select RECEIVE_MOBILE_NO,MOBILE_NUM,SMS_CONTENT from SMS_SEND_HISTORY");
        }

        //网关记下的每个号码与内容
        static string[] Sent()
        {
            // Drops everything up to and including the first tab on each line. For "a\tb\tc" the
            // result is "b\tc"; a line without a tab stays whole, because IndexOf returns -1.
            return File.ReadAllLines(SmsGateway.Record).Select(l => l.Substring(l.IndexOf('\t') + 1)).ToArray();
        }

        [Fact]
        public void LinkWsSendsGreetingToListedMembers()
        {
            Assert.Contains("短信发送成功", Send("sdk512688", "secret"));
            Assert.Equal(new[] { "13800000001\t{会员姓名}生日快乐", "13800000002\t{会员姓名}生日快乐" }, Sent());
            DataRow h = History().Rows.Cast<DataRow>().Single();
            // One history row covers the whole batch. The numbers are separated by spaces with a
            // trailing space, and the count is 2.
            Assert.Equal("13800000001 13800000002 ", h["RECEIVE_MOBILE_NO"]);
            Assert.Equal(2, Convert.ToInt32(h["MOBILE_NUM"]));
        }

        [Fact]
        public void Sdk105SendsEachMemberHisOwnName()
        {
            Assert.Contains("发送成功！用时：", Send("sdk105", "secret"));
            Assert.Equal(new[] { "13800000001\t张三生日快乐", "13800000002\t李四生日快乐" }, Sent());
            DataRow h = History().Rows.Cast<DataRow>().Single();
            // sdk105 also writes a single row, with the numbers and the contents each joined by
            // commas.
            Assert.Equal("13800000001,13800000002", h["RECEIVE_MOBILE_NO"]);
            Assert.Equal("张三生日快乐,李四生日快乐", h["SMS_CONTENT"]);
        }

        [Fact]
        public void RefusedSendWritesNoHistory()
        {
            Assert.Contains("帐号或者密码错误！", Send("sdk512688", "wrong"));
            // A refused send adds no history row and leaves the gateway's record absent. An empty
            // channel gets the set-up prompt instead.
            Assert.Empty(History().Rows);
            Assert.Contains("发送失败！", Send("sdk105", "wrong"));
            Assert.Empty(History().Rows);
            Assert.False(File.Exists(SmsGateway.Record));
            Assert.Contains("请在系统管理--参数设置中 选择设置通道", Send("", "secret"));
            Assert.Empty(History().Rows);
        }

        //sdk105 的密钥：帐号+密码的 MD5，32 位大写十六进制（RFC 1321 的 "abc"）
        [Fact]
        public void Sdk105KeyIsUppercaseMd5()
        {
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", SMS2.getMD5("abc"));
        }
    }
}
