/*
 * Sets one member's password: the two masked boxes must match after trimming. The trimmed text is
 * then written to identity_type for that member number and the form closes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BRITEVEX.Member
{
    /// <summary>
    /// 设置会员的消费密码(存于 member.identity_type，会员转账时核对)
    /// </summary>
    public class PwdSet : Form
    {
        private string member_no = "";
        private Label label1;
        private Label label2;
        private Label label3;
        private TextBox txb_no;
        private TextBox txb_pwd;
        private TextBox txb_pwd2;
        private Button btn_Save;
        private Button btn_Exit;
        private IContainer components = null;

        public PwdSet(string p1)
        {
            member_no = p1;
            InitializeComponent();
            // The number is shown read-only, so the update always targets the member passed in.
            txb_no.Text = member_no;
        }

        private void btn_Save_Click(object sender, EventArgs e)
        {
            // Trimmed comparison, so "abc " and "abc" match; two empty boxes also pass and store
            // an empty string.
            if (txb_pwd.Text.Trim() != txb_pwd2.Text.Trim())
            {
                MessageBox.Show("两次输入的密码不一致！", "提示");
                txb_pwd2.Focus();
                return;
            }
            // The stored value is the trimmed text, the same form that the comparison above
            // checked.
            DB.ExecuteNonQuery("update member set identity_type=? where member_no=?", txb_pwd.Text.Trim(), member_no);
            MessageBox.Show("密码设置成功！", "提示");
            Close();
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
            this.txb_no = new TextBox();
            this.txb_pwd = new TextBox();
            this.txb_pwd2 = new TextBox();
            this.btn_Save = new Button();
            this.btn_Exit = new Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(30, 25);
            this.label1.Name = "label1";
            this.label1.Size = new Size(53, 12);
            this.label1.Text = "会员号：";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(30, 60);
            this.label2.Name = "label2";
            this.label2.Size = new Size(65, 12);
            this.label2.Text = "消费密码：";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(30, 95);
            this.label3.Name = "label3";
            this.label3.Size = new Size(65, 12);
            this.label3.Text = "确认密码：";
            // 
            // txb_no
            // 
            this.txb_no.Location = new Point(100, 21);
            this.txb_no.Name = "txb_no";
            this.txb_no.ReadOnly = true;
            this.txb_no.Size = new Size(150, 21);
            this.txb_no.TabIndex = 0;
            // 
            // txb_pwd
            // 
            this.txb_pwd.Location = new Point(100, 56);
            this.txb_pwd.MaxLength = 20;
            this.txb_pwd.Name = "txb_pwd";
            this.txb_pwd.PasswordChar = '*';
            this.txb_pwd.Size = new Size(150, 21);
            this.txb_pwd.TabIndex = 1;
            // 
            // txb_pwd2
            // 
            this.txb_pwd2.Location = new Point(100, 91);
            this.txb_pwd2.MaxLength = 20;
            this.txb_pwd2.Name = "txb_pwd2";
            this.txb_pwd2.PasswordChar = '*';
            this.txb_pwd2.Size = new Size(150, 21);
            this.txb_pwd2.TabIndex = 2;
            // 
            // btn_Save
            // 
            this.btn_Save.BackColor = Color.FromArgb(192, 192, 255);
            this.btn_Save.FlatStyle = FlatStyle.Popup;
            this.btn_Save.Location = new Point(70, 135);
            this.btn_Save.Name = "btn_Save";
            this.btn_Save.Size = new Size(56, 28);
            this.btn_Save.TabIndex = 3;
            this.btn_Save.Text = "保存";
            this.btn_Save.UseVisualStyleBackColor = false;
            this.btn_Save.Click += new EventHandler(this.btn_Save_Click);
            // 
            // btn_Exit
            // 
            this.btn_Exit.BackColor = Color.FromArgb(192, 192, 255);
            this.btn_Exit.FlatStyle = FlatStyle.Popup;
            this.btn_Exit.Location = new Point(170, 135);
            this.btn_Exit.Name = "btn_Exit";
            this.btn_Exit.Size = new Size(56, 28);
            this.btn_Exit.TabIndex = 4;
            this.btn_Exit.Text = "退出";
            this.btn_Exit.UseVisualStyleBackColor = false;
            this.btn_Exit.Click += new EventHandler(this.btn_Exit_Click);
            // 
            // PwdSet
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(194, 217, 247);
            this.ClientSize = new Size(294, 180);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txb_no);
            this.Controls.Add(this.txb_pwd);
            this.Controls.Add(this.txb_pwd2);
            this.Controls.Add(this.btn_Save);
            this.Controls.Add(this.btn_Exit);
            this.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.Name = "PwdSet";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "设置密码";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
