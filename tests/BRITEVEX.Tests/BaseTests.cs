/*
 * Drives the product, worker and member-type screens through their dialogs and checks the
 * messages, grid rows and stored rows, and also checks the pinyin initials and handset check
 * directly. Each screen test starts from TestDb.Upgraded() and opens its screen from the main menu
 * caption. Each test hands Ui.On the script for a dialog before the click that opens it.
 * Ui.Messages builds up over a whole test, so the final message asserts list every message in
 * order.
 */
using System;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using BRITEVEX.Base;
using Xunit;

namespace BRITEVEX.Tests
{
    public class BaseTests
    {
        //从主菜单打开界面
        static T Open<T>(string caption) where T : Control
        {
            // A fresh MainForm opens the screen by caption and pumps messages once; the screen is
            // the first control of pnl_Main, and the cast throws if it is not a T.
            MainForm main = new MainForm();
            main.Show();
            main.ShowForm(caption);
            Application.DoEvents();
            return (T)Ui.Get<Panel>(main, "pnl_Main").Controls[0];
        }

        //离开输入框(触发其 Leave 处理)
        static void Leave(Control root, string name)
        {
            // OnLeave is protected, so it is called through reflection; it raises the box's Leave
            // event and runs the form's Leave handler without giving the box real focus.
            typeof(Control).GetMethod("OnLeave", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Ui.Get<Control>(root, name), new object[] { EventArgs.Empty });
        }

        static void Select(DataGridView dgv, int row)
        {
            dgv.ClearSelection();
            dgv.Rows[row].Selected = true;
        }

        static string Cell(string sql, params object[] args)
        {
            // The args fill the ? placeholders in order; a query with no rows throws, and a
            // database null comes back as an empty string.
            return DB.GetSql(sql, args).Rows[0][0].ToString();
        }

        [Fact]
        public void ProductAddedUnderSubClassEditedAndRefusedWhenDuplicateOrEmpty()
        {
            TestDb.Upgraded();
            Product screen = Open<Product>("商品档案");
            TreeView tree = Ui.Get<TreeView>(screen, "treeView1");
            DataGridView dgv = Ui.Get<DataGridView>(screen, "dgv");
            tree.SelectedNode = tree.Nodes[0].Nodes[0];
            string py = null;
            Ui.On<AddProduct>(f =>
            {
                Ui.Set(f, "txb_Name", "洗剪吹");
                py = Ui.Get<TextBox>(f, "txb_py").Text;
                Ui.Set(f, "txb_Price", "40");
                Ui.Set(f, "txb_reward", "5");
                Ui.Click(f, "btn_Save");
                f.Close();
            });
            Ui.Click(screen, "btn_add");
            // The pinyin box fills itself from the name: 洗剪吹 gives XJC, and the product is saved
            // under the chosen sub-class as 01-01.
            Assert.Equal("XJC", py);
            Assert.Equal("01-01", Cell("select ClassNo from b_product where ProductName=?", "洗剪吹"));
            // The second top class shows no rows while the first shows the product, so a top class
            // also lists its sub-classes' products.
            tree.SelectedNode = tree.Nodes[1];
            Assert.Equal(0, dgv.Rows.Count);
            tree.SelectedNode = tree.Nodes[0];
            Assert.Equal(1, dgv.Rows.Count);

            string rate = null, reward = null, rate2 = null;
            Select(dgv, 0);
            Ui.On<AddProduct>(f =>
            {
                rate = Ui.Get<TextBox>(f, "txb_rate").Text;
                Ui.Set(f, "txb_Price", "80");
                Leave(f, "txb_Price");
                reward = Ui.Get<TextBox>(f, "txb_reward").Text;
                Ui.Set(f, "txb_reward", "20");
                Leave(f, "txb_reward");
                rate2 = Ui.Get<TextBox>(f, "txb_rate").Text;
                Ui.Click(f, "btn_Save");
                f.Close();
            });
            Ui.Click(screen, "btn_mod");
            // Worked numbers: price 40 and reward 5 give a rate of 5/40 = 12.50; raising the price
            // to 80 keeps that rate, so the reward becomes 80 × 12.5% = 10.00; a reward of 20 then
            // gives 20/80 = 25.00.
            Assert.Equal(new[] { "12.50", "10.00", "25.00" }, new[] { rate, reward, rate2 });
            Assert.Equal(new object[] { 80.0, 20.0 }, DB.GetSql("select Price,reward from b_product").Rows[0].ItemArray);

            string alarm = null;
            tree.SelectedNode = tree.Nodes[0].Nodes[0];
            // An empty name, the existing name and the existing name with a trailing space are all
            // refused in the same class, so the name is trimmed before the duplicate check, and
            // the count of 1 shows none was saved.
            Ui.On<AddProduct>(f =>
            {
                Ui.Set(f, "txb_Price", "1");
                Ui.Set(f, "txb_reward", "0");
                Ui.Set(f, "txb_Name", "");
                Ui.Click(f, "btn_Save");
                Ui.Set(f, "txb_Name", "洗剪吹");
                Ui.Click(f, "btn_Save");
                Ui.Set(f, "txb_Name", "洗剪吹 ");
                Ui.Click(f, "btn_Save");
                Ui.On<SelectClass>(s =>
                {
                    TreeView t = Ui.Get<TreeView>(s, "treeView1");
                    t.SelectedNode = t.Nodes[1];
                    Ui.Click(s, "btn_ok");
                });
                Ui.Click(f, "btn_Select");
                alarm = Ui.Get<Label>(f, "label_alarm").Text;
                Ui.Click(f, "btn_Exit");
            });
            Ui.Click(screen, "btn_add");
            Assert.Equal(new[] { "添加成功！", "修改成功！", "商品名称不能为空！", "该类别下已存在商品:洗剪吹", "该类别下已存在商品:洗剪吹" }, Ui.Messages);
            Assert.Equal("", alarm);
            Assert.Equal("1", Cell("select count(*) from b_product"));
        }

        [Fact]
        public void RateAndRewardAreZeroWhenPriceIsZeroOrEmpty()
        {
            // The dialog is built directly with no main form; a price of 0, and then an empty
            // price, give 0 for both rate and reward instead of dividing by the price.
            AddProduct f = new AddProduct("", null, "");
            Ui.Set(f, "txb_Price", "0");
            Ui.Set(f, "txb_reward", "5");
            f.CountRate();
            Assert.Equal("0|0", Ui.Get<TextBox>(f, "txb_rate").Text + "|" + Ui.Get<TextBox>(f, "txb_reward").Text);
            Ui.Set(f, "txb_Price", "");
            Ui.Set(f, "txb_rate", "10");
            f.CountReward();
            Assert.Equal("0|0", Ui.Get<TextBox>(f, "txb_rate").Text + "|" + Ui.Get<TextBox>(f, "txb_reward").Text);
        }

        [Fact]
        public void WorkerAddedAndEditedRefusedBadMobileAndDuplicateName()
        {
            TestDb.Upgraded();
            // The org 2 worker is left out of the grid, which ends with one row, and the new
            // worker is stored with org 1.
            DB.ExecuteNonQuery("insert into b_worker(workname,type,mobile,org) values('别店员工',1,'',2)");
            Worker screen = Open<Worker>("员工档案");
            DataGridView dgv = Ui.Get<DataGridView>(screen, "dgv");
            Ui.On<AddWorker>(f =>
            {
                Ui.Set(f, "txb_Name", "张三");
                // A 10-digit number starting with 2 is refused; the 11-digit one is then saved in
                // the same dialog.
                Ui.Set(f, "txb_mobile", "2380013800");
                Ui.Click(f, "btn_Save");
                Ui.Set(f, "txb_mobile", "13800138000");
                Ui.Click(f, "btn_Save");
                f.Close();
            });
            Ui.Click(screen, "btn_add");
            Ui.On<AddWorker>(f =>
            {
                Ui.Set(f, "txb_Name", "张三");
                Ui.Click(f, "btn_Save");
                Ui.Click(f, "btn_Exit");
            });
            Ui.Click(screen, "btn_add");
            Assert.Equal(1, dgv.Rows.Count);

            string name = null;
            Select(dgv, 0);
            Ui.On<AddWorker>(f =>
            {
                name = Ui.Get<TextBox>(f, "txb_Name").Text;
                Ui.Set(f, "txb_mobile", "13900139000");
                Ui.Click(f, "btn_Save");
                f.Close();
            });
            Ui.Click(screen, "btn_mod");
            Assert.Equal("张三", name);
            Assert.Equal(new[] { "输入的不是有效的手机号", "添加成功！", "该员工姓名已存在", "修改成功！" }, Ui.Messages);
            Assert.Equal("13900139000", dgv.Rows[0].Cells["mobile"].Value);
            Assert.Equal("1", Cell("select org from b_worker where workname=?", "张三"));
        }

        [Fact]
        public void MemberTypeAddedRefusedDiscountAboveOne()
        {
            TestDb.Upgraded();
            BRITEVEX.Base.Type screen = Open<BRITEVEX.Base.Type>("会员类型");
            DataGridView dgv = Ui.Get<DataGridView>(screen, "dgv");
            Ui.On<TypeAdd>(f =>
            {
                Ui.Set(f, "txb_Name", "金卡");
                // 1.5 is refused and 0.8 saved; the later edit of the new type, found at grid row
                // 1, shows in the grid as 0.9.
                Ui.Set(f, "txb_discount", "1.5");
                Ui.Click(f, "btn_Save");
                Ui.Set(f, "txb_discount", "0.8");
                Ui.Click(f, "btn_Save");
                f.Close();
            });
            Ui.Click(screen, "btn_add");
            Select(dgv, 1);
            Ui.On<TypeAdd>(f =>
            {
                Ui.Set(f, "txb_discount", "0.9");
                Ui.Click(f, "btn_Save");
                f.Close();
            });
            Ui.Click(screen, "btn_mod");
            Assert.Equal(new[] { "折扣比率应不大于1！", "新增会员类型成功", "修改会员类型成功" }, Ui.Messages);
            Assert.Equal("0.9", dgv.Rows[1].Cells["DISCOUNT_PERCENT"].Value.ToString());
        }

        [Fact]
        public void PinyinInitialsAndHandsetCheck()
        {
            // Each Chinese character becomes the capital of its pinyin initial, while the space,
            // latin letters, digits and 亍 come through unchanged.
            Assert.Equal("ABCDEFGHJKLMNOPQRSTWXYZ a1亍", HzPy.Convert("啊芭擦搭蛾发噶哈击喀垃妈拿哦啪期然撒塌挖昔压匝 a1亍"));
            Assert.Equal("ABCZ", HzPy.Convert("澳怖错座"));
            Assert.True(Check.IsHandset("13800138000"));
            // The refused cases are an empty string, a leading 2, 10 digits, 12 digits and a
            // letter in place of a digit.
            foreach (string s in new[] { "", "23800138000", "1380013800", "138001380001", "1380013800a" })
                Assert.False(Check.IsHandset(s), s);
        }
    }
}
