/*
 * Lists exchange orders for the operator's organisation: LoadDgv runs on load and on 查询, binding
 * s_bonusmain joined to member names, newest first. Double-clicking a row opens BonusDetail
 * modally with that order number and this control.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace BRITEVEX.Member
{
    /// <summary>
    /// 积分兑换查询：本机构的兑换单，双击查看明细(可注销兑换记录)
    /// </summary>
    public class BonusQuery : UserControl
    {
        private GroupBox groupBox2;
        private Label label2;
        private TextBox txb_no;
        private Button btn_query;
        private GroupBox groupBox1;
        private DataGridView dgv;
        private IContainer components = null;

        public BonusQuery()
        {
            InitializeComponent();
        }

        //会员号为空时列出全部兑换单
        public void LoadDgv()
        {
            string sql = "select a.bonusno as 兑换单号,a.member as 会员号,b.member_name as 会员姓名,a.bonus as 兑换积分,a.bonustime as 兑换时间,a.operator as 操作员";
            sql += " from s_bonusmain a left join member b on a.member=b.member_no where a.org=? and (?='' or a.member=?) order by a.bonustime desc";
            string no = txb_no.Text.Trim();
            // The member number is bound twice to fill both placeholders of (?='' or a.member=?).
            // orgid must be numeric, since it is converted to int.
            DataTable dt = DB.GetSql(sql, Convert.ToInt32(Global.orgid), no, no);
            dgv.DataSource = dt;
            // The title shows the row count, e.g. 兑换单列表：12.
            groupBox1.Text = "兑换单列表：" + dt.Rows.Count.ToString();
        }

        private void BonusQuery_Load(object sender, EventArgs e)
        {
            LoadDgv();
        }

        private void btn_query_Click(object sender, EventArgs e)
        {
            LoadDgv();
        }

        private void dgv_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (dgv.SelectedRows.Count > 0)
            {
                // Reads the column by the Chinese alias from the select, so renaming that alias
                // breaks this lookup.
                BonusDetail f = new BonusDetail(dgv.SelectedRows[0].Cells["兑换单号"].Value.ToString(), this);
                f.ShowDialog();
            }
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
            this.groupBox2 = new GroupBox();
            this.label2 = new Label();
            this.txb_no = new TextBox();
            this.btn_query = new Button();
            this.groupBox1 = new GroupBox();
            this.dgv = new DataGridView();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((ISupportInitialize)(this.dgv)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.txb_no);
            this.groupBox2.Controls.Add(this.btn_query);
            this.groupBox2.Location = new Point(10, 3);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new Size(1016, 55);
            this.groupBox2.TabIndex = 0;
            this.groupBox2.TabStop = false;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(6, 24);
            this.label2.Name = "label2";
            this.label2.Size = new Size(53, 12);
            this.label2.Text = "会员号：";
            // 
            // txb_no
            // 
            this.txb_no.Location = new Point(65, 20);
            this.txb_no.Name = "txb_no";
            this.txb_no.Size = new Size(159, 21);
            this.txb_no.TabIndex = 1;
            // 
            // btn_query
            // 
            this.btn_query.BackColor = Color.FromArgb(192, 192, 255);
            this.btn_query.FlatStyle = FlatStyle.Popup;
            this.btn_query.Location = new Point(240, 19);
            this.btn_query.Name = "btn_query";
            this.btn_query.Size = new Size(42, 23);
            this.btn_query.TabIndex = 2;
            this.btn_query.Text = "查询";
            this.btn_query.UseVisualStyleBackColor = false;
            this.btn_query.Click += new EventHandler(this.btn_query_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBox1.Controls.Add(this.dgv);
            this.groupBox1.Location = new Point(10, 64);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(1016, 482);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "兑换单列表";
            // 
            // dgv
            // 
            this.dgv.AllowUserToAddRows = false;
            this.dgv.BackgroundColor = SystemColors.ActiveCaptionText;
            headerStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            headerStyle.BackColor = Color.FromArgb(208, 215, 229);
            headerStyle.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.dgv.ColumnHeadersDefaultCellStyle = headerStyle;
            this.dgv.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv.Dock = DockStyle.Fill;
            this.dgv.EditMode = DataGridViewEditMode.EditProgrammatically;
            this.dgv.GridColor = Color.FromArgb(208, 215, 229);
            this.dgv.Name = "dgv";
            this.dgv.RowTemplate.Height = 23;
            this.dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgv.TabIndex = 4;
            this.dgv.CellMouseDoubleClick += new DataGridViewCellMouseEventHandler(this.dgv_CellMouseDoubleClick);
            // 
            // BonusQuery
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Name = "BonusQuery";
            this.Padding = new Padding(10);
            this.Size = new Size(1036, 556);
            this.Load += new EventHandler(this.BonusQuery_Load);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            ((ISupportInitialize)(this.dgv)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
