/*
 * A user control that lists member grades from MEMBER_GRADE in ID order, showing the name and the
 * discount. Add opens TypeAdd with this control, and Modify also passes the selected row's
 * MEMBER_GRADE_ID. LoadDgv is public and rebinds the whole grid from the database.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace BRITEVEX.Base
{
    /// <summary>
    /// 会员类型档案
    /// </summary>
    public class Type : UserControl
    {
        private GroupBox groupBox1;
        private Button btn_mod;
        private Button btn_add;
        private DataGridView dgv;
        private DataGridViewTextBoxColumn GRADE_NAME;
        private DataGridViewTextBoxColumn DISCOUNT_PERCENT;
        private IContainer components = null;

        public Type()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 重新加载会员类型
        /// </summary>
        public void LoadDgv()
        {
            // MEMBER_GRADE_ID is selected even though no column shows it, so that btn_mod_Click
            // can read it from the bound row.
            dgv.DataSource = DB.GetSql("select MEMBER_GRADE_ID,GRADE_NAME,DISCOUNT_PERCENT from MEMBER_GRADE order by MEMBER_GRADE_ID");
        }

        private void Type_Load(object sender, EventArgs e)
        {
            LoadDgv();
        }

        private void btn_add_Click(object sender, EventArgs e)
        {
            TypeAdd ta = new TypeAdd(this);
            ta.ShowDialog();
        }

        private void btn_mod_Click(object sender, EventArgs e)
        {
            if (dgv.SelectedRows.Count == 0)
            {
                MessageBox.Show("请选择要修改的会员类型！", "提示");
                return;
            }
            // This works because MultiSelect is off and the rows are DataRowViews bound by
            // LoadDgv; AllowUserToAddRows is off, so no new-row placeholder can be selected.
            string id = ((DataRowView)dgv.SelectedRows[0].DataBoundItem)["MEMBER_GRADE_ID"].ToString();
            TypeAdd ta = new TypeAdd(this, id);
            ta.ShowDialog();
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
            this.GRADE_NAME = new DataGridViewTextBoxColumn();
            this.DISCOUNT_PERCENT = new DataGridViewTextBoxColumn();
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
            this.groupBox1.Text = "会员类型信息";
            // 
            // btn_add
            // 
            this.btn_add.BackColor = Color.FromArgb(192, 192, 255);
            this.btn_add.FlatStyle = FlatStyle.Popup;
            this.btn_add.Location = new Point(500, 82);
            this.btn_add.Name = "btn_add";
            this.btn_add.Size = new Size(75, 23);
            this.btn_add.TabIndex = 8;
            this.btn_add.Text = "新增类型";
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
            this.btn_mod.Text = "修改类型";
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
            this.GRADE_NAME,
            this.DISCOUNT_PERCENT});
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
            // GRADE_NAME
            // 
            this.GRADE_NAME.DataPropertyName = "GRADE_NAME";
            this.GRADE_NAME.HeaderText = "类型名称";
            this.GRADE_NAME.Name = "GRADE_NAME";
            this.GRADE_NAME.Width = 110;
            // 
            // DISCOUNT_PERCENT
            // 
            this.DISCOUNT_PERCENT.DataPropertyName = "DISCOUNT_PERCENT";
            this.DISCOUNT_PERCENT.HeaderText = "折扣";
            this.DISCOUNT_PERCENT.Name = "DISCOUNT_PERCENT";
            this.DISCOUNT_PERCENT.Width = 90;
            // 
            // Type
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.btn_mod);
            this.Controls.Add(this.btn_add);
            this.Controls.Add(this.groupBox1);
            this.Name = "Type";
            this.Size = new Size(884, 570);
            this.Load += new EventHandler(this.Type_Load);
            this.groupBox1.ResumeLayout(false);
            ((ISupportInitialize)(this.dgv)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
