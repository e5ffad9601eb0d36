/*
 * Tests these standalone screens, each hosted in a form over a freshly restored database:
 * operators, returns query, stock-take, product sales totals, promotions and birthday list. Each
 * test seeds rows with DB.ExecuteNonQuery, then queues dialog handlers through the local On and
 * Save wrappers. It then clicks the button that opens the dialog. The asserts read grid cells,
 * message-box texts recorded by Ui and database rows. Every dialog caught through On goes into a
 * static list, and End disposes that list along with the host.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using BRITEVEX.Sale;
using BRITEVEX.SMS;
using BRITEVEX.Statis;
using BRITEVEX.Stock;
using BRITEVEX.Sys;
using BRITEVEX.WeiXin;
using Xunit;

namespace BRITEVEX.Tests
{
    //操作员、退货、库存、商品销售统计、微信活动、生日提醒
    public class OperationsTests
    {
        //弹出的对话框在测试结束时释放（Mono 的终结器释放对话框会出错）
        static readonly List<Form> dialogs = new List<Form>();

        /// <summary>
        /// Wraps Ui.On so that each dialog it handles is remembered for disposal in End.
        /// </summary>
        static void On<T>(Action<T> act) where T : Form
        {
            Ui.On<T>(f => { dialogs.Add(f); act(f); });
        }

        /// <summary>
        /// Each test must end with this call. Otherwise its dialogs stay in the shared list and are
        /// disposed by the next test.
        /// </summary>
        static void End(Form host)
        {
            dialogs.ForEach(f => f.Dispose());
            dialogs.Clear();
            host.Close();
        }

        //在对话框 T 里填入 字段=值，点保存；仍开着（被拒绝）时关掉
        static void Save<T>(params string[] fields) where T : Form
        {
            On<T>(f =>
            {
                // fields holds name and value pairs. An odd count makes fields[i + 1] throw
                // IndexOutOfRangeException.
                for (int i = 0; i < fields.Length; i += 2)
                    Ui.Set(f, fields[i], fields[i + 1]);
                Ui.Click(f, "btn_Save");
                if (f.Visible)
                    f.Close();
            });
        }

        /// <summary>
        /// Returns the date offset days from today, always at 10:00, as text. For example, Day(-5)
        /// is five days before today and Day(0) is today.
        /// </summary>
        static string Day(int offset)
        {
            return DateTime.Today.AddDays(offset).ToString("yyyy-MM-dd 10:00:00");
        }

        [Fact]
        public void OperatorAddDuplicateEditAndLoginLog()
        {
            TestDb.Upgraded();
            // Adds a worker so the operator dialog's worker list has a name to pick.
            DB.ExecuteNonQuery("insert into b_worker(workname,org,state) values('王五',1,1)");
            Operator screen = new Operator();
            Form host = Ui.Host(screen);
            Save<OperatorAdd>("txb_id", "op1", "txb_pwd", "111", "cmb_worker", "王五");
            Ui.Click(screen, "btn_add");
            // A second add with the same id is refused. The grid keeps just admin and op1.
            Save<OperatorAdd>("txb_id", "op1", "txb_pwd", "222");
            Ui.Click(screen, "btn_add");
            Assert.Equal(new[] { "新增操作员操作成功", "该账户已经存在" }, Ui.Messages);
            Assert.Equal(new[] { "admin", "op1" }, Ui.Column(screen, "admin_id"));
            Assert.Equal("王五", Ui.Column(screen, "workname")[1]);

            Ui.Select(screen, "admin_id", "op1");
            // Edits op1 with a new password and a blank worker. Convert.ToString turns a DBNull
            // worker into "", so both a null and an empty worker pass the check below.
            Save<OperatorAdd>("txb_pwd", "333", "cmb_worker", "");
            Ui.Click(screen, "btn_mod");
            DataTable dt = DB.GetSql("select admin_password,role,org,worker from sys_admin where admin_id='op1'");
            Assert.Equal(new[] { "333", "1", "1", "" }, dt.Rows[0].ItemArray.Select(Convert.ToString));

            // Adds one login row for op1 and one for admin. The log dialog returns only one row,
            // so it lists a single operator's log.
            DB.ExecuteNonQuery("insert into sys_userlog(userno,logtype,logtime) values('op1','登录',?)", DateTime.Now);
            DB.ExecuteNonQuery("insert into sys_userlog(userno,logtype,logtime) values('admin','登录',?)", DateTime.Now);
            string[] log = null;
            On<UserLog>(f => { log = Ui.Column(f, "logtype"); f.Close(); });
            Ui.Click(screen, "btn_log");
            Assert.Equal(new[] { "登录" }, log);
            End(host);
        }

        [Fact]
        public void ReturnsByDateAndNumberWithLinesAndExport()
        {
            TestDb.Upgraded();
            DB.ExecuteNonQuery("insert into b_product(ProductName) values('洗发水')");
            DB.ExecuteNonQuery("insert into member(member_no,member_name) values('M1','张三')");
            // S1 is a member sale from five days ago and S2 a walk-in sale from yesterday.
            DB.ExecuteNonQuery("insert into s_salemain(saleno,member,saletime,org) values('S1','M1',?,1),('S2','',?,1)", Day(-5), Day(-1));
            // B1 returns S1 five days ago. B2 and B3 both return S2 today, but B3 belongs to org
            // 2.
            DB.ExecuteNonQuery("insert into s_backmain(backno,saleno,backtime,cardback,cashback,org) values('B1','S1',?,5,3,1),('B2','S2',?,0,7,1),('B3','S2',?,0,1,2)", Day(-5), Day(0), Day(0));
            DB.ExecuteNonQuery("insert into s_backdetail(backno,saleno,product,price,num,amount) values('B1','S1',1,4,2,8)");
            BackQuery screen = new BackQuery();
            Form host = Ui.Host(screen);
            // With the default dates only today's returns of org 1 are listed, so the grid holds a
            // single S2 row.
            Assert.Equal(new[] { "S2" }, Ui.Column(screen, "saleno"));
            // The start date moves back ten days and the number filter "1" is applied, which
            // leaves only S1's return. It shows a member sale with 5.00 refunded to the card.
            Ui.Get<DateTimePicker>(screen, "dtp_start").Value = DateTime.Today.AddDays(-10);
            Ui.Set(screen, "txb_no", "1");
            Ui.Click(screen, "btn_query");
            Assert.Equal(new[] { "会员消费|张三|5.00" }, Ui.Grid(screen).Rows.Cast<DataGridViewRow>()
                .Select(r => r.Cells["saletype"].Value + "|" + r.Cells["member_name"].Value + "|" + r.Cells["cardback"].FormattedValue));

            string[] lines = null;
            // Double-clicking the selected row opens BackDetail with B1's single line: two of
            // product 1.
            On<BackDetail>(f => { lines = Ui.Grid(f).Rows.Cast<DataGridViewRow>().Select(r => r.Cells["productname"].Value + "×" + r.Cells["num"].Value).ToArray(); f.Close(); });
            Ui.Grid(screen).Rows[0].Selected = true;
            Ui.DoubleClick(screen);
            Assert.Equal(new[] { "洗发水×2" }, lines);

            // The export holds a header row and the member number and name for S1.
            string csv = Ui.ExportedCsv(screen);
            Assert.Contains("\"销售单号\",\"消费类型\"", csv);
            Assert.Contains("\"S1\",\"会员消费\",\"M1\",\"张三\"", csv);

            // A number that matches nothing is refused with "没有满足条件的记录！".
            Ui.Set(screen, "txb_no", "S9");
            Ui.Click(screen, "btn_query");
            Assert.Equal(new[] { "没有满足条件的记录！" }, Ui.Messages);
            End(host);
        }

        [Fact]
        public void StockTakeChangesStockAndShowsInTransactions()
        {
            TestDb.Upgraded();
            DB.ExecuteNonQuery("insert into b_product(ProductName) values('洗发水'),('护发素')");
            // Product 1 receives 10 in and 2 out, so its stock is 8; product 2 has no moves and
            // shows 0.
            DB.ExecuteNonQuery("insert into p_invtrans(productno,type,pin,pout) values(1,'采购入库',10,0),(1,'销售出库',0,2)");
            InvMain screen = new InvMain();
            Form host = Ui.Host(screen);
            Assert.Equal(new[] { "8", "0" }, Ui.Column(screen, "num"));

            Ui.Select(screen, "productname", "洗发水");
            // "x" is refused with a message and Save closes the dialog. Then 5 is accepted: stock
            // 8 becomes 5, a change of -3 recorded as 盘亏.
            Save<Stock.Check>("txb_real", "x");
            Ui.Click(screen, "btn_check");
            Save<Stock.Check>("txb_real", "5", "txb_des", "破损");
            Ui.Click(screen, "btn_check");
            Ui.Select(screen, "productname", "护发素");
            // Product 2 goes from 0 to 4, a change of +4 recorded as 盘盈.
            Save<Stock.Check>("txb_real", "4");
            Ui.Click(screen, "btn_check");
            Assert.Equal(new[] { "请输入正确的实盘数量", "盘点操作成功", "盘点操作成功" }, Ui.Messages);
            Assert.Equal(new[] { "5", "4" }, Ui.Column(screen, "num"));
            Assert.Equal(new[] { "8|5|-3|盘亏", "0|4|4|盘盈" }, DB.GetSql("select accountnum,realnum,changenum,changetype from p_invcheck order by recordid")
                .Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray)));

            string[] trans = null;
            // With product 1 selected, its moves are listed: the two seeded rows plus the
            // stock-take out of 3.
            On<InvTrans>(f => { trans = Ui.Grid(f).Rows.Cast<DataGridViewRow>().Select(r => r.Cells["type"].Value + "|" + r.Cells["pin"].Value + "|" + r.Cells["pout"].Value).ToArray(); f.Close(); });
            Ui.Select(screen, "productname", "洗发水");
            Ui.Click(screen, "btn_invtrans");
            Assert.Equal(3, trans.Length);
            Assert.Contains("库存盘点|0|3", trans);
            On<InvTrans>(f => { trans = Ui.Column(f, "ProductName"); f.Close(); });
            // With no row selected, every product's moves are listed: product 1's three plus
            // product 2's one, four in all.
            Ui.Grid(screen).ClearSelection();
            Ui.Click(screen, "btn_invtrans");
            Assert.Equal(4, trans.Length);
            End(host);
        }

        [Fact]
        public void ProductSaleTotalsNetOfReturnsAndTheirLines()
        {
            TestDb.Upgraded();
            DB.ExecuteNonQuery("insert into b_product(ProductName) values('洗发水'),('护发素')");
            // S1 and S4 are dated today, S2 yesterday and S3 twenty days ago, and S4 belongs to
            // org 2. With the start two days back, only S1 and S2 count.
            DB.ExecuteNonQuery("insert into s_salemain(saleno,saletime,org) values('S1',?,1),('S2',?,1),('S3',?,1),('S4',?,2)", Day(0), Day(-1), Day(-20), Day(0));
            DB.ExecuteNonQuery("insert into s_saledetail(saleno,product,price,num,discount,backnum) values('S1',1,10,5,0.9,1),('S2',2,20,2,1,0),('S2',1,10,1,1,0),('S3',1,10,9,1,0),('S4',1,10,9,1,0)");
            ProductSale screen = new ProductSale();
            Form host = Ui.Host(screen);
            Ui.Get<DateTimePicker>(screen, "dtp_start").Value = DateTime.Today.AddDays(-2);
            Ui.Click(screen, "btn_query");
            // 洗发水 on S1 sells 5 at 10 × 0.9 with one returned, giving 4 × 9 = 36. S2 adds 1 × 10,
            // so the totals are 5 and 46. 护发素 is 2 × 20 = 40, and the grand total is 86.
            Assert.Equal(new[] { "洗发水|5|46.00", "护发素|2|40.00", "合计：||86.00" }, Ui.Grid(screen).Rows.Cast<DataGridViewRow>()
                .Select(r => r.Cells["productname"].Value + "|" + r.Cells["num2"].Value + "|" + r.Cells["amount2"].FormattedValue));

            string[] lines = null;
            // Double-clicking a product lists the sales that contain it, S2 before S1.
            On<PSDetail>(f => { lines = Ui.Column(f, "saleno"); f.Close(); });
            Ui.Select(screen, "productname", "洗发水");
            Ui.DoubleClick(screen);
            Assert.Equal(new[] { "S2", "S1" }, lines);
            On<PSDetail>(f => { lines = Ui.Column(f, "saleno"); f.Close(); });
            // Double-clicking the total row lists every sale line in the range: S1's line and both
            // of S2's lines.
            Ui.Select(screen, "productname", "合计：");
            Ui.DoubleClick(screen);
            Assert.Equal(3, lines.Length);
            End(host);
        }

        [Fact]
        public void PromotionAddDuplicateAndRename()
        {
            TestDb.Upgraded();
            PromoteList screen = new PromoteList();
            Form host = Ui.Host(screen);
            Save<PromoteAdd>("txb_Name", "春节活动");
            Ui.Click(screen, "btn_add");
            // The same name is refused the second time. The rename then leaves only the new name
            // in the grid.
            Save<PromoteAdd>("txb_Name", "春节活动");
            Ui.Click(screen, "btn_add");
            Ui.Select(screen, "promotename", "春节活动");
            Save<PromoteAdd>("txb_Name", "元宵活动");
            Ui.Click(screen, "btn_mod");
            Assert.Equal(new[] { "新增活动操作成功", "该活动名称已经存在", "修改活动操作成功" }, Ui.Messages);
            Assert.Equal(new[] { "元宵活动" }, Ui.Column(screen, "promotename"));
            End(host);
        }

        [Fact]
        public void BirthdaysInRangeListedInvertedRangeRefused()
        {
            TestDb.Upgraded();
            // Two birthdays fall in the queried month in other years and one falls in the
            // following month. The member with year 1900 has a day inside the range but is not
            // listed.
            DB.ExecuteNonQuery("insert into member(member_no,member_name,birthday) values('1','甲','1990-03-05'),('2','乙','1985-03-20'),('3','丙','1990-04-01'),('4','丁','1900-03-10')");
            BirthAlert screen = new BirthAlert();
            Form host = Ui.Host(screen);
            Ui.Get<DateTimePicker>(screen, "dtp_start").Value = new DateTime(2020, 3, 1);
            Ui.Get<DateTimePicker>(screen, "dtp_end").Value = new DateTime(2020, 3, 31);
            Ui.Click(screen, "btn_query");
            Assert.Equal(new[] { "甲", "乙" }, Ui.Column(screen, "会员姓名"));
            // A start date after the end date is refused, and the grid keeps the previous two
            // rows.
            Ui.Get<DateTimePicker>(screen, "dtp_start").Value = new DateTime(2020, 4, 1);
            Ui.Click(screen, "btn_query");
            Assert.Equal(new[] { "开始日期不能大于结束日期" }, Ui.Messages);
            Assert.Equal(2, Ui.Grid(screen).RowCount);
            End(host);
        }
    }
}
