/*
 * Operator login dialog: 登录 checks the operator and password against sys_admin, copies the
 * operator, organisation id and name into Global, then in one batch marks the operator online and
 * writes a 登录 row to sys_userlog, and closes with DialogResult.OK; 退出 closes with Cancel.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace BRITEVEX
{
    /// <summary>
    /// 操作员登录
    /// </summary>
    public class Login : Form
    {
        private Label label1;
        private Label label2;
        private TextBox txb_User;
        private TextBox txb_Pwd;
        private Button btn_Login;
        private Button btn_Exit;
        private System.ComponentModel.IContainer components = null;

        public Login()
        {
            InitializeComponent();
        }

        //登录：核对操作员与密码，记下操作员、机构，置为在线并写登录日志
        private void btn_Login_Click(object sender, EventArgs e)
        {
            string userno = txb_User.Text.Trim();
            if (userno == "")
            {
                MessageBox.Show("请输入操作员", "提示");
                txb_User.Focus();
                return;
            }
            // The left join keeps the operator when no sys_org row matches; orgname then comes
            // back empty instead of the login failing.
            DataTable dt = DB.GetSql("select a.admin_id,a.org,b.orgname from sys_admin a left join sys_org b on a.org=b.orgid where a.admin_id=? and a.admin_password=?", userno, txb_Pwd.Text);
            if (dt.Rows.Count == 0)
            {
                MessageBox.Show("操作员或密码错误", "提示");
                txb_Pwd.Focus();
                return;
            }
            Global.userno = dt.Rows[0]["admin_id"].ToString();
            Global.orgid = dt.Rows[0]["org"].ToString();
            Global.orgname = dt.Rows[0]["orgname"].ToString();

            // 网络版 takes the time from DB.GetServerTime; 单机版 uses the local clock.
            string now = Global.flag == "网络版" ? DB.GetServerTime() : DateTime.Now.ToString();
            System.Collections.Generic.List<object[]> list = new System.Collections.Generic.List<object[]>();
            // Each entry is {sql, parameters}; both statements go to DB.ExecuteNonQueryList
            // together and carry the same timestamp.
            list.Add(new object[] { "update sys_admin set online=1,servertime=? where admin_id=?", new object[] { now, Global.userno } });
            list.Add(new object[] { "insert into sys_userlog(userno,logtype,logtime) values(?,'登录',?)", new object[] { Global.userno, now } });
            DB.ExecuteNonQueryList(list);

            // OK tells the caller that Global now holds the operator; AcceptButton makes Enter
            // trigger this same handler.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void btn_Exit_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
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
            this.txb_User = new TextBox();
            this.txb_Pwd = new TextBox();
            this.btn_Login = new Button();
            this.btn_Exit = new Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(40, 33);
            this.label1.Name = "label1";
            this.label1.Text = "操作员：";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(40, 68);
            this.label2.Name = "label2";
            this.label2.Text = "密  码：";
            // 
            // txb_User
            // 
            this.txb_User.Location = new Point(105, 30);
            this.txb_User.Name = "txb_User";
            this.txb_User.Size = new Size(150, 21);
            this.txb_User.TabIndex = 0;
            // 
            // txb_Pwd
            // 
            this.txb_Pwd.Location = new Point(105, 65);
            this.txb_Pwd.Name = "txb_Pwd";
            this.txb_Pwd.PasswordChar = '*';
            this.txb_Pwd.Size = new Size(150, 21);
            this.txb_Pwd.TabIndex = 1;
            // 
            // btn_Login
            // 
            this.btn_Login.Location = new Point(75, 110);
            this.btn_Login.Name = "btn_Login";
            this.btn_Login.Size = new Size(75, 25);
            this.btn_Login.TabIndex = 2;
            this.btn_Login.Text = "登录";
            this.btn_Login.Click += new EventHandler(this.btn_Login_Click);
            // 
            // btn_Exit
            // 
            this.btn_Exit.Location = new Point(170, 110);
            this.btn_Exit.Name = "btn_Exit";
            this.btn_Exit.Size = new Size(75, 25);
            this.btn_Exit.TabIndex = 3;
            this.btn_Exit.Text = "退出";
            this.btn_Exit.Click += new EventHandler(this.btn_Exit_Click);
            // 
            // Login
            // 
            this.AcceptButton = this.btn_Login;
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(320, 160);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txb_User);
            this.Controls.Add(this.txb_Pwd);
            this.Controls.Add(this.btn_Login);
            this.Controls.Add(this.btn_Exit);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Login";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "系统登录";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
