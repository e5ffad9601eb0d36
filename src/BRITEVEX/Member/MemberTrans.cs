/*
 * Moves a whole-number amount of either bonus points or card balance from one member card to
 * another. On load, the form takes a snapshot of the member table and uses it to show the names
 * that match the typed card numbers. The save handler re-reads the table and checks, in order, the
 * source card, the target card, the password, the amount format and the available funds, stopping
 * at the first failure. After the user confirms, it sends one log insert and two update statements
 * together to DB.ExecuteNonQueryList, then asks the owning MemberQuery to reload and closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Data.SqlClient;

namespace BRITEVEX.Member
{
    public class MemberTrans : Form
    {
        /// <summary>
        /// The owning query form, kept only so that a successful save can call its LoadDgv.
        /// </summary>
        MemberQuery parent;
        public MemberTrans(MemberQuery p1)
        {
            parent = p1;
            InitializeComponent();
        }
        /// <summary>
        /// Snapshot of the member table, taken once in Load. The name lookups read only this copy,
        /// so a member added after the form opened shows no name here, though Save still finds it.
        /// </summary>
        DataTable dt_member;
        private void MemberTrans_Load(object sender, EventArgs e)
        {
            dt_member = DB.GetSql("select * from member");
        }

        /// <summary>
        /// Doubles each single quote so the text can sit inside a quoted literal. This works both
        /// in SQL sent to DB and in DataTable.Select filters, which use the same escape. Null
        /// becomes an empty literal. Example: O'Neil becomes O''Neil.
        /// </summary>
        private static string SqlText(string s)
        {
            return s == null ? "" : s.Replace("'", "''");
        }

        /// <summary>
        /// True only for a non-empty run of ASCII digits 0-9: "007" passes, while "12.5", "-3" and
        /// "" fail. Save relies on this because the amount is placed unquoted into the SQL.
        /// </summary>
        private static bool IsAmount(string s)
        {
            if (string.IsNullOrEmpty(s)) return false;
            foreach (char c in s)
            {
                if (c < '0' || c > '9') return false;
            }
            return true;
        }

        /// <summary>
        /// After the picker closes, whatever it puts into txb_FromNo raises TextChanged, which
        /// fills in the name.
        /// </summary>
        private void btn_sm_Click(object sender, EventArgs e)
        {
            SelectMember selectForm = new SelectMember(txb_FromNo, "1");
            selectForm.ShowDialog();
            selectForm.Dispose();
            txb_FromNo.Focus();
        }

        private void btn_sm2_Click(object sender, EventArgs e)
        {
            SelectMember selectForm = new SelectMember(txb_ToNo,"1");
            selectForm.ShowDialog();
            selectForm.Dispose();
            txb_ToNo.Focus();
        }

        private void btn_Exit_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Looks for an exact match on member_no within the snapshot. With no match or an empty box
        /// the name is cleared, so a stale name never stays beside a changed number.
        /// </summary>
        private void txb_FromNo_TextChanged(object sender, EventArgs e)
        {
            if (((TextBox)sender).Text == "")
            {
                txb_FromName.Text = "";
            }
            else
            {
                DataRow[] rows = dt_member.Select("member_no='" + SqlText(((TextBox)sender).Text) + "'");
                if (rows.Length > 0)
                { txb_FromName.Text = rows[0]["member_name"].ToString(); }
                else { txb_FromName.Text = ""; }
            }
        }

        private void txb_ToNo_TextChanged(object sender, EventArgs e)
        {
            if (((TextBox)sender).Text == "")
            {
                txb_ToName.Text = "";
            }
            else
            {
                DataRow[] rows = dt_member.Select("member_no='" + SqlText(((TextBox)sender).Text) + "'");
                if (rows.Length > 0)
                { txb_ToName.Text = rows[0]["member_name"].ToString(); }
                else { txb_ToName.Text = ""; }
            }
        }

        /// <summary>
        /// Lets through digits and backspace (8) and blocks everything else. Full-width forms from
        /// U+FF01 to U+FF5E are then shifted down by 65248 to their ASCII twins. So a full-width
        /// one (65297), already accepted by char.IsDigit, arrives as '1' (49). Converted non-digits
        /// stay blocked because Handled was set first.
        /// </summary>
        private void txb_num_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (char.IsDigit(e.KeyChar) || e.KeyChar == 8)
            { e.Handled = false; }
            else e.Handled = true;
            if (e.KeyChar > 65280 && e.KeyChar < 65375)
            {
                e.KeyChar = (char)(e.KeyChar - 65248);
            }
        }
        /// <summary>
        /// 保存转账
        /// </summary>
        private void btn_Save_Click(object sender, EventArgs e)
        {
            if (txb_FromNo.Text.Trim() == "")
            {
                MessageBox.Show("请输入转出卡号！", "提示");
                txb_FromNo.Focus();
                return;
            }
            else
            {
                // Re-reads the table instead of using dt_member, so the funds check uses current
                // totals.
                DataTable dt = DB.GetSql("select * from member");
                DataRow[] r1 = dt.Select("member_no='" + SqlText(txb_FromNo.Text.Trim()) + "'");
                if (r1.Length == 0)
                {
                    MessageBox.Show("转出会员卡号不存在！", "提示");
                    txb_FromNo.Focus();
                    return;
                }

                else if (txb_ToNo.Text.Trim() == "")
                {
                    MessageBox.Show("请输入转入卡号！", "提示");
                    txb_ToNo.Focus();
                    return;
                }
                else
                {
                    DataRow[] r2 = dt.Select("member_no='" + SqlText(txb_ToNo.Text.Trim()) + "'");
                    if (r2.Length == 0)
                    {
                        MessageBox.Show("转入会员卡号不存在！", "提示");
                        txb_ToNo.Focus();
                        return;
                    }

                    // The password is compared with the identity_type column of the source row. A
                    // blank box matches only a row whose identity_type is empty.
                    DataRow[] r3 = dt.Select("member_no='" + SqlText(txb_FromNo.Text.Trim()) + "' and identity_type='" + SqlText(txb_pwd.Text.Trim()) + "'");
                    if (r3.Length == 0)
                    {
                        MessageBox.Show("消费密码不正确！", "提示");
                        txb_pwd.Focus();
                        return;
                    }
                    else if (txb_num.Text.Trim() == "")
                    {
                        MessageBox.Show("请输入转帐数量！", "提示");
                        txb_num.Focus();
                        return;
                    }
                    else if (!IsAmount(txb_num.Text.Trim()))
                    {
                        MessageBox.Show("请输入转帐数量！", "提示");
                        txb_num.Focus();
                        return;
                    }
                    else
                    {
                        ArrayList sqlList = new ArrayList();
                        string m1;
                        string m2;
                        // The item text picks the column: the first combo item moves bonus, and
                        // any other text, including text typed by hand, moves balance.
                        if (cmb_type.Text == "积分")
                        {
                            // Example: with bonus 50, an amount of 80 stops here, while an amount
                            // of 50 passes and leaves 0. Both sides are parsed as double, so a
                            // long digit string does not overflow.
                            if (double.Parse(r1[0]["bonus"].ToString()) < double.Parse(txb_num.Text.Trim()))
                            {
                                MessageBox.Show("转出账户积分不足！", "提示");
                                txb_num.Focus();
                                return;
                            }
                            m1 = "update member set bonus=bonus-" + txb_num.Text.Trim() + " where member_no='" + SqlText(txb_FromNo.Text.Trim()) + "'";
                            m2 = "update member set bonus=bonus+" + txb_num.Text.Trim() + " where member_no='" + SqlText(txb_ToNo.Text.Trim()) + "'";
                        }
                        else
                        {
                            if (double.Parse(r1[0]["balance"].ToString()) < double.Parse(txb_num.Text.Trim()))
                            {
                                MessageBox.Show("转出账户积分不足！", "提示");
                                txb_num.Focus();
                                return;
                            }
                            m1 = "update member set balance=balance-" + txb_num.Text.Trim() + " where member_no='" + SqlText(txb_FromNo.Text.Trim()) + "'";
                            m2 = "update member set balance=balance+" + txb_num.Text.Trim() + " where member_no='" + SqlText(txb_ToNo.Text.Trim()) + "'";
                            
                        }
                        // Summary shown for confirmation; choosing No returns without writing
                        // anything.
                        string info = "确认以下转账信息"
                        + "\r\n "
                        + "\r\n 转出卡号： " + txb_FromNo.Text
                        + "   转出会员名：" + txb_FromName.Text
                        + "\r\n 转入卡号： " + txb_ToNo.Text.Trim()
                        + "   转入会员名：" + txb_ToName.Text
                        + "\r\n 转账项目：" + cmb_type.Text
                        + "   转账数量： " + txb_num.Text.Trim()
                        + " \r\n";
                        if (MessageBox.Show(info, "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        {
                            string m3 = @"insert into m_trans(memberfrom,memberto,transtype,transnum,des,addtime,addperson) values(";
                            m3 += "'" + SqlText(txb_FromNo.Text.Trim()) + "',";
                            m3 += "'" + SqlText(txb_ToNo.Text.Trim()) + "',";
                            m3 += "'" + SqlText(cmb_type.Text) + "',";
                            m3 += "" + txb_num.Text.Trim() + ",";
                            m3 += "'" + SqlText(txb_Des.Text.Trim()) + "',";
                            // addtime is the local clock, formatted with the current culture.
                            m3 += "'" + DateTime.Now.ToString() + "',";
                            m3 += "'" + SqlText(Global.userno) + "')";
                            // The statements are sent in this order: the log insert, then the
                            // debit, then the credit.
                            sqlList.Add(m3);
                            sqlList.Add(m1);
                            sqlList.Add(m2);
                            DB.ExecuteNonQueryList(sqlList);
                            MessageBox.Show("转账成功！", "提示");
                            // Refreshes the owning grid before closing so it shows the new totals.
                            parent.LoadDgv();
                            Close();
                        }

                    }
                }

            }
        }

        private IContainer components = null;

        /// <summary>
        /// Disposes the designer components, then the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout and wires the click, key press, text change and Load handlers used
        /// above.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MemberTrans));
            this.btn_Exit = new Button();
            this.btn_Save = new Button();
            this.label10 = new Label();
            this.txb_Des = new TextBox();
            this.label2 = new Label();
            this.txb_num = new TextBox();
            this.txb_pwd = new TextBox();
            this.label3 = new Label();
            this.txb_FromName = new TextBox();
            this.label4 = new Label();
            this.btn_sm = new Button();
            this.txb_FromNo = new TextBox();
            this.label1 = new Label();
            this.cmb_type = new ComboBox();
            this.label5 = new Label();
            this.txb_ToName = new TextBox();
            this.label6 = new Label();
            this.btn_sm2 = new Button();
            this.txb_ToNo = new TextBox();
            this.label7 = new Label();
            this.label8 = new Label();
            this.SuspendLayout();
            // 
            // btn_Exit
            // 
            this.btn_Exit.BackColor = Color.FromArgb(192, 192, 255);
            this.btn_Exit.FlatStyle = FlatStyle.Popup;
            this.btn_Exit.Image = ((Image)(resources.GetObject("btn_Exit.Image")));
            this.btn_Exit.ImageAlign = ContentAlignment.MiddleLeft;
            this.btn_Exit.Location = new Point(447, 325);
            this.btn_Exit.Name = "btn_Exit";
            this.btn_Exit.Size = new Size(62, 31);
            this.btn_Exit.TabIndex = 170;
            this.btn_Exit.Text = "退出";
            this.btn_Exit.TextAlign = ContentAlignment.MiddleRight;
            this.btn_Exit.UseVisualStyleBackColor = false;
            this.btn_Exit.Click += new EventHandler(this.btn_Exit_Click);
            // 
            // btn_Save
            // 
            this.btn_Save.BackColor = Color.FromArgb(192, 192, 255);
            this.btn_Save.FlatStyle = FlatStyle.Popup;
            this.btn_Save.Image = ((Image)(resources.GetObject("btn_Save.Image")));
            this.btn_Save.ImageAlign = ContentAlignment.MiddleLeft;
            this.btn_Save.Location = new Point(171, 325);
            this.btn_Save.Name = "btn_Save";
            this.btn_Save.Size = new Size(61, 30);
            this.btn_Save.TabIndex = 169;
            this.btn_Save.Text = "确定";
            this.btn_Save.TextAlign = ContentAlignment.MiddleRight;
            this.btn_Save.UseVisualStyleBackColor = false;
            this.btn_Save.Click += new EventHandler(this.btn_Save_Click);
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new Point(36, 256);
            this.label10.Name = "label10";
            this.label10.Size = new Size(41, 12);
            this.label10.TabIndex = 168;
            this.label10.Text = "备注：";
            // 
            // txb_Des
            // 
            this.txb_Des.Location = new Point(95, 239);
            this.txb_Des.Multiline = true;
            this.txb_Des.Name = "txb_Des";
            this.txb_Des.Size = new Size(191, 55);
            this.txb_Des.TabIndex = 167;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = Color.Transparent;
            this.label2.Location = new Point(27, 199);
            this.label2.Margin = new Padding(15, 3, 3, 15);
            this.label2.Name = "label2";
            this.label2.Size = new Size(65, 12);
            this.label2.TabIndex = 166;
            this.label2.Text = "转账数量：";
            // 
            // txb_num
            // 
            this.txb_num.Location = new Point(97, 195);
            this.txb_num.Name = "txb_num";
            this.txb_num.Size = new Size(117, 21);
            this.txb_num.TabIndex = 165;
            this.txb_num.KeyPress += new KeyPressEventHandler(this.txb_num_KeyPress);
            // 
            // txb_pwd
            // 
            this.txb_pwd.BackColor = Color.White;
            this.txb_pwd.Font = new Font("宋体", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(134)));
            this.txb_pwd.Location = new Point(97, 151);
            this.txb_pwd.MaxLength = 20;
            this.txb_pwd.Name = "txb_pwd";
            this.txb_pwd.PasswordChar = '*';
            this.txb_pwd.Size = new Size(117, 21);
            this.txb_pwd.TabIndex = 163;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = Color.Transparent;
            this.label3.Location = new Point(26, 155);
            this.label3.Margin = new Padding(15, 3, 3, 15);
            this.label3.Name = "label3";
            this.label3.Size = new Size(65, 12);
            this.label3.TabIndex = 164;
            this.label3.Text = "消费密码：";
            // 
            // txb_FromName
            // 
            this.txb_FromName.BackColor = Color.Linen;
            this.txb_FromName.Location = new Point(375, 65);
            this.txb_FromName.MaxLength = 100;
            this.txb_FromName.Name = "txb_FromName";
            this.txb_FromName.ReadOnly = true;
            this.txb_FromName.Size = new Size(117, 21);
            this.txb_FromName.TabIndex = 161;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = Color.Transparent;
            this.label4.Location = new Point(305, 70);
            this.label4.Margin = new Padding(15, 3, 3, 15);
            this.label4.Name = "label4";
            this.label4.Size = new Size(65, 12);
            this.label4.TabIndex = 162;
            this.label4.Text = "会员姓名：";
            // 
            // btn_sm
            // 
            this.btn_sm.BackColor = Color.FromArgb(192, 192, 255);
            this.btn_sm.FlatStyle = FlatStyle.Popup;
            this.btn_sm.Location = new Point(234, 64);
            this.btn_sm.Name = "btn_sm";
            this.btn_sm.Size = new Size(52, 23);
            this.btn_sm.TabIndex = 160;
            this.btn_sm.Text = "浏览";
            this.btn_sm.UseVisualStyleBackColor = false;
            this.btn_sm.Click += new EventHandler(this.btn_sm_Click);
            // 
            // txb_FromNo
            // 
            this.txb_FromNo.BackColor = Color.White;
            this.txb_FromNo.Location = new Point(97, 65);
            this.txb_FromNo.Name = "txb_FromNo";
            this.txb_FromNo.Size = new Size(117, 21);
            this.txb_FromNo.TabIndex = 159;
            this.txb_FromNo.TextChanged += new EventHandler(this.txb_FromNo_TextChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = Color.Transparent;
            this.label1.Location = new Point(27, 70);
            this.label1.Margin = new Padding(10);
            this.label1.Name = "label1";
            this.label1.Size = new Size(65, 12);
            this.label1.TabIndex = 158;
            this.label1.Text = "转出卡号：";
            // 
            // cmb_type
            // 
            this.cmb_type.FormattingEnabled = true;
            this.cmb_type.Items.AddRange(new object[] {
            "积分",
            "卡内金额"});
            this.cmb_type.Location = new Point(97, 21);
            this.cmb_type.Name = "cmb_type";
            this.cmb_type.Size = new Size(117, 20);
            this.cmb_type.TabIndex = 171;
            this.cmb_type.Text = "积分";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.BackColor = Color.Transparent;
            this.label5.Location = new Point(27, 26);
            this.label5.Margin = new Padding(10);
            this.label5.Name = "label5";
            this.label5.Size = new Size(65, 12);
            this.label5.TabIndex = 172;
            this.label5.Text = "转账项目：";
            // 
            // txb_ToName
            // 
            this.txb_ToName.BackColor = Color.Linen;
            this.txb_ToName.Location = new Point(375, 107);
            this.txb_ToName.MaxLength = 100;
            this.txb_ToName.Name = "txb_ToName";
            this.txb_ToName.ReadOnly = true;
            this.txb_ToName.Size = new Size(117, 21);
            this.txb_ToName.TabIndex = 176;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.BackColor = Color.Transparent;
            this.label6.Location = new Point(305, 112);
            this.label6.Margin = new Padding(15, 3, 3, 15);
            this.label6.Name = "label6";
            this.label6.Size = new Size(65, 12);
            this.label6.TabIndex = 177;
            this.label6.Text = "会员姓名：";
            // 
            // btn_sm2
            // 
            this.btn_sm2.BackColor = Color.FromArgb(192, 192, 255);
            this.btn_sm2.FlatStyle = FlatStyle.Popup;
            this.btn_sm2.Location = new Point(234, 106);
            this.btn_sm2.Name = "btn_sm2";
            this.btn_sm2.Size = new Size(52, 23);
            this.btn_sm2.TabIndex = 175;
            this.btn_sm2.Text = "浏览";
            this.btn_sm2.UseVisualStyleBackColor = false;
            this.btn_sm2.Click += new EventHandler(this.btn_sm2_Click);
            // 
            // txb_ToNo
            // 
            this.txb_ToNo.BackColor = Color.White;
            this.txb_ToNo.Location = new Point(97, 107);
            this.txb_ToNo.Name = "txb_ToNo";
            this.txb_ToNo.Size = new Size(117, 21);
            this.txb_ToNo.TabIndex = 174;
            this.txb_ToNo.TextChanged += new EventHandler(this.txb_ToNo_TextChanged);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.BackColor = Color.Transparent;
            this.label7.Location = new Point(27, 112);
            this.label7.Margin = new Padding(10);
            this.label7.Name = "label7";
            this.label7.Size = new Size(65, 12);
            this.label7.TabIndex = 173;
            this.label7.Text = "转入卡号：";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.BackColor = Color.Transparent;
            this.label8.ForeColor = Color.Maroon;
            this.label8.Location = new Point(221, 155);
            this.label8.Margin = new Padding(15, 3, 3, 15);
            this.label8.Name = "label8";
            this.label8.Size = new Size(101, 12);
            this.label8.TabIndex = 178;
            this.label8.Text = "（转出会员输入）";
            // 
            // MemberTrans
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(194, 217, 247);
            this.ClientSize = new Size(530, 377);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.txb_ToName);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.btn_sm2);
            this.Controls.Add(this.txb_ToNo);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.cmb_type);
            this.Controls.Add(this.btn_Exit);
            this.Controls.Add(this.btn_Save);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.txb_Des);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txb_num);
            this.Controls.Add(this.txb_pwd);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txb_FromName);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.btn_sm);
            this.Controls.Add(this.txb_FromNo);
            this.Controls.Add(this.label1);
            this.Name = "MemberTrans";
            this.Text = "会员转账";
            this.Load += new EventHandler(this.MemberTrans_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private Button btn_Exit;
        private Button btn_Save;
        private Label label10;
        /// <summary>
        /// The only public control; Save writes its trimmed text to the des column.
        /// </summary>
        public TextBox txb_Des;
        private Label label2;
        private TextBox txb_num;
        private TextBox txb_pwd;
        private Label label3;
        private TextBox txb_FromName;
        private Label label4;
        private Button btn_sm;
        private TextBox txb_FromNo;
        private Label label1;
        private ComboBox cmb_type;
        private Label label5;
        private TextBox txb_ToName;
        private Label label6;
        private Button btn_sm2;
        private TextBox txb_ToNo;
        private Label label7;
        private Label label8;
    }
}
