/*
 * A user control that lists the employees of the organization in Global.orgid from v_worker, in
 * workid order. Add opens AddWorker with only this control, and Modify passes the selected workid
 * first. Init is public and queries the grid again each time it runs.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace BRITEVEX.Base
{
    /// <summary>
    /// 员工档案
    /// </summary>
    public class Worker : UserControl
    {
        private GroupBox groupBox1;
        private Button btn_mod;
        private Button btn_add;
        private DataGridView dgv;
        private DataGridViewTextBoxColumn workname;
        private DataGridViewTextBoxColumn typename;
        private DataGridViewTextBoxColumn mobile;
        private IContainer components = null;

        public Worker()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 重新加载本机构的员工
        /// </summary>
        public void Init()
        {
            // Only rows whose org equals Global.orgid are read, so its value at call time decides
            // the list; workid is fetched for btn_mod_Click though it is not displayed.
            dgv.DataSource = DB.GetSql("select workid,workname,typename,mobile from v_worker where org=? order by workid", Global.orgid);
        }

        private void Worker_Load(object sender, EventArgs e)
        {
            Init();
        }

        private void btn_add_Click(object sender, EventArgs e)
        {
            AddWorker aw = new AddWorker(this);
            aw.ShowDialog();
        }

        private void btn_mod_Click(object sender, EventArgs e)
        {
            if (dgv.SelectedRows.Count == 0)
            {
                MessageBox.Show("请选择要修改的员工！", "提示");
                return;
            }
            // SelectedRows is empty when nothing is picked; with MultiSelect off, index 0 is the
            // one selected row.
            string workid = ((DataRowView)dgv.SelectedRows[0].DataBoundItem)["workid"].ToString();
            AddWorker aw = new AddWorker(workid, this);
            aw.ShowDialog();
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
            DataGridViewCellStyle headerStyle = new DataGridViewCellStyle();
            this.groupBox1 = new GroupBox();
            this.btn_mod = new Button();
            this.btn_add = new Button();
            this.dgv = new DataGridView();
            this.workname = new DataGridViewTextBoxColumn();
            this.typename = new DataGridViewTextBoxColumn();
            this.mobile = new DataGridViewTextBoxColumn();
            this.groupBox1.SuspendLayout();
            ((ISupportInitialize)(this.dgv)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.groupBox1.Controls.Add(this.dgv);
            this.groupBox1.Location = new Point(66, 34);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(400, 454);
            this.groupBox1.TabIndex = 6;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "员工信息";
            // 
            // btn_add
            // 
            this.btn_add.BackColor = Color.FromArgb(192, 192, 255);
            this.btn_add.FlatStyle = FlatStyle.Popup;
            this.btn_add.Location = new Point(500, 82);
            this.btn_add.Name = "btn_add";
            this.btn_add.Size = new Size(75, 23);
            this.btn_add.TabIndex = 8;
            this.btn_add.Text = "新增员工";
            this.btn_add.UseVisualStyleBackColor = false;
            this.btn_add.Click += new EventHandler(this.btn_add_Click);
            // 
            // btn_mod
            // 
            this.btn_mod.BackColor = Color.FromArgb(192, 192, 255);
            this.btn_mod.FlatStyle = FlatStyle.Popup;
            this.btn_mod.Location = new Point(500, 181);
            this.btn_mod.Name = "btn_mod";
            this.btn_mod.Size = new Size(75, 23);
            this.btn_mod.TabIndex = 10;
            this.btn_mod.Text = "修改员工";
            this.btn_mod.UseVisualStyleBackColor = false;
            this.btn_mod.Click += new EventHandler(this.btn_mod_Click);
            // 
            // dgv
            // 
            this.dgv.AllowUserToAddRows = false;
            this.dgv.AutoGenerateColumns = false;
            this.dgv.BackgroundColor = SystemColors.ActiveCaptionText;
            headerStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            headerStyle.BackColor = Color.FromArgb(208, 215, 229);
            headerStyle.Font = new Font("宋体", 10.5F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            headerStyle.ForeColor = SystemColors.WindowText;
            headerStyle.WrapMode = DataGridViewTriState.True;
            this.dgv.ColumnHeadersDefaultCellStyle = headerStyle;
            this.dgv.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv.Columns.AddRange(new DataGridViewColumn[] {
            this.workname,
            this.typename,
            this.mobile});
            this.dgv.Dock = DockStyle.Fill;
            this.dgv.EditMode = DataGridViewEditMode.EditProgrammatically;
            this.dgv.GridColor = Color.FromArgb(208, 215, 229);
            this.dgv.Location = new Point(3, 17);
            this.dgv.MultiSelect = false;
            this.dgv.Name = "dgv";
            this.dgv.RowTemplate.Height = 23;
            this.dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgv.Size = new Size(394, 434);
            this.dgv.TabIndex = 4;
            // 
            // workname
            // 
            this.workname.DataPropertyName = "workname";
            this.workname.HeaderText = "员工姓名";
            this.workname.Name = "workname";
            this.workname.Width = 110;
            // 
            // typename
            // 
            this.typename.DataPropertyName = "typename";
            this.typename.HeaderText = "工种";
            this.typename.Name = "typename";
            this.typename.Width = 90;
            // 
            // mobile
            // 
            this.mobile.DataPropertyName = "mobile";
            this.mobile.HeaderText = "手机";
            this.mobile.Name = "mobile";
            this.mobile.Width = 110;
            // 
            // Worker
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.btn_mod);
            this.Controls.Add(this.btn_add);
            this.Controls.Add(this.groupBox1);
            this.Name = "Worker";
            this.Size = new Size(884, 570);
            this.Load += new EventHandler(this.Worker_Load);
            this.groupBox1.ResumeLayout(false);
            ((ISupportInitialize)(this.dgv)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
