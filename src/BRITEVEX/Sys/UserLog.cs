/*
 * Dialog that lists the logins of one operator account. The account passed to the constructor is
 * stored, and when the form loads it is used as the query value and in the title. Rows come back
 * newest first.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
namespace BRITEVEX.Sys
{
    /// <summary>
    /// 查看操作员登录日志
    /// </summary>
    public class UserLog : Form
    {
        private string admin_id;
        private DataGridView dgv;
        private DataGridViewTextBoxColumn logtype;
        private DataGridViewTextBoxColumn logtime;
        private System.ComponentModel.IContainer components = null;

        public UserLog(string p1)
        {
            admin_id = p1;//接收操作员账号
            InitializeComponent();
        }

        private void UserLog_Load(object sender, EventArgs e)
        {
            this.Text = "查看登录日志：" + admin_id;
            dgv.DataSource = DB.GetSql("select logtype,logtime from sys_userlog where userno=? order by logtime desc", admin_id);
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
            dgv = new DataGridView();
            logtype = new DataGridViewTextBoxColumn();
            logtime = new DataGridViewTextBoxColumn();
            ((ISupportInitialize)dgv).BeginInit();
            SuspendLayout();
            // 
            // dgv
            // 
            dgv.AllowUserToAddRows = false;
            dgv.AutoGenerateColumns = false;
            dgv.BackgroundColor = SystemColors.ActiveCaptionText;
            dgv.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgv.Columns.AddRange(new DataGridViewColumn[] { logtype, logtime });
            dgv.Dock = DockStyle.Fill;
            dgv.EditMode = DataGridViewEditMode.EditProgrammatically;
            dgv.GridColor = Color.FromArgb(208, 215, 229);
            dgv.Name = "dgv";
            dgv.RowTemplate.Height = 23;
            dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgv.TabIndex = 0;
            // 
            // logtype
            // 
            logtype.DataPropertyName = "logtype";
            logtype.HeaderText = "类型";
            logtype.Name = "logtype";
            // 
            // logtime
            // 
            logtime.DataPropertyName = "logtime";
            logtime.HeaderText = "时间";
            logtime.Name = "logtime";
            logtime.Width = 160;
            // 
            // UserLog
            // 
            AutoScaleDimensions = new SizeF(6F, 12F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(360, 400);
            Controls.Add(dgv);
            Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            Name = "UserLog";
            StartPosition = FormStartPosition.CenterParent;
            Text = "查看登录日志";
            Load += new EventHandler(this.UserLog_Load);
            ((ISupportInitialize)dgv).EndInit();
            ResumeLayout(false);
        }
        #endregion
    }
}
