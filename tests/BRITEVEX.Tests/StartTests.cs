/*
 * Tests standalone start-up, login, the main menu and toolbar, the organisation screen and the SQL
 * helpers in DB. StartTests builds a brand-new database and runs the splash twice. The other
 * classes start from TestDb.Upgraded. The UI tests queue dialog handlers through Ui before the
 * click that opens a dialog. They then read the recorded message-box texts.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BRITEVEX.Sys;
using Xunit;

namespace BRITEVEX.Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstStartUpgradesNewDatabaseAndSecondAddsNoVersionRow()
        {
            // New does not reset Ui, unlike Upgraded, so stale forms, handlers and messages are
            // cleared here first.
            Ui.Reset();
            TestDb.New();
            // The second run must find nothing left to upgrade, so s_version still holds a single
            // row afterwards.
            for (int run = 0; run < 2; run++)
            {
                startup splash = new startup();
                Application.Run(splash);
                Assert.True(splash.Exit);
            }
            Assert.True(DB.GetTables("m_trans") && DB.GetTables("P_InvTrans") && DB.GetTables("wx_promote"));
            Assert.True(DB.GetVIEW("v_pinv") && DB.GetVIEW("v_saledetail2") && DB.GetVIEW("V_Member"));
            Assert.True(DB.checkField("member", "qrc") && DB.checkField("b_role", "btnfunc") && DB.checkField("V_Member", "qrc"));
            DataTable dt = DB.GetSql("select version from s_version");
            Assert.Equal(new[] { Global.version }, dt.Rows.Cast<DataRow>().Select(r => r[0].ToString()));
            Assert.Empty(Ui.Messages);
        }
    }

    public class LoginTests
    {
        /// <summary>
        /// Shows the login form without making it modal, so the click returns and the caller can
        /// read DialogResult.
        /// </summary>
        static Login Open(string user, string pwd)
        {
            Login login = new Login();
            login.Show();
            Ui.Set(login, "txb_User", user);
            Ui.Set(login, "txb_Pwd", pwd);
            Ui.Click(login, "btn_Login");
            return login;
        }

        [Fact]
        public void GoodPasswordLogsInWrongOrEmptyIsRefused()
        {
            TestDb.Upgraded();
            // userno is cleared so the later check proves that the good login set it.
            Global.userno = "";
            // A wrong password and an empty user each get their own message. The dialog result
            // stays None and no log row is written.
            Login bad = Open("admin", "wrong");
            Open("", "");
            Assert.Equal(new[] { "操作员或密码错误", "请输入操作员" }, Ui.Messages);
            Assert.Equal(DialogResult.None, bad.DialogResult);
            Assert.Equal(0, DB.GetSql("select * from sys_userlog").Rows.Count);

            Login good = Open("admin", "admin");
            Assert.Equal(DialogResult.OK, good.DialogResult);
            Assert.Equal("admin", Global.userno);
            Assert.Equal("1", Global.orgid);
            // A successful login also marks the operator online with 1.
            Assert.Equal("1", DB.GetSql("select online from sys_admin where admin_id='admin'").Rows[0][0].ToString());
            Assert.Equal("登录", DB.GetSql("select logtype from sys_userlog where userno='admin'").Rows[0][0].ToString());
        }
    }

    public class MainFormTests
    {
        [Fact]
        public void MenuOpensScreenByCaptionAndClosingWritesExitLog()
        {
            TestDb.Upgraded();
            MainForm main = new MainForm();
            Global.mainform = main;
            main.Show();
            ToolStripItemCollection menu = main.MainMenuStrip.Items;
            menu.Cast<ToolStripItem>().Single(i => i.Text == "系统管理").PerformClick();
            //菜单下的工具栏(每次点菜单组都换成新的)上的按钮
            Func<ToolBarItem[]> buttons = () => main.Controls.Find("toolBar1", false).Single().Controls[0].Controls.Cast<ToolBarItem>().ToArray();
            Assert.Equal(new[] { "组织机构管理", "操作员管理" }, buttons().Select(b => b.Caption));
            //点工具栏按钮(其标签)打开界面
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(buttons()[0].Controls.OfType<Label>().Single(), new object[] { EventArgs.Empty });
            Assert.IsType<Org>(main.Controls.Find("pnl_Main", false)[0].Controls[0]);
            menu.Cast<ToolStripItem>().Single(i => i.Text == "基础档案").PerformClick();
            Assert.Equal(new[] { "商品档案", "员工档案", "会员类型" }, buttons().Select(b => b.Caption));
            //按钮连外边距放不下时不再添加，按钮都在一行上
            ToolBar bar = new ToolBar { Width = 5 * new ToolBarItem().Width + 10, ToolsItems = new ToolBarProperty() };
            for (int i = 0; i < 6; i++)
                bar.ToolsItems.ToolBarItemList.Add(new ToolBarItemProperty { Caption = "B" + i });
            bar.Generate();
            Assert.Single(bar.Controls[0].Controls.Cast<Control>().Select(c => c.Top).Distinct());

            main.Close();
            // No login ran here, so the only admin log row is the one written on close.
            Assert.Equal("退出", DB.GetSql("select logtype from sys_userlog where userno='admin'").Rows[0][0].ToString());
        }
    }

    public class OrgTests
    {
        /// <summary>
        /// A refused save leaves the dialog open, so exit clicks btn_Exit to close it.
        /// </summary>
        static void Save(string name, bool exit)
        {
            Ui.On<OrgAdd>(f =>
            {
                Ui.Set(f, "txb_OrgName", name);
                Ui.Click(f, "btn_Save");
                if (exit)
                    Ui.Click(f, "btn_Exit");
            });
        }

        [Fact]
        public void AddRefuseDuplicateAndRename()
        {
            TestDb.Upgraded();
            Org org = new Org();
            Form host = Ui.Host(org);
            DataGridView dgv = Ui.Get<DataGridView>(org, "dgv");

            Save("二分店", false);
            Ui.Click(org, "btn_add");
            Save("二分店", true);
            Ui.Click(org, "btn_add");
            Assert.Equal(new[] { "新增组织机构操作成功", "该组织机构名称已经存在" }, Ui.Messages);
            // After the duplicate is refused, exactly one row with that name remains.
            Assert.Single(DB.GetSql("select * from sys_org where orgname='二分店'").Rows);

            dgv.ClearSelection();
            dgv.Rows.Cast<DataGridViewRow>().Single(r => r.Cells["orgname"].Value.ToString() == "二分店").Selected = true;
            Save("三分店", false);
            Ui.Click(org, "btn_mod");
            Assert.Contains("三分店", dgv.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["orgname"].Value.ToString()));
            Assert.DoesNotContain("二分店", dgv.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["orgname"].Value.ToString()));
            host.Close();
        }
    }

    /// <summary>The Jet SQL forms the program relies on, run through DB as the program runs them.</summary>
    public class JetSqlTests
    {
        [Fact]
        public void SchemaProbesAndTransactionFailingMidwayLeavesNoRows()
        {
            TestDb.Upgraded();
            Assert.True(DB.GetTables("sys_org"));
            // v_pinv is a view. GetTables reports false for it while GetVIEW reports true, so the
            // two probes tell tables and views apart.
            Assert.False(DB.GetTables("v_pinv"));
            Assert.True(DB.GetVIEW("v_pinv"));
            Assert.False(DB.GetVIEW("nothing"));
            Assert.True(DB.checkField("sys_org", "orgname"));
            Assert.False(DB.checkField("sys_org", "nothing"));

            // Unlike the parameterised List<object[]> in the network tests, this form passes plain
            // SQL strings in an ArrayList.
            ArrayList list = new ArrayList { "insert into sys_org(orgname) values('半途')", "insert into nothing(x) values(1)" };
            Assert.ThrowsAny<Exception>(() => DB.ExecuteNonQueryList(list));
            // The failing second statement also undoes the first insert.
            Assert.Empty(DB.GetSql("select * from sys_org where orgname='半途'").Rows.Cast<DataRow>());
        }
    }
}
