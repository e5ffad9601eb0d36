/*
 * Lists the rows of sys_org in a grid, showing only the name column, and opens an OrgAdd dialog to
 * add a row or to edit the selected one. The dialog receives this control, and LoadDgv is public,
 * so the grid can be reloaded after changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BRITEVEX.Sys
{
    public class Org :UserControl
    {
        private GroupBox groupBox1;
        private Button btn_mod;
        private Button btn_add;
        private GroupBox groupBox2;
        private DataGridView dgv;
        private DataGridViewTextBoxColumn orgname;
        private System.ComponentModel.IContainer components = null;

        public Org()
        {
            InitializeComponent();
        }
        public void LoadDgv()
        {
            dgv.DataSource = DB.GetSql("select * from sys_org");
            // The query selects every column, and the grid auto-generates columns for those not
            // bound already, so orgid and state are hidden here. If either column is missing from
            // the table, the indexer yields null and this line throws.
            dgv.Columns["orgid"].Visible = false;
            dgv.Columns["state"].Visible = false;
        }

        private void Org_Load(object sender, EventArgs e)
        {
            LoadDgv();
        }

        private void btn_add_Click(object sender, EventArgs e)
        {
            OrgAdd df = new OrgAdd(this);
            df.ShowDialog();
            // A form shown with ShowDialog is not disposed when it closes, so it is released here.
            df.Dispose();
        }

        private void btn_mod_Click(object sender, EventArgs e)
        {
            if(dgv.SelectedRows.Count==0)
            {
                MessageBox.Show("请选择要修改的记录！","提示");
                return;
            }
            string orgid = dgv.SelectedRows[0].Cells["orgid"].Value.ToString();
            OrgAdd df = new OrgAdd(this,orgid);
            df.ShowDialog();
            df.Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            DataGridViewCellStyle headerStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle rowHeaderStyle = new DataGridViewCellStyle();
            this.groupBox1 = new GroupBox();
            this.btn_mod = new Button();
            this.btn_add = new Button();
            this.groupBox2 = new GroupBox();
            this.dgv = new DataGridView();
            this.orgname = new DataGridViewTextBoxColumn();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((ISupportInitialize)(this.dgv)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btn_mod);
            this.groupBox1.Controls.Add(this.btn_add);
            this.groupBox1.Controls.Add(this.groupBox2);
            this.groupBox1.Dock = DockStyle.Fill;
            this.groupBox1.Location = new Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(884, 570);
            this.groupBox1.TabIndex = 4;
            this.groupBox1.TabStop = false;
            // 
            // btn_mod
            // 
            this.btn_mod.BackColor = Color.FromArgb(192, 192, 255);
            this.btn_mod.FlatStyle = FlatStyle.Popup;
            this.btn_mod.Location = new Point(352, 181);
            this.btn_mod.Name = "btn_mod";
            this.btn_mod.Size = new Size(90, 23);
            this.btn_mod.TabIndex = 10;
            this.btn_mod.Text = "修改组织机构";
            this.btn_mod.UseVisualStyleBackColor = false;
            this.btn_mod.Click += new EventHandler(this.btn_mod_Click);
            // 
            // btn_add
            // 
            this.btn_add.BackColor = Color.FromArgb(192, 192, 255);
            this.btn_add.FlatStyle = FlatStyle.Popup;
            this.btn_add.Location = new Point(354, 82);
            this.btn_add.Name = "btn_add";
            this.btn_add.Size = new Size(88, 23);
            this.btn_add.TabIndex = 8;
            this.btn_add.Text = "新增组织机构";
            this.btn_add.UseVisualStyleBackColor = false;
            this.btn_add.Click += new EventHandler(this.btn_add_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.groupBox2.Controls.Add(this.dgv);
            this.groupBox2.Location = new Point(66, 34);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new Size(236, 454);
            this.groupBox2.TabIndex = 6;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "组织机构信息";
            // 
            // dgv
            // 
            this.dgv.AllowUserToAddRows = false;
            this.dgv.BackgroundColor = SystemColors.ActiveCaptionText;
            headerStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            headerStyle.BackColor = Color.FromArgb(208, 215, 229);
            headerStyle.Font = new Font("宋体", 10.5F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            headerStyle.ForeColor = SystemColors.WindowText;
            headerStyle.SelectionBackColor = SystemColors.Highlight;
            headerStyle.SelectionForeColor = SystemColors.HighlightText;
            headerStyle.WrapMode = DataGridViewTriState.True;
            this.dgv.ColumnHeadersDefaultCellStyle = headerStyle;
            this.dgv.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv.Columns.AddRange(new DataGridViewColumn[] {
            this.orgname});
            this.dgv.Dock = DockStyle.Fill;
            this.dgv.EditMode = DataGridViewEditMode.EditProgrammatically;
            this.dgv.GridColor = Color.FromArgb(208, 215, 229);
            this.dgv.Location = new Point(3, 17);
            this.dgv.Name = "dgv";
            rowHeaderStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            rowHeaderStyle.BackColor = Color.FromArgb(208, 215, 229);
            rowHeaderStyle.Font = new Font("宋体", 10.5F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            rowHeaderStyle.ForeColor = SystemColors.WindowText;
            rowHeaderStyle.SelectionBackColor = SystemColors.Highlight;
            rowHeaderStyle.SelectionForeColor = SystemColors.HighlightText;
            rowHeaderStyle.WrapMode = DataGridViewTriState.True;
            this.dgv.RowHeadersDefaultCellStyle = rowHeaderStyle;
            this.dgv.RowTemplate.Height = 23;
            this.dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgv.Size = new Size(230, 434);
            this.dgv.TabIndex = 4;
            // 
            // orgname
            // 
            this.orgname.DataPropertyName = "orgname";
            this.orgname.HeaderText = "组织机构名称";
            this.orgname.Name = "orgname";
            this.orgname.Width = 150;
            // 
            // Org
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Name = "Org";
            this.Size = new Size(884, 570);
            this.Load += new EventHandler(this.Org_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            ((ISupportInitialize)(this.dgv)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
