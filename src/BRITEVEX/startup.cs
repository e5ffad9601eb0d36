/*
 * Runs as the startup window. When it loads, it queues Program.InitApp on a thread-pool thread and
 * passes the form itself as the state object, so the window stays responsive while startup work
 * runs. PrintMsg brings the database up to date in a fixed order: a connectivity check for the
 * network edition, then version bookkeeping, then views, tables, columns and menu rows, each
 * guarded by an existence test. CloseForm stores a boolean in _Exit before closing, and callers
 * read it afterwards through Exit.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Collections;
using System.Data;

namespace BRITEVEX
{
	/// <summary>
	/// Small fixed-size window, centred on screen, with no control box, so the user cannot close it
	/// from the title bar while initialization runs.
	/// </summary>
	public class startup : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Only CloseForm changes this flag. If the form closes any other way, Exit still reports
		/// false.
		/// </summary>
		private bool _Exit = false;
		public System.Windows.Forms.Label lblMsg;

		public bool Exit
		{
			get
			{
				return _Exit;
			}
		}
		
		public startup()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The form is passed as the WaitCallback state, so InitApp receives this instance as its
		/// object argument. The Load handler returns at once instead of blocking the UI thread.
		/// </summary>
		private void startup_Load(object sender, System.EventArgs e)
		{
			ThreadPool.QueueUserWorkItem(new WaitCallback(Program.InitApp), this);
		}

	
		/// <summary>
		/// The msg argument is never read. Each schema change checks first whether the table, view,
		/// column or menu row already exists, so running the method again on an upgraded database
		/// adds nothing a second time.
		/// </summary>
		public void PrintMsg(object msg)
		{
			//查看是否删除组织机构管理菜单
			if (Global.flag == "网络版")
			{
				// An empty server time is treated as a failed connection. The user is told, and
				// the process ends with exit code 0, so the return after Environment.Exit is never
				// reached.
				if (DB.GetServerTime() == "")
				{
					MessageBox.Show("服务器连接出现问题，请检查网络", "提示");
					Environment.Exit(0);
					return;
				}

				// If the organization-management menu row is hidden with 'n', its visible value is
				// cleared to an empty string. Only the first returned row is inspected, but the
				// update applies to every row with that name.
				DataTable dt = DB.GetSql("select * from b_menu where menuname='组织机构管理'");
				if (dt.Rows.Count > 0)
				{
					if (dt.Rows[0]["visible"].ToString() == "n")
						DB.ExecuteNonQuery("update b_menu set visible='' where menuname='组织机构管理'");
				}
			}

			string sql;

			// S_Version has to exist before the read below; otherwise the select would fail on a
			// fresh database.
			if (DB.GetTables("S_Version") == false)
			{
				sql = "create table S_Version(recordid counter,version varchar(100),addtime datetime)";
				DB.ExecuteNonQuery(sql);
			}

			// Rows are sorted newest first by recordid, so row 0 holds the last recorded version.
			// If the table is empty, sVersion stays "0" and the upgrade block below runs.
			DataTable dtversion = DB.GetSql("select * from s_version order by recordid desc");
			string sVersion = "0";
			if (dtversion.Rows.Count == 0)
			{
				DB.ExecuteNonQuery("insert into s_version(version,addtime) values('" + Global.version + "','" + DateTime.Now.ToString() + "')");
			}
			else
			{
				sVersion = dtversion.Rows[0]["version"].ToString();

				// A row is added only when the stored version differs from Global.version, so
				// restarting the same build adds nothing. sVersion keeps the value read before
				// this insert, so upgrades are judged by what the database held before this run.
				if (dtversion.Rows[0]["version"].ToString() != Global.version)
				{
					DB.ExecuteNonQuery("insert into s_version(version,addtime) values('" + Global.version + "','" + DateTime.Now.ToString() + "')");
				}
			}

			// This view is created whatever the stored version is, unlike the objects in the block
			// below.
			if (DB.GetVIEW("v_product2") == false)
			{
				sql = "SELECT B_Class.ClassName, B_Product.ProductName, B_Product.Price, B_Product.Score, Reward, B_Product.Des, B_Class.ClassNo, B_Product.ProductNo, iif(B_Product.State=True,'可用','停用') AS State FROM B_Product LEFT JOIN B_Class ON B_Class.ClassNo=B_Product.ClassNo;";
				DB.ExecuteNonQuery("create  view v_product2  as " + sql);
			}
			
			// int.Parse throws if the stored version is not numeric. For example, a stored
			// "20131217" runs the block, "20131218" skips it, and an empty table (sVersion "0")
			// runs it.
			if (int.Parse(sVersion) <= 20131217)
			{
				#region 20131217

				if (Func.CheckMenu("事件管理") == false)
				{
					sql = "insert into b_menu(menuname,parentno,url,num) values('事件管理','28','Sys.Event',10)";
					DB.ExecuteNonQuery(sql);
				}
				if (DB.GetTables("O_Event") == false)
				{
					sql = "create table O_Event(recordid counter,startdate datetime,enddate datetime,title text,content text,addperson varchar(100),addtime datetime,log text,org int)";
					DB.ExecuteNonQuery(sql);
				}
				if (DB.GetTables("B_EventType") == false)
				{
					sql = "create table B_EventType(recordid counter,typename varchar(100),org int)";
					DB.ExecuteNonQuery(sql);
				}

				if (Func.CheckMenu("会员信息统计") == false)
				{
					sql = "insert into b_menu(menuname,parentno,url,num) values('会员信息统计','23','Statis.Member',20)";
					DB.ExecuteNonQuery(sql);
				}

				if (Func.CheckMenu("售卡信息统计") == false)
				{
					sql = "insert into b_menu(menuname,parentno,url,num) values('售卡信息统计','23','Statis.Card',21)";
					DB.ExecuteNonQuery(sql);
				}

				if (DB.checkField("member", "worker") == false)
					DB.addColumnToTable("member", "worker", "int");

				if (DB.checkField("s_bonusdetail", "modtime") == false)
					DB.addColumnToTable("s_bonusdetail", "modtime", "datetime");
				if (DB.checkField("s_bonusdetail", "modperson") == false)
					DB.addColumnToTable("s_bonusdetail", "modperson", "varchar(100)");
				if (DB.checkField("s_bonusdetail", "state") == false)
					DB.addColumnToTable("s_bonusdetail", "state", "varchar(100)");


				if (DB.checkField("CHARGE_HISTORY", "modtime") == false)
					DB.addColumnToTable("CHARGE_HISTORY", "modtime", "datetime");
				if (DB.checkField("CHARGE_HISTORY", "modperson") == false)
					DB.addColumnToTable("CHARGE_HISTORY", "modperson", "varchar(100)");

				if (DB.checkField("s_salemain", "Bonus") == false)
					DB.addColumnToTable("s_salemain", "Bonus", "varchar(100)");

				if (DB.checkField("SYS_INFO", "Bonus") == false)
					DB.addColumnToTable("SYS_INFO", "Bonus", "int");

				if (DB.GetTables("P_BuyMain") == false)
				{
					sql = "create table P_BuyMain(recordid counter,buyno varchar(100),worker int,buytime datetime,pay double,paytype varchar(50),supplier varchar(100),des text,addperson varchar(100),addtime datetime,org int)";
					DB.ExecuteNonQuery(sql);
				}
				if (DB.GetTables("P_Buydetail") == false)
				{
					sql = "create table P_BuyDetail(recordid counter,buyno varchar(100),product int,price double,num int,amount double,backnum int)";
					DB.ExecuteNonQuery(sql);
				}

				if (DB.checkField("SYS_INFO", "Email") == false)
					DB.addColumnToTable("SYS_INFO", "Email", "varchar(200)");

				if (DB.checkField("SYS_INFO", "printtype") == false)
					DB.addColumnToTable("SYS_INFO", "printtype", "int");

				if (DB.GetVIEW("v_membersleep") == false)
				{
					sql = "SELECT a.member, a.lasttime, datediff('m',a.lasttime,now()) AS sleepmonth FROM [select member,max(saletime) as lasttime from s_salemain group by member having member<>'' and member is not null]. AS a;";
					DB.ExecuteNonQuery("create  view v_membersleep as " + sql);
				}
				// The table and its six default rows are sent together through
				// ExecuteNonQueryList. Every row starts with State 0 and num 1.
				if (DB.GetTables("S_Print") == false)
				{
					sql = "create table S_Print(recordid counter,MenuName varchar(100),State int,num int)";

					string sql1 = "insert into s_print(MenuName,State,num) values('新增会员',0,1) ";
					string sql2 = "insert into s_print(MenuName,State,num) values('会员充值',0,1) ";
					string sql3 = "insert into s_print(MenuName,State,num) values('新增计次消费',0,1) ";
					string sql4 = "insert into s_print(MenuName,State,num) values('新增充次记录',0,1) ";
					string sql5 = "insert into s_print(MenuName,State,num) values('积分兑换',0,1) ";
					string sql6 = "insert into s_print(MenuName,State,num) values('销售收银',0,1) ";

					ArrayList ps = new ArrayList();
					ps.Add(sql);
					ps.Add(sql1);
					ps.Add(sql2);
					ps.Add(sql3);
					ps.Add(sql4);
					ps.Add(sql5);
					ps.Add(sql6);
					DB.ExecuteNonQueryList(ps);
				}
				if (Func.CheckMenu("积分赠送") == false)
				{
					sql = "insert into b_menu(menuname,parentno,url,num) values('积分赠送','2','Member.BonusGive',17)";
					DB.ExecuteNonQuery(sql);
				}
				if (DB.GetTables("M_Give") == false)
				{
					sql = "create table M_Give (recordid counter,memberno varchar(100),bonus int,des text,addperson varchar(100),addtime datetime,org int)";
					DB.ExecuteNonQuery(sql);
				}

				if (DB.GetVIEW("v_backmain") == false)
				{
					// Totals card and cash refunds for each sale number; backsum is the sum of
					// both columns for that sale.
					sql = "SELECT saleno, sum(cardback) AS cardsum, sum(cashback) AS cashsum, sum(cardback+cashback) AS backsum FROM s_backmain GROUP BY saleno";
					DB.ExecuteNonQuery("create  view v_backmain  as " + sql);
				}

				if (DB.GetVIEW("v_saledetail2") == false)
				{
					sql = "SELECT s_saledetail.recordid, s_saledetail.saleno, b_product.ProductName, s_saledetail.price, s_saledetail.num, s_saledetail.discount, s_saledetail.amount, b_worker.workname, s_salemain.saletime, s_salemain.org, s_saledetail.backnum ";
					sql += " FROM ((s_saledetail LEFT JOIN b_product ON s_saledetail.product = b_product.ProductNo) LEFT JOIN b_worker ON s_saledetail.worker = b_worker.workid) LEFT JOIN s_salemain ON s_saledetail.saleno = s_salemain.saleno;";
					DB.ExecuteNonQuery("create  view v_saledetail2  as " + sql);
				}


				if (DB.GetVIEW("v_salemain2") == false)
				{
					// A sale with an empty or null member counts as a walk-in sale; any other sale
					// is a member sale.
					sql = "SELECT s_salemain.recordid, s_salemain.saleno, iif(s_salemain.member='' or s_salemain.member is null,'散客消费','会员消费') AS saletype, s_salemain.saletime, s_salemain.member, MEMBER.MEMBER_NAME, s_salemain.operator, s_salemain.cardpay, s_salemain.cashpay, cardpay+cashpay AS pay, s_salemain.org, s_salemain.state ";
					sql += " FROM s_salemain LEFT JOIN MEMBER ON s_salemain.member=MEMBER.MEMBER_NO;";
					DB.ExecuteNonQuery("create  view v_salemain2  as " + sql);
				}

				if (DB.checkField("SYS_ADMIN", "recordid") == false)
					DB.addColumnToTable("SYS_ADMIN", "recordid", "Counter");

				if (DB.checkField("b_product", "code") == false)
					DB.addColumnToTable("b_product", "code", "varchar(50)");

				if (DB.checkField("b_product", "py") == false)
					DB.addColumnToTable("b_product", "py", "text");

				if (DB.checkField("member", "introduce") == false)
					DB.addColumnToTable("member", "introduce", "int");
				// If v_introduce2 exists it is dropped, so the definition below replaces any older
				// one each time this block runs.
				if (DB.GetVIEW("v_introduce2") == true)
					DB.ExecuteNonQuery("drop view v_introduce2");

				if (DB.GetVIEW("v_introduce2") == false)
				{
					// The worker table is joined twice under separate aliases: once for the
					// member's worker (saler) and once for the introducing worker (introduce).
					sql = " SELECT a.MEMBER_NO, a.member_name, b.workname as saler, c.workname as introduce,d.orgname FROM ((MEMBER a LEFT JOIN b_worker b ON a.worker = b.workid) LEFT JOIN b_worker c  ON a.introduce = c.workid) left join sys_org d on a.org=d.orgid";
					DB.ExecuteNonQuery("create  view v_introduce2 as " + sql);
				}

				if (DB.GetTables("P_InvTrans") == false)
				{
					sql = "create table P_InvTrans(recordid counter,productno int,type varchar(100),pin int,pout int,billno varchar(100),transdt datetime,des text,org int)";
					DB.ExecuteNonQuery(sql);
				}
				if (DB.checkField("SYS_INFO", "TestDate") == false)
					DB.addColumnToTable("SYS_INFO", "TestDate", "datetime");

				if (DB.GetVIEW("v_pinv") == false)
				{
					// The inner union adds a zero row for every product, so products with no stock
					// movements still show num 0. A product with movements of pin 10/pout 3 and
					// pin 0/pout 2 sums to 10-3+0-2+0 = 5.
					sql = "SELECT a.productno, sum(inv) AS num FROM [SELECT productno,pin-pout as inv from p_invtrans union all select productno,0 from b_product]. AS a GROUP BY a.productno;";
					DB.ExecuteNonQuery("create  view v_pinv as " + sql);
				}

				if (Func.CheckMenu("计次消费统计") == false)
				{
					sql = "insert into b_menu(menuname,parentno,url,num) values('计次消费统计','23','Statis.TimeConsumeSum',28)";
					DB.ExecuteNonQuery(sql);
				}

				if (DB.checkField("member", "wxno") == false)
					DB.addColumnToTable("member", "wxno", "varchar(200)");
				if (DB.checkField("member", "qrc") == false)
					DB.addColumnToTable("member", "qrc", "varchar(200)");

				// Here the column check is run against the V_Member view. If the view lacks qrc,
				// it is dropped and rebuilt with wxno and qrc added to its columns.
				if (DB.checkField("V_Member", "qrc") == false)
				{
					DB.ExecuteNonQuery("drop view V_Member");
					sql = "SELECT MEMBER.MEMBER_NO, MEMBER_GRADE.GRADE_NAME, MEMBER_GRADE.DISCOUNT_PERCENT, MEMBER.MEMBER_NAME, MEMBER.BALANCE, MEMBER.BONUS, MEMBER.SEX, MEMBER.MOBILE, MEMBER.TEL, MEMBER.IDENTITY_NO, MEMBER.BIRTHDAY, MEMBER.ADDRESS, MEMBER.COMPANY, MEMBER.REG_DATE, MEMBER.VALIDITY_DATE, MEMBER.org, MEMBER.MEMBER_STATE,member.wxno,member.qrc FROM MEMBER Left JOIN MEMBER_GRADE ON MEMBER.MEMBER_GRADE_ID = MEMBER_GRADE.MEMBER_GRADE_ID";
					DB.ExecuteNonQuery("create  view V_Member as " + sql);
				}

				if (DB.GetTables("S_OEM") == false)
				{
					sql = "create table S_OEM(recordid counter,logoname varchar(100),customname text,c1 text,c2 text,c3 text,c4 text,c5 text,c6 text,c7 text,c8 text,c9 text,url text)";
					DB.ExecuteNonQuery(sql);
				}
				if (DB.GetTables("P_InvCheck") == false)
				{
					sql = "create table P_InvCheck(recordid counter,billno varchar(100),product int,accountnum int,realnum int,changenum int,changetype varchar(50),addtime datetime,addperson varchar(50),warehouse varchar(100),position2 varchar(100),des text,org int)";
					DB.ExecuteNonQuery(sql);
				}

				if (DB.checkField("SYS_INFO", "defaultcard") == false)
					DB.addColumnToTable("SYS_INFO", "defaultcard", "varchar(100)");
				// This column is checked after P_BuyMain may have been created just above, so it
				// also ends up on databases where that table already existed without it.
				if (DB.checkField("P_BuyMain", "supplierid") == false)
					DB.addColumnToTable("P_BuyMain", "supplierid", "int");

				if (DB.GetTables("P_Supplier") == false)
				{
					sql = "create table P_Supplier(supplierid counter,suppliername varchar(200),address text,contact varchar(100),tel varchar(100),addtime datetime,addperson varchar(50),des text,org int)";
					DB.ExecuteNonQuery(sql);
				}
				if (DB.GetTables("wx_promote") == false)
				{
					sql = "create table wx_promote(recordid counter,promotename varchar(100),des text,memberlist text,org int)";
					DB.ExecuteNonQuery(sql);
				}
				if (DB.GetTables("wx_promotedetail") == false)
				{
					sql = "create table wx_promotedetail(recordid counter,promoteid int,member_no varchar(100),qrc varchar(100),addperson varchar(50),addtime datetime)";
					DB.ExecuteNonQuery(sql);
				}
				if (DB.GetTables("s_WxNews") == false)
				{
					sql = "CREATE TABLE s_WxNews(recordid counter,menu varchar(100),title varchar(200),source varchar(100),author varchar(100),content text,imgurl text,seq int,addtime datetime,addperson varchar(100),state varchar(100),des text)";
					DB.ExecuteNonQuery(sql);
				}
				if (DB.checkField("b_role", "btnfunc") == false)
					DB.addColumnToTable("b_role", "btnfunc", "text");
				#endregion
			}

			// m_trans is checked on every start, whatever the stored version, so databases past
			// the upgrade block still get it.
			if (DB.GetTables("m_trans") == false)
			{
				sql = "CREATE TABLE m_trans(recordid counter,memberfrom varchar(200),memberto varchar(200), transtype varchar(100),transnum double,des text,addtime datetime,addperson varchar(100))";
				DB.ExecuteNonQuery(sql);
			}
			// WeChat members are synced only in the standalone edition.
			if (Global.flag == "单机版")
				Func.GetWeiXin();
		}

		/// <summary>
		/// The value is converted with Convert.ToBoolean, so a bool, or a string such as "True",
		/// sets the flag, and null gives false. _Exit is set before Close so that Exit already
		/// holds the result once the window has closed.
		/// </summary>
		public void CloseForm(object o)
		{
			_Exit = Convert.ToBoolean(o);
			Close();
		}

		protected override void Dispose(bool disposing)
		{
			// Only the designer container is released here; base.Dispose still runs when disposing
			// is false.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// Layout for the splash window. The label starts hidden, and Load is wired to
		/// startup_Load, which is what starts initialization.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblMsg = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lblMsg
			// 
			this.lblMsg.BackColor = System.Drawing.Color.Transparent;
			this.lblMsg.Location = new System.Drawing.Point(67, 13);
			this.lblMsg.Name = "lblMsg";
			this.lblMsg.Size = new System.Drawing.Size(149, 12);
			this.lblMsg.TabIndex = 2;
			this.lblMsg.Visible = false;
			// 
			// startup
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.BackgroundImage = global::BRITEVEX.Properties.Resources.sysLog;
			this.ClientSize = new System.Drawing.Size(280, 30);
			this.ControlBox = false;
			this.Controls.Add(this.lblMsg);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "startup";
			this.ShowIcon = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "系统正在初始化......";
			this.Load += new System.EventHandler(this.startup_Load);
			this.ResumeLayout(false);

		}
		#endregion


	}
}
