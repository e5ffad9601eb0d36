/*
 * Panel listing WeChat promotions by name from wx_promote. One button opens a PromoteAdd dialog
 * for a new promotion. The other opens it with the selected row's recordid for an edit. Both
 * dialogs receive this control, and LoadDgv is public.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BRITEVEX.WeiXin
{
    /// <summary>
    /// 微信活动列表
    /// </summary>
    public class PromoteList : UserControl
    {
        private GroupBox groupBox1;
        private Button btn_mod;
        private Button btn_add;
        private GroupBox groupBox2;
        private DataGridView dgv;
        private DataGridViewTextBoxColumn promotename;
        private IContainer components = null;

        public PromoteList()
        {
            InitializeComponent();
        }

        public void LoadDgv()
        {
            dgv.DataSource = DB.GetSql("select recordid,promotename from wx_promote order by recordid");
            // AutoGenerateColumns is left at its default, so the query's recordid gets a column of
            // its own. Hiding it keeps the value readable for btn_mod_Click.
            dgv.Columns["recordid"].Visible = false;
        }

        private void PromoteList_Load(object sender, EventArgs e)
        {
            LoadDgv();
        }

        private void btn_add_Click(object sender, EventArgs e)
        {
            PromoteAdd df = new PromoteAdd(this);
            df.ShowDialog();
        }

        private void btn_mod_Click(object sender, EventArgs e)
        {
            // Selection is by full row, so a selected row carries the hidden recordid. Only the
            // first selected row is edited.
            if (dgv.SelectedRows.Count == 0)
            {
                MessageBox.Show("请选择要修改的记录！", "提示");
                return;
            }
            string recordid = dgv.SelectedRows[0].Cells["recordid"].Value.ToString();
            PromoteAdd df = new PromoteAdd(this, recordid);
            df.ShowDialog();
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
            this.groupBox1 = new GroupBox();
            this.btn_mod = new Button();
            this.btn_add = new Button();
            this.groupBox2 = new GroupBox();
            this.dgv = new DataGridView();
            this.promotename = new DataGridViewTextBoxColumn();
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
            this.btn_mod.Text = "修改活动";
            this.btn_mod.UseVisualStyleBackColor = false;
            this.btn_mod.Click += new EventHandler(this.btn_mod_Click);
            // 
            // btn_add
            // 
            this.btn_add.BackColor = Color.FromArgb(192, 192, 255);
            this.btn_add.FlatStyle = FlatStyle.Popup;
            this.btn_add.Location = new Point(352, 82);
            this.btn_add.Name = "btn_add";
            this.btn_add.Size = new Size(90, 23);
            this.btn_add.TabIndex = 8;
            this.btn_add.Text = "新增活动";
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
            this.groupBox2.Text = "微信活动";
            // 
            // dgv
            // 
            this.dgv.AllowUserToAddRows = false;
            this.dgv.BackgroundColor = SystemColors.ActiveCaptionText;
            this.dgv.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv.Columns.AddRange(new DataGridViewColumn[] {
            this.promotename});
            this.dgv.Dock = DockStyle.Fill;
            this.dgv.EditMode = DataGridViewEditMode.EditProgrammatically;
            this.dgv.GridColor = Color.FromArgb(208, 215, 229);
            this.dgv.Location = new Point(3, 17);
            this.dgv.Name = "dgv";
            this.dgv.RowTemplate.Height = 23;
            this.dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgv.Size = new Size(230, 434);
            this.dgv.TabIndex = 4;
            // 
            // promotename
            // 
            this.promotename.DataPropertyName = "promotename";
            this.promotename.HeaderText = "活动名称";
            this.promotename.Name = "promotename";
            this.promotename.Width = 150;
            // 
            // PromoteList
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Name = "PromoteList";
            this.Size = new Size(884, 570);
            this.Load += new EventHandler(this.PromoteList_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            ((ISupportInitialize)(this.dgv)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
