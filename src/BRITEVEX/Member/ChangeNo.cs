/*
 * Member renumbering dialog: the constructor shows the current number, name and mobile read-only
 * and keeps the MemberQuery that opened it. Saving checks the new number, then sends one batch of
 * six updates that rewrite the number in member and its related tables, and finally refreshes the
 * parent list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BRITEVEX.Member
{
    /// <summary>
    /// 会员换号：会员及其储值、赠送、计次、兑换、消费记录一起改用新会员号
    /// </summary>
    public class ChangeNo : Form
    {
        private MemberQuery parent;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private TextBox txb_no;
        private TextBox txb_name;
        private TextBox txb_mobile;
        private TextBox txb_newno;
        private Button btn_Save;
        private Button btn_Exit;
        private IContainer components = null;

        public ChangeNo(string p1, string p2, string p3, MemberQuery p4)
        {
            parent = p4;
            InitializeComponent();
            txb_no.Text = p1;
            txb_name.Text = p2;
            txb_mobile.Text = p3;
        }

        private void btn_Save_Click(object sender, EventArgs e)
        {
            string oldno = txb_no.Text;
            // The old number comes untrimmed from the read-only box; the new one is trimmed so
            // surrounding spaces don't enter the keys.
            string newno = txb_newno.Text.Trim();
            if (newno == "")
            {
                MessageBox.Show("请输入新会员号！", "提示");
                txb_newno.Focus();
                return;
            }
            // This also refuses entering the current number again, since that row exists: old A001
            // with new A001 gets 该会员号已经存在.
            if (DB.GetSql("select member_no from member where member_no=?", newno).Rows.Count > 0)
            {
                MessageBox.Show("该会员号已经存在！", "提示");
                txb_newno.Focus();
                return;
            }
            List<object[]> list = new List<object[]>();
            foreach (string sql in new string[] {
                "update member set member_no=? where member_no=?",
                "update CHARGE_HISTORY set MEMBER_NO=? where MEMBER_NO=?",
                "update M_Give set memberno=? where memberno=?",
                "update M_Times set memberno=? where memberno=?",
                "update s_bonusmain set member=? where member=?",
                "update s_salemain set member=? where member=?" })
            {
                // Every statement takes (newno, oldno) in that order, matching set …=? where …=?.
                list.Add(new object[] { sql, new object[] { newno, oldno } });
            }
            DB.ExecuteNonQueryList(list);
            MessageBox.Show("会员换号成功！", "提示");
            Close();
            // Re-queries the parent grid so it shows the new number.
            parent.LoadDgv();
        }

        private void btn_Exit_Click(object sender, EventArgs e)
        {
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码
        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.label2 = new Label();
            this.label3 = new Label();
            this.label4 = new Label();
            this.txb_no = new TextBox();
            this.txb_name = new TextBox();
            this.txb_mobile = new TextBox();
            this.txb_newno = new TextBox();
            this.btn_Save = new Button();
            this.btn_Exit = new Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(30, 25);
            this.label1.Name = "label1";
            this.label1.Size = new Size(65, 12);
            this.label1.Text = "原会员号：";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(30, 60);
            this.label2.Name = "label2";
            this.label2.Size = new Size(65, 12);
            this.label2.Text = "会员姓名：";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(30, 95);
            this.label3.Name = "label3";
            this.label3.Size = new Size(53, 12);
            this.label3.Text = "手机号：";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(30, 130);
            this.label4.Name = "label4";
            this.label4.Size = new Size(65, 12);
            this.label4.Text = "新会员号：";
            // 
            // txb_no
            // 
            this.txb_no.Location = new Point(100, 21);
            this.txb_no.Name = "txb_no";
            this.txb_no.ReadOnly = true;
            this.txb_no.Size = new Size(150, 21);
            this.txb_no.TabIndex = 0;
            // 
            // txb_name
            // 
            this.txb_name.Location = new Point(100, 56);
            this.txb_name.Name = "txb_name";
            this.txb_name.ReadOnly = true;
            this.txb_name.Size = new Size(150, 21);
            this.txb_name.TabIndex = 1;
            // 
            // txb_mobile
            // 
            this.txb_mobile.Location = new Point(100, 91);
            this.txb_mobile.Name = "txb_mobile";
            this.txb_mobile.ReadOnly = true;
            this.txb_mobile.Size = new Size(150, 21);
            this.txb_mobile.TabIndex = 2;
            // 
            // txb_newno
            // 
            this.txb_newno.Location = new Point(100, 126);
            this.txb_newno.MaxLength = 50;
            this.txb_newno.Name = "txb_newno";
            this.txb_newno.Size = new Size(150, 21);
            this.txb_newno.TabIndex = 3;
            // 
            // btn_Save
            // 
            this.btn_Save.BackColor = Color.FromArgb(192, 192, 255);
            this.btn_Save.FlatStyle = FlatStyle.Popup;
            this.btn_Save.Location = new Point(70, 170);
            this.btn_Save.Name = "btn_Save";
            this.btn_Save.Size = new Size(56, 28);
            this.btn_Save.TabIndex = 4;
            this.btn_Save.Text = "保存";
            this.btn_Save.UseVisualStyleBackColor = false;
            this.btn_Save.Click += new EventHandler(this.btn_Save_Click);
            // 
            // btn_Exit
            // 
            this.btn_Exit.BackColor = Color.FromArgb(192, 192, 255);
            this.btn_Exit.FlatStyle = FlatStyle.Popup;
            this.btn_Exit.Location = new Point(170, 170);
            this.btn_Exit.Name = "btn_Exit";
            this.btn_Exit.Size = new Size(56, 28);
            this.btn_Exit.TabIndex = 5;
            this.btn_Exit.Text = "退出";
            this.btn_Exit.UseVisualStyleBackColor = false;
            this.btn_Exit.Click += new EventHandler(this.btn_Exit_Click);
            // 
            // ChangeNo
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(194, 217, 247);
            this.ClientSize = new Size(294, 215);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.txb_no);
            this.Controls.Add(this.txb_name);
            this.Controls.Add(this.txb_mobile);
            this.Controls.Add(this.txb_newno);
            this.Controls.Add(this.btn_Save);
            this.Controls.Add(this.btn_Exit);
            this.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.Name = "ChangeNo";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "会员换号";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
