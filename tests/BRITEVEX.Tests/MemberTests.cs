/*
 * Tests the member query screen's search, edit, password, transfer, number change, delete, photo,
 * import and export actions, and the redemption query. Each test gets a freshly upgraded database
 * seeded with M1 (balance 100, bonus 50) and M2 (balance and bonus 0). Dialogs are scripted
 * through On, which records each one so that Dispose frees it and then closes the main form.
 * Screens come from the main menu through Open, and file dialogs are answered by Pick, started
 * before the click that opens them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BRITEVEX.Member;
using Xunit;

namespace BRITEVEX.Tests
{
    //会员查询(查询、修改、密码、转账、换号、删除、照片、导入、导出)、积分兑换查询
    public class MemberTests : IDisposable
    {
        //弹出的对话框在测试结束时释放（Mono 的终结器释放对话框会出错）
        readonly List<Form> dialogs = new List<Form>();
        /// <summary>
        /// Set by Open; it stays null in a test that opens no screen, hence the ?. in Dispose.
        /// </summary>
        MainForm main;

        public MemberTests()
        {
            // xUnit builds a new instance for each test, so every test starts from these two
            // members of org 1 and grade 1.
            TestDb.Upgraded();
            DB.ExecuteNonQuery("insert into member(member_no,member_name,mobile,balance,bonus,org,MEMBER_GRADE_ID) values('M1','张三','13800000001',100,50,1,1),('M2','李四','13800000002',0,0,1,1)");
        }

        public void Dispose()
        {
            dialogs.ForEach(f => f.Dispose());
            main?.Close();
        }

        void On<T>(Action<T> act) where T : Form
        {
            // The dialog is recorded before the script runs, so it is still freed when an
            // assertion inside the script fails.
            Ui.On<T>(f => { dialogs.Add(f); act(f); });
        }

        //从主菜单打开界面；会员查询在后台线程取数后填表
        T Open<T>(string caption) where T : Control
        {
            main = new MainForm();
            main.Show();
            main.ShowForm(caption);
            T screen = (T)Ui.Get<Panel>(main, "pnl_Main").Controls[0];
            // Returns only once Ui.WaitForGrid is done, so tests can read the grid at once.
            Ui.WaitForGrid(screen);
            return screen;
        }

        //在接着弹出的打开文件对话框(Mono 的 CommonDialog+DialogForm)里填入文件名并打开
        static void Pick(string path)
        {
            //Mono 的文件对话框从桌面文件夹开始，没有它就停在那里
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
            // ShowDialog blocks the test, so this timer starts first; its ticks run in the
            // dialog's modal loop and poll every 30 ms for a visible DialogForm, returning until
            // one appears.
            System.Windows.Forms.Timer t = new System.Windows.Forms.Timer { Interval = 30 };
            t.Tick += (s, e) =>
            {
                Form d = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == "DialogForm");
                if (d == null)
                    return;
                // The timer is disposed on the first tick that finds the dialog, so the path is
                // typed and Open pressed only once.
                t.Dispose();
                // Only controls of exactly ComboBox type count and the second takes the path;
                // ElementAt throws if there are fewer than two.
                d.Controls.OfType<ComboBox>().Where(c => c.GetType() == typeof(ComboBox)).ElementAt(1).Text = path;
                d.Controls.OfType<Button>().First(b => b.Text == "Open").PerformClick();
            };
            t.Start();
        }

        static string Cell(string sql)
        {
            return DB.GetSql(sql).Rows[0][0].ToString();
        }

        [Fact]
        public void MemberFoundByBrowseNumberOrEmptyBoxEditedAndExported()
        {
            MemberQuery screen = Open<MemberQuery>("会员查询");
            Assert.Equal(new[] { "M1", "M2" }, Ui.Column(screen, "会员号", sorted: true));
            On<SelectMember>(f =>
            {
                // A search for 李 finds only M2 (李四); choosing it makes the next query on the
                // screen list only M2.
                Ui.Set(f, "txb_key", "李");
                Ui.Click(f, "btn_query");
                Assert.Equal(new[] { "M2" }, Ui.Column(f, "会员号"));
                Ui.Grid(f).Rows[0].Selected = true;
                Ui.Click(f, "btn_ok");
            });
            Ui.Click(screen, "btn_sm");
            Ui.Click(screen, "btn_query");
            Assert.Equal(new[] { "M2" }, Ui.Column(screen, "会员号"));
            // An unknown number gives the no-record message, and an empty number box lists both
            // members again.
            Ui.Set(screen, "txb_no", "M9");
            Ui.Click(screen, "btn_query");
            Assert.Equal(new[] { "没有满足条件的记录！" }, Ui.Messages);
            Ui.Set(screen, "txb_no", "");
            Ui.Click(screen, "btn_query");
            Assert.Equal(2, Ui.Grid(screen).Rows.Count);

            // A worker and an introducer of id 1 are set for M1; the check after saving shows
            // grade, worker and introducer all still 1.
            DB.ExecuteNonQuery("insert into b_worker(workname,type,org,state) values('赵六',1,1,true)");
            DB.ExecuteNonQuery("update member set worker=1,introduce=1 where member_no='M1'");
            Ui.Select(screen, "会员号", "M1");
            On<ModMember>(f =>
            {
                Assert.Equal("张三", Ui.Get<TextBox>(f, "txb_name").Text);
                Ui.Set(f, "txb_name", "张三丰");
                Ui.Get<ComboBox>(f, "cmb_sex").SelectedItem = "男";
                DateTimePicker dtp = Ui.Get<DateTimePicker>(f, "dtp_birthday");
                dtp.Checked = true;
                dtp.Value = new DateTime(1990, 5, 1);
                Ui.Click(f, "btn_Save");
            });
            Ui.DoubleClick(screen);
            Assert.Equal(new[] { "张三丰", "李四" }, Ui.Column(screen, "会员姓名", sorted: true));
            Assert.Equal("男|1990-05-01|1|1|1", Cell("select sex||'|'||birthday||'|'||MEMBER_GRADE_ID||'|'||worker||'|'||introduce from member where member_no='M1'"));

            string csv = Ui.ExportedCsv(screen);
            Assert.Contains("\"会员号\",\"会员姓名\"", csv);
            Assert.Contains("\"M1\",\"张三丰\"", csv);
        }

        [Fact]
        public void PasswordSetTwiceThenTransfersRefuseWrongPasswordAndOverdraft()
        {
            MemberQuery screen = Open<MemberQuery>("会员查询");
            Ui.Select(screen, "会员号", "M1");
            On<PwdSet>(f =>
            {
                Ui.Set(f, "txb_pwd", "123");
                Ui.Set(f, "txb_pwd2", "124");
                Ui.Click(f, "btn_Save");
                Ui.Set(f, "txb_pwd2", "123");
                Ui.Click(f, "btn_Save");
            });
            Ui.Click(screen, "btn_pwd");
            Assert.Equal(new[] { "两次输入的密码不一致！", "密码设置成功！" }, Ui.Messages);

            Ui.Answer = DialogResult.Yes;
            string[] said = new string[4];
            int n = 0;
            // Each case is type, amount, password: a wrong password is refused, 60 points exceed
            // M1's 50, then 30 points and 40 of card balance go through. Worked numbers: M1 ends
            // with 50 − 30 = 20 points and 100 − 40 = 60 balance, M2 with 30 and 40.
            foreach (string[] t in new[] { new[] { "积分", "30", "999" }, new[] { "积分", "60", "123" }, new[] { "积分", "30", "123" }, new[] { "卡内金额", "40", "123" } })
            {
                // Messages are cleared each round and only the last is kept, so said holds one
                // outcome per case.
                Ui.Messages.Clear();
                On<MemberTrans>(f =>
                {
                    Ui.Set(f, "txb_FromNo", "M1");
                    Ui.Set(f, "txb_ToNo", "M2");
                    Ui.Get<ComboBox>(f, "cmb_type").Text = t[0];
                    Ui.Set(f, "txb_num", t[1]);
                    Ui.Set(f, "txb_pwd", t[2]);
                    Ui.Click(f, "btn_Save");
                    // A refused transfer leaves the dialog open, so it is closed here; a dialog
                    // that is no longer visible is left alone.
                    if (f.Visible)
                        f.Close();
                });
                Ui.Click(screen, "btn_trans");
                said[n++] = Ui.Messages.Last();
            }
            Assert.Equal(new[] { "消费密码不正确！", "转出账户积分不足！", "转账成功！", "转账成功！" }, said);
            Assert.Equal("20.0|60.0|30.0|40.0", Cell("select a.bonus||'|'||a.balance||'|'||b.bonus||'|'||b.balance from member a, member b where a.member_no='M1' and b.member_no='M2'"));
        }

        [Fact]
        public void NumberChangeCarriesBusinessRowsWhichThenBlockDeletion()
        {
            // One charge row and one sale row for M1 are the business rows that must follow the
            // number change.
            DB.ExecuteNonQuery("insert into charge_history(MEMBER_NO) values('M1')");
            DB.ExecuteNonQuery("insert into s_salemain(saleno,member,org) values('S1','M1',1)");
            MemberQuery screen = Open<MemberQuery>("会员查询");
            Ui.Select(screen, "会员号", "M1");
            On<ChangeNo>(f =>
            {
                // M2 already exists and is refused; M8 is accepted, and both business rows then
                // carry M8.
                Ui.Set(f, "txb_newno", "M2");
                Ui.Click(f, "btn_Save");
                Ui.Set(f, "txb_newno", "M8");
                Ui.Click(f, "btn_Save");
            });
            Ui.Click(screen, "btn_lost");
            Assert.Equal(new[] { "该会员号已经存在！", "会员换号成功！" }, Ui.Messages);
            Assert.Equal(new[] { "M2", "M8" }, Ui.Column(screen, "会员号", sorted: true));
            Assert.Equal("M8|M8", Cell("select (select MEMBER_NO from charge_history)||'|'||(select member from s_salemain)"));

            Ui.Messages.Clear();
            Ui.Answer = DialogResult.Yes;
            // M8 still has business rows and is refused; M2 has none and is deleted, leaving only
            // M8.
            Ui.Select(screen, "会员号", "M8");
            Ui.Click(screen, "btn_del");
            Ui.Select(screen, "会员号", "M2");
            Ui.Click(screen, "btn_del");
            Assert.Equal("该会员存在业务记录，无法删除！", Ui.Messages[0]);
            Assert.Equal("会员删除成功！", Ui.Messages.Last());
            Assert.Equal(new[] { "M8" }, Ui.Column(screen, "会员号"));
        }

        [Fact]
        public void MembersImportedFromXlsxAndXlsRefusingNumbersThatExist()
        {
            MemberQuery screen = Open<MemberQuery>("会员查询");
            foreach (string file in new[] { "members.xlsx", "members.xls" })
            {
                On<Import>(f =>
                {
                    // The sample files lie in a data folder three levels above the program folder.
                    Pick(Path.Combine(Application.StartupPath, "../../../data", file));
                    Ui.Click(f, "btn_open");
                    Ui.Click(f, "btn_Save");
                    f.Close();
                });
                Ui.Click(screen, "btn_import");
            }
            // Each file adds two members; in the second, Y1 already exists, so it is skipped and
            // named on a second line of the message.
            Assert.Equal(new[] { "成功导入 2 个会员！", "成功导入 2 个会员！\r\n以下会员号已经存在，未导入：Y1" }, Ui.Messages);
            Ui.Click(screen, "btn_query");
            Assert.Equal(new[] { "M1", "M2", "X1", "X2", "Y1", "Y2" }, Ui.Column(screen, "会员号", sorted: true));
            Assert.Equal("王五|男|13800000003|1990-05-01|普通会员", Cell("select member_name||'|'||sex||'|'||mobile||'|'||birthday||'|'||GRADE_NAME from member a, member_grade b where a.MEMBER_GRADE_ID=b.MEMBER_GRADE_ID and member_no='Y1'"));
        }

        [Fact]
        public void PhotoStoredBesideTheProgramShownAndDeleted()
        {
            string png = Path.Combine(Path.GetTempPath(), "member-photo.png");
            using (Bitmap b = new Bitmap(4, 4))
                b.Save(png, ImageFormat.Png);
            // The stored copy is deleted first so that its existence later shows this run saved
            // it.
            string saved = Path.Combine(Application.StartupPath, "Photo", "M1.jpg");
            File.Delete(saved);
            MemberQuery screen = Open<MemberQuery>("会员查询");
            Ui.Select(screen, "会员号", "M1");
            bool stored = false, shown = false, cleared = false;
            On<Photo>(f =>
            {
                Pick(png);
                Ui.Click(f, "btn_open");
                stored = File.Exists(saved);
                shown = Ui.Get<PictureBox>(f, "pic").Image != null;
                Ui.Answer = DialogResult.Yes;
                Ui.Click(f, "btn_del");
                cleared = Ui.Get<PictureBox>(f, "pic").Image == null;
                f.Close();
            });
            Ui.Click(screen, "btn_photo");
            Assert.Equal(new[] { true, true, true, false }, new[] { stored, shown, cleared, File.Exists(saved) });
        }

        [Fact]
        public void RedemptionLineCancelledGivesPointsBackOnce()
        {
            // B2 (M2, org 2) is not listed; B1 redeemed 3 items of 10 points, 30 in all.
            DB.ExecuteNonQuery("insert into s_bonusmain(bonusno,member,bonus,bonustime,operator,org) values('B1','M1',30,'2024-01-02 10:00:00','admin',1),('B2','M2',5,'2024-01-03 10:00:00','admin',2)");
            DB.ExecuteNonQuery("insert into s_bonusdetail(bonusno,score,num,subscore) values('B1',10,3,30)");
            BonusQuery screen = Open<BonusQuery>("积分兑换查询");
            Assert.Equal(new[] { "B1" }, Ui.Column(screen, "兑换单号"));
            Ui.Answer = DialogResult.Yes;
            On<BonusDetail>(f =>
            {
                Ui.Grid(f).Rows[0].Selected = true;
                Ui.Click(f, "btn_cancel");
                Ui.Grid(f).Rows[0].Selected = true;
                Ui.Click(f, "btn_cancel");
                f.Close();
            });
            Ui.Select(screen, "兑换单号", "B1");
            Ui.DoubleClick(screen);
            // The first message is left out of the comparison. Worked numbers: cancelling the
            // 30-point line gives M1 50 + 30 = 80 points once, and the bill's redeemed points drop
            // to 0.
            Assert.Equal(new[] { "兑换记录注销成功！", "该兑换记录已经被注销！" }, Ui.Messages.Skip(1));
            Assert.Equal(new[] { "0" }, Ui.Column(screen, "兑换积分"));
            Assert.Equal("80", Cell("select bonus from member where member_no='M1'"));
        }

        [Fact]
        public void ButtonRightsFollowTheOperatorRoleAdminKeepsAll()
        {
            // Role 2 is granted only the number-change and photo buttons, and user op gets that
            // role before the screen opens.
            DB.ExecuteNonQuery("insert into b_role(roleid,rolename,btnfunc) values(2,'收银员','会员换号,照片管理')");
            DB.ExecuteNonQuery("insert into sys_admin(admin_id,admin_password,role,org) values('op','op',2,1)");
            Global.userno = "op";
            MemberQuery screen = Open<MemberQuery>("会员查询");
            Assert.Equal(new[] { true, true, false, false }, new[] { "btn_lost", "btn_photo", "btn_import", "btn_trans" }.Select(b => Ui.Get<Button>(screen, b).Enabled));
            // 会员 alone is refused for op even though the granted 会员换号 begins with it.
            Assert.False(Check.BtnFunc("会员"));
            // Global.userno is set back to admin, which passes the check for a right op lacks.
            Global.userno = "admin";
            Assert.True(Check.BtnFunc("会员导入"));
        }
    }
}
