/*
 * Lists operator accounts in a read-only grid and opens dialogs to add an account, edit the
 * selected one, or view its login log. LoadDgv fills the grid from the v_operator view when the
 * control loads. The add and edit dialogs both receive this control. The edit and log dialogs are
 * also given the selected row's admin_id cell value as a string, and both of those buttons stop
 * with a prompt when no row is selected.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
namespace BRITEVEX.Sys
{
    public class Operator : UserControl
    {
        private GroupBox groupBox1;
        private Button btn_mod;
        private Button btn_add;
        private GroupBox groupBox2;
        private DataGridView dgv;
        private Button btn_log;
        private DataGridViewTextBoxColumn admin_id;
        private DataGridViewTextBoxColumn admin_password;
        private DataGridViewTextBoxColumn rolename;
        private DataGridViewTextBoxColumn orgname;
        private DataGridViewTextBoxColumn workname;
        private System.ComponentModel.IContainer components = null;

        public Operator()
        {
            InitializeComponent();
        }
        //加载DGV数据
        public void LoadDgv()
        {
            // Grid columns pick up view fields through their DataPropertyName values;
            // admin_password is bound but its column is hidden.
            dgv.DataSource = DB.GetSql("select * from v_operator");
            // When Global.flag holds the standalone-mode value, the organization column is hidden
            // again after each reload; in any other mode it stays visible.
            if (Global.flag == "单机版")
                dgv.Columns["orgname"].Visible = false;
        }

        //打开时加载DGV数据
        private void Operator_Load(object sender, EventArgs e)
        {
            LoadDgv();
        }

        //新增操作，调出UC子页
        private void btn_add_Click(object sender, EventArgs e)
        {
            // The dialog gets this control, through which LoadDgv is reachable; ShowDialog keeps
            // this control blocked until the dialog closes.
            OperatorAdd UC = new OperatorAdd(this);
            UC.ShowDialog();
        }

        //修改操作，调出UC子页
        private void btn_mod_Click(object sender, EventArgs e)
        {
            //未选择记录时，提示
            if (dgv.SelectedRows.Count == 0)
            {
                // Rows are selected whole (FullRowSelect) and the grid has no new-row line, so
                // SelectedRows[0] below is always a data row read from the view.
                MessageBox.Show("请选择要修改的记录！", "提示"); return;
            }
            //获取账号内容
            string id = dgv.SelectedRows[0].Cells["admin_id"].Value.ToString();
            //添加带参构造将id传输到add中
            OperatorAdd UC = new OperatorAdd(this,id);
            UC.ShowDialog();
        }

        //查看操作员登陆日志
        private void btn_log_Click(object sender, EventArgs e)
        {
            //未选择记录时，提示
            if (dgv.SelectedRows.Count == 0)
            {
                MessageBox.Show("请选择要查看的操作员记录！", "提示"); return;
            }
            //获取账号内容
            string id = dgv.SelectedRows[0].Cells["admin_id"].Value.ToString();
            // The log dialog gets only the account id and not this control, so nothing here
            // reloads after it closes.
            UserLog UC = new UserLog(id);
            UC.ShowDialog();
        }

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码
        /// <summary>
        /// EditMode is EditProgrammatically, so users cannot type into cells; the column Name
        /// values set here are what the Cells["admin_id"] lookups use.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle headerStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle rowHeaderStyle = new DataGridViewCellStyle();
            groupBox1 = new GroupBox();
            btn_log = new Button();
            btn_mod = new Button();
            btn_add = new Button();
            groupBox2 = new GroupBox();
            dgv = new DataGridView();
            admin_id = new DataGridViewTextBoxColumn();
            admin_password = new DataGridViewTextBoxColumn();
            rolename = new DataGridViewTextBoxColumn();
            orgname = new DataGridViewTextBoxColumn();
            workname = new DataGridViewTextBoxColumn();
            groupBox1.SuspendLayout();
            groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dgv).BeginInit();
            SuspendLayout();
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(btn_log);
            groupBox1.Controls.Add(btn_mod);
            groupBox1.Controls.Add(btn_add);
            groupBox1.Controls.Add(groupBox2);
            groupBox1.Dock = DockStyle.Fill;
            groupBox1.Location = new Point(0, 0);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(880, 578);
            groupBox1.TabIndex = 3;
            groupBox1.TabStop = false;
            // 
            // btn_log
            // 
            btn_log.BackColor = Color.FromArgb(192, 192, 255);
            btn_log.FlatStyle = FlatStyle.Popup;
            btn_log.Location = new Point(510, 30);
            btn_log.Name = "btn_log";
            btn_log.Size = new Size(102, 23);
            btn_log.TabIndex = 11;
            btn_log.Text = "查看登录日志";
            btn_log.UseVisualStyleBackColor = false;
            btn_log.Click += new EventHandler(this.btn_log_Click);
            // 
            // btn_mod
            // 
            btn_mod.BackColor = Color.FromArgb(192, 192, 255);
            btn_mod.FlatStyle = FlatStyle.Popup;
            btn_mod.Location = new Point(301, 30);
            btn_mod.Name = "btn_mod";
            btn_mod.Size = new Size(83, 23);
            btn_mod.TabIndex = 10;
            btn_mod.Text = "修改操作员";
            btn_mod.UseVisualStyleBackColor = false;
            btn_mod.Click += new EventHandler(this.btn_mod_Click);
            // 
            // btn_add
            // 
            btn_add.BackColor = Color.FromArgb(192, 192, 255);
            btn_add.FlatStyle = FlatStyle.Popup;
            btn_add.Location = new Point(115, 30);
            btn_add.Name = "btn_add";
            btn_add.Size = new Size(88, 23);
            btn_add.TabIndex = 8;
            btn_add.Text = "新增操作员";
            btn_add.UseVisualStyleBackColor = false;
            btn_add.Click += new EventHandler(this.btn_add_Click);
            // 
            // groupBox2
            // 
            groupBox2.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            groupBox2.Controls.Add(dgv);
            groupBox2.Location = new Point(43, 82);
            groupBox2.Name = "groupBox2";
            groupBox2.Size = new Size(659, 478);
            groupBox2.TabIndex = 6;
            groupBox2.TabStop = false;
            groupBox2.Text = "操作员信息";
            // 
            // dgv
            // 
            dgv.AllowUserToAddRows = false;
            dgv.BackgroundColor = SystemColors.ActiveCaptionText;
            headerStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            headerStyle.BackColor = Color.FromArgb(208, 215, 229);
            headerStyle.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            headerStyle.ForeColor = SystemColors.WindowText;
            headerStyle.SelectionBackColor = SystemColors.Highlight;
            headerStyle.SelectionForeColor = SystemColors.HighlightText;
            headerStyle.WrapMode = DataGridViewTriState.True;
            dgv.ColumnHeadersDefaultCellStyle = headerStyle;
            dgv.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgv.Columns.AddRange(new DataGridViewColumn[] {
            admin_id,
            admin_password,
            rolename,
            orgname,
            workname});
            dgv.Dock = DockStyle.Fill;
            dgv.EditMode = DataGridViewEditMode.EditProgrammatically;
            dgv.GridColor = Color.FromArgb(208, 215, 229);
            dgv.Location = new Point(3, 17);
            dgv.Name = "dgv";
            rowHeaderStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            rowHeaderStyle.BackColor = Color.FromArgb(208, 215, 229);
            rowHeaderStyle.Font = new Font("宋体", 10.5F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            rowHeaderStyle.ForeColor = SystemColors.WindowText;
            rowHeaderStyle.SelectionBackColor = SystemColors.Highlight;
            rowHeaderStyle.SelectionForeColor = SystemColors.HighlightText;
            rowHeaderStyle.WrapMode = DataGridViewTriState.True;
            dgv.RowHeadersDefaultCellStyle = rowHeaderStyle;
            dgv.RowTemplate.Height = 23;
            dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgv.Size = new Size(653, 458);
            dgv.TabIndex = 4;
            // 
            // admin_id
            // 
            admin_id.DataPropertyName = "admin_id";
            admin_id.HeaderText = "账户";
            admin_id.Name = "admin_id";
            // 
            // admin_password
            // 
            admin_password.DataPropertyName = "admin_password";
            admin_password.HeaderText = "密码";
            admin_password.Name = "admin_password";
            admin_password.Visible = false;
            // 
            // rolename
            // 
            rolename.DataPropertyName = "rolename";
            rolename.HeaderText = "角色名称";
            rolename.Name = "rolename";
            rolename.Width = 150;
            // 
            // orgname
            // 
            orgname.DataPropertyName = "orgname";
            orgname.HeaderText = "组织机构";
            orgname.Name = "orgname";
            // 
            // workname
            // 
            workname.DataPropertyName = "workname";
            workname.HeaderText = "员工姓名";
            workname.Name = "workname";
            // 
            // Operator
            // 
            AutoScaleDimensions = new SizeF(6F, 12F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(groupBox1);
            Name = "Operator";
            Size = new Size(880, 578);
            Load += new EventHandler(this.Operator_Load);
            groupBox1.ResumeLayout(false);
            groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dgv).EndInit();
            ResumeLayout(false);
        }
        #endregion
    }
}
