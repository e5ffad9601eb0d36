/*
 * Lists members whose birthday (month and day, ignoring the year) falls in a chosen range, and
 * sends them an SMS greeting. On load the end date is set to tomorrow, or to today when tomorrow
 * is in the next year, and the query runs at once; the query button re-runs the same query. The
 * send button reads the SMS channel settings from sys_info, builds a batch from the grid's mobile
 * numbers for one of two providers, and writes one history row only if the send succeeds. Sending
 * uses whatever rows the last query put in the grid.
 */
using DevComponents.DotNetBar;
using System;
using System.Drawing;
using System.Data;
using System.Windows.Forms;

namespace BRITEVEX.SMS
{
    public class BirthAlert : UserControl
    {
        private System.ComponentModel.IContainer components = null;
        private Button btn_query;
        private DateTimePicker dtp_start;
        private Label label4;
        private Label label3;
        private DateTimePicker dtp_end;
        private GroupBox groupBox1;
        private DataGridView dgv;
        private GroupBox groupBox2;
        private TextBox txb_content;
        private Label label9;
        private GroupBox groupBox3;
        private ButtonX btn_name;
        private ButtonX btn_no;
        private Button btn_send;

        public BirthAlert()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            DataGridViewCellStyle headerStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle rowHeaderStyle = new DataGridViewCellStyle();
            btn_query = new Button();
            dtp_start = new DateTimePicker();
            label4 = new Label();
            label3 = new Label();
            dtp_end = new DateTimePicker();
            groupBox1 = new GroupBox();
            dgv = new DataGridView();
            groupBox2 = new GroupBox();
            txb_content = new TextBox();
            label9 = new Label();
            groupBox3 = new GroupBox();
            btn_name = new ButtonX();
            btn_no = new ButtonX();
            btn_send = new Button();
            groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dgv).BeginInit();
            groupBox2.SuspendLayout();
            groupBox3.SuspendLayout();
            SuspendLayout();
            // btn_query
            btn_query.BackColor = Color.FromArgb(192, 192, 255);
            btn_query.Location = new Point(429, 18);
            btn_query.Name = "btn_query";
            btn_query.Size = new Size(54, 25);
            btn_query.TabIndex = 19;
            btn_query.Text = "查询";
            btn_query.UseVisualStyleBackColor = false;
            btn_query.Click += new EventHandler(btn_query_Click);
            // dtp_start
            dtp_start.CalendarFont = new Font("宋体", 12f, FontStyle.Regular, GraphicsUnit.Point, (byte)134);
            dtp_start.CustomFormat = "MM月-dd日";
            dtp_start.Format = DateTimePickerFormat.Custom;
            dtp_start.Location = new Point(113, 20);
            dtp_start.Name = "dtp_start";
            dtp_start.Size = new Size(91, 21);
            dtp_start.TabIndex = 20;
            // label4
            label4.AutoSize = true;
            label4.Location = new Point(239, 26);
            label4.Name = "label4";
            label4.Size = new Size(65, 12);
            label4.TabIndex = 23;
            label4.Text = "结束日期：";
            // label3
            label3.AutoSize = true;
            label3.Location = new Point(50, 26);
            label3.Name = "label3";
            label3.Size = new Size(65, 12);
            label3.TabIndex = 22;
            label3.Text = "开始日期：";
            // dtp_end
            dtp_end.CalendarFont = new Font("宋体", 12f, FontStyle.Regular, GraphicsUnit.Point, (byte)134);
            dtp_end.CustomFormat = "MM月-dd日";
            dtp_end.Format = DateTimePickerFormat.Custom;
            dtp_end.Location = new Point(310, 20);
            dtp_end.Name = "dtp_end";
            dtp_end.Size = new Size(91, 21);
            dtp_end.TabIndex = 24;
            // groupBox1
            groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            groupBox1.Controls.Add(dgv);
            groupBox1.Location = new Point(15, 49);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(931, 230);
            groupBox1.TabIndex = 25;
            groupBox1.TabStop = false;
            groupBox1.Text = "会员列表";
            // dgv
            dgv.AllowUserToAddRows = false;
            dgv.BackgroundColor = SystemColors.ActiveCaptionText;
            headerStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            headerStyle.BackColor = Color.FromArgb(208, 215, 229);
            headerStyle.Font = new Font("宋体", 10.5f, FontStyle.Regular, GraphicsUnit.Point, (byte)134);
            headerStyle.ForeColor = SystemColors.WindowText;
            headerStyle.SelectionBackColor = SystemColors.Highlight;
            headerStyle.SelectionForeColor = SystemColors.HighlightText;
            headerStyle.WrapMode = DataGridViewTriState.True;
            dgv.ColumnHeadersDefaultCellStyle = headerStyle;
            dgv.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgv.Dock = DockStyle.Fill;
            dgv.EditMode = DataGridViewEditMode.EditProgrammatically;
            dgv.GridColor = Color.FromArgb(208, 215, 229);
            dgv.Location = new Point(3, 17);
            dgv.Name = "dgv";
            rowHeaderStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            rowHeaderStyle.BackColor = Color.FromArgb(208, 215, 229);
            rowHeaderStyle.Font = new Font("宋体", 10.5f, FontStyle.Regular, GraphicsUnit.Point, (byte)134);
            rowHeaderStyle.ForeColor = SystemColors.WindowText;
            rowHeaderStyle.SelectionBackColor = SystemColors.Highlight;
            rowHeaderStyle.SelectionForeColor = SystemColors.HighlightText;
            rowHeaderStyle.WrapMode = DataGridViewTriState.True;
            dgv.RowHeadersDefaultCellStyle = rowHeaderStyle;
            dgv.RowTemplate.Height = 23;
            dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgv.Size = new Size(925, 210);
            dgv.TabIndex = 4;
            // groupBox2
            groupBox2.Controls.Add(btn_send);
            groupBox2.Controls.Add(txb_content);
            groupBox2.Location = new Point(18, 287);
            groupBox2.Name = "groupBox2";
            groupBox2.Size = new Size(664, 220);
            groupBox2.TabIndex = 114;
            groupBox2.TabStop = false;
            groupBox2.Text = "发送内容";
            // txb_content
            txb_content.Dock = DockStyle.Top;
            txb_content.Location = new Point(3, 17);
            txb_content.Multiline = true;
            txb_content.Name = "txb_content";
            txb_content.Size = new Size(658, 157);
            txb_content.TabIndex = 2;
            txb_content.Text = "尊敬的会员：提前祝您生日快乐！";
            // label9
            label9.AutoSize = true;
            label9.BackColor = Color.Transparent;
            label9.ForeColor = Color.Green;
            label9.Location = new Point(715, 400);
            label9.Margin = new Padding(15, 3, 3, 15);
            label9.Name = "label9";
            label9.Size = new Size(251, 12);
            label9.TabIndex = 115;
            label9.Text = "短信变量（2个）：{会员卡号}  {会员姓名}  ";
            label9.Visible = false;
            // groupBox3
            groupBox3.Controls.Add(btn_name);
            groupBox3.Controls.Add(btn_no);
            groupBox3.Location = new Point(720, 319);
            groupBox3.Name = "groupBox3";
            groupBox3.Size = new Size(213, 66);
            groupBox3.TabIndex = 116;
            groupBox3.TabStop = false;
            groupBox3.Text = "变量添加";
            groupBox3.Visible = false;
            // btn_name
            btn_name.AccessibleRole = AccessibleRole.PushButton;
            btn_name.ColorTable = eButtonColor.BlueWithBackground;
            btn_name.Cursor = Cursors.Hand;
            btn_name.Location = new Point(125, 20);
            btn_name.Name = "btn_name";
            btn_name.Size = new Size(65, 24);
            btn_name.TabIndex = 7;
            btn_name.Text = "会员姓名";
            // btn_no
            btn_no.AccessibleRole = AccessibleRole.PushButton;
            btn_no.ColorTable = eButtonColor.BlueWithBackground;
            btn_no.Cursor = Cursors.Hand;
            btn_no.Location = new Point(20, 20);
            btn_no.Name = "btn_no";
            btn_no.Size = new Size(65, 24);
            btn_no.TabIndex = 5;
            btn_no.Text = "会员卡号";
            // btn_send
            btn_send.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            btn_send.Location = new Point(522, 185);
            btn_send.Name = "btn_send";
            btn_send.Size = new Size(112, 23);
            btn_send.TabIndex = 117;
            btn_send.Text = "发送祝福短信";
            btn_send.UseVisualStyleBackColor = true;
            btn_send.Click += new EventHandler(btn_send_Click);
            // BirthAlert
            AutoScaleDimensions = new SizeF(6f, 12f);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(groupBox3);
            Controls.Add(label9);
            Controls.Add(groupBox2);
            Controls.Add(groupBox1);
            Controls.Add(dtp_end);
            Controls.Add(btn_query);
            Controls.Add(dtp_start);
            Controls.Add(label4);
            Controls.Add(label3);
            Name = "BirthAlert";
            Size = new Size(966, 520);
            Load += new EventHandler(BirthAlert_Load);
            groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dgv).EndInit();
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            groupBox3.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        public void LoadDgv()
        {
            int startdate, enddate;
            // Month and day are packed as month*100+day, so March 5 becomes 305 and December 31
            // becomes 1231, and plain integer comparison then follows calendar order within a
            // year. Because the year is dropped, a range cannot wrap past December 31: start 1225
            // with end 105 gives start>end and is rejected below.
            startdate = dtp_start.Value.Date.Month * 100 + dtp_start.Value.Date.Day;

            enddate = dtp_end.Value.Date.Month * 100 + dtp_end.Value.Date.Day;
            if(startdate>enddate)
            {
                MessageBox.Show("开始日期不能大于结束日期","提示");
                return;
            }
            string sql = "select member_no as 会员号,member_name as 会员姓名,GRADE_NAME as 会员类型,sex as 性别,mobile as 手机号, ";
            // A birthday on 1900-01-01 is shown as blank, and the Year(birthday)>1900 filter below
            // leaves out any row whose birthday year is 1900 or earlier.
            sql += "iif(datediff('y',birthday,'1900-01-01')=0,'',birthday) as 出生日期,balance as 卡上余额,bonus as 总积分,reg_date as 注册日期,member_state as 状态 from member a left join MEMBER_GRADE b on a.MEMBER_GRADE_ID=b.MEMBER_GRADE_ID where 1=1";
            sql += " and Month(birthday)*100+Day(birthday)>=" + startdate.ToString() + " and Month(birthday)*100+Day(birthday)<=" + enddate.ToString();
            sql += " and Year(birthday)>1900 order by Month(birthday)*100+Day(birthday) asc";
            DataTable dt = DB.GetSql(sql);
            dgv.DataSource = dt;
            // The grid's columns take the Chinese aliases from the select, so renaming an alias
            // breaks this lookup and the 手机号 and 会员姓名 lookups used when sending.
            dgv.Columns["性别"].Width = 80;
            groupBox1.Text = "会员列表：" + dt.Rows.Count.ToString();
        }

        private void BirthAlert_Load(object sender, EventArgs e)
        {
            //12月31日的明天已到下一年，查询不跨年，结束日期就留在当天
            dtp_end.Value = DateTime.Now.AddDays(1).Year == DateTime.Now.Year ? DateTime.Now.AddDays(1) : DateTime.Now;
            LoadDgv();
        }

        private void btn_query_Click(object sender, EventArgs e)
        {
            LoadDgv();
        }

        private void btn_send_Click(object sender, EventArgs e)
        {
            // This guard also keeps the trailing-separator Substring calls below from running on
            // an empty string.
            if (dgv.RowCount == 0)
            {
                MessageBox.Show("没有短信收信人！", "提示");
                return;
            }
            if (txb_content.Text.Trim() == "")
            {
                MessageBox.Show("请输入发送短信的内容", "提示");
                return;
            }
            string s_phonenumber = "";
            bool isok = false;

            // Only the first sys_info row is read, and an empty table throws here.
            DataTable dtset = DB.GetSql("select sms_company_no,sms_accout,sms_password from sys_info");
            string userid = dtset.Rows[0]["sms_accout"].ToString();
            string pw = dtset.Rows[0]["sms_password"].ToString();
            string company = dtset.Rows[0]["sms_company_no"].ToString();
            if (company == "")
            {
                MessageBox.Show("请在系统管理--参数设置中 选择设置通道", "提示");
                return;
            }
            // This provider gets the numbers joined by spaces, with a trailing space left on the
            // end, and one shared text for all of them. Result codes 0 and 1 count as success, the
            // known negative codes each have their own message, and any other value is reported as
            // a network error.
            if (company == "sdk512688")
            {

                for (int i = 0; i < dgv.Rows.Count; i++)
                {
                    s_phonenumber = s_phonenumber + dgv.Rows[i].Cells["手机号"].Value.ToString() + " ";
                }
                int result;
                BRITEVEX.DuanXin.LinkWS link = new BRITEVEX.DuanXin.LinkWS();

                result = link.BatchSend(userid, pw, s_phonenumber, txb_content.Text.Trim(), null, null);
                if (result == 0)
                {
                    isok = true;
                    MessageBox.Show("发送成功进入审核阶段！", "提示");
                }
                else if (result == 1)
                {
                    isok = true;
                    MessageBox.Show("短信发送成功", "提示");
                }
                else if (result == -1)
                {
                    MessageBox.Show("账号未注册！", "提示");
                }
                else if (result == -2)
                {
                    MessageBox.Show("网络异常！", "提示");
                }
                else if (result == -3)
                {
                    MessageBox.Show("帐号或者密码错误！", "提示");
                }
                else if (result == -4)
                {
                    MessageBox.Show("手机号格式不对！", "提示");
                }
                else if (result == -5)
                {
                    MessageBox.Show("余额不足！", "提示");
                }
                else if (result == -6)
                {
                    MessageBox.Show("定时发送时间不是有效的时间格式！", "提示");
                }
                else
                {
                    MessageBox.Show("网络异常！", "提示");
                }

            }
            // The first provider's path sends the text as typed, which its history rows store.
            string content = company == "sdk512688" ? txb_content.Text.Trim() : "";
            // This provider gets the numbers joined by commas and one text per member, in the same
            // order, with {会员姓名} replaced by that member's name. For example, two rows give
            // "n1,n2" and "text1,text2" once the trailing commas are cut off.
            if (company == "sdk105")
            {

                for (int i = 0; i < dgv.Rows.Count; i++)
                {
                    s_phonenumber = s_phonenumber + dgv.Rows[i].Cells["手机号"].Value.ToString() + ",";
                    content = content + (txb_content.Text.Trim()).Replace("{会员姓名}", dgv.Rows[i].Cells["会员姓名"].Value.ToString()) + ",";
                }
                s_phonenumber = s_phonenumber.Substring(0, s_phonenumber.Length - 1);
                content = content.Substring(0, content.Length - 1);
                string str = BRITEVEX.SMS.SMS2.SendBatch2(userid, pw, s_phonenumber, content, "");
                // SendBatch2 returns "error" on failure; any other string is shown as the time the
                // send took.
                if (str == "error")
                {
                    isok = false;
                    MessageBox.Show("发送失败！", "提示");
                }
                else
                {
                    isok = true;
                    MessageBox.Show("发送成功！用时：" + str, "提示");
                }
            }

            // Any channel other than the two handled leaves isok false, so nothing is sent,
            // recorded or shown.
            if (isok)
            {
                string sql = "insert into SMS_SEND_HISTORY(site_no,RECEIVE_MOBILE_NO,SEND_DATETIME,MOBILE_NUM,SMS_CONTENT,SMS_TYPE,OPERATOR_ID,org) values(";
                // Doubling single quotes lets each value sit inside a quoted SQL literal.
                sql = sql + "'" + company.Replace("'", "''") + "',";
                sql = sql + "'" + s_phonenumber.Replace("'", "''") + "',";
                sql = sql + "'" + DateTime.Now.ToString() + "',";
                // MOBILE_NUM stores the number of grid rows, not the number of separate numbers in
                // the string.
                sql = sql + "" + (dgv.Rows.Count).ToString() + ",";
                 sql = sql + "'" + content.Replace("'", "''") + "',";
                sql += "'生日祝福短信',";
                 sql = sql + "'" + Global.userno + "',";
                sql = sql + "" + Global.orgid + ")";
                DB.ExecuteNonQuery(sql);
            }

        }
    }


}
