/*
 * Lists the current organization's return records between two chosen dates, optionally narrowed by
 * part of a sale number. LoadDgv builds the query, binds the grid and hides the return-number
 * column. It runs when the control loads and on each query click. Double-clicking a row opens a
 * modal detail dialog keyed by that hidden return number, and the export button hands the grid to
 * an export helper only when the grid has rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BRITEVEX.Sale
{
    public class BackQuery : UserControl
    {
        private GroupBox groupBox1;
        private GroupBox groupBox2;
        private DataGridView dgv;
        private Label label2;
        private Label label4;
        private Label label3;
        private DateTimePicker dtp_end;
        private DateTimePicker dtp_start;
        private Button btn_query;
        private TextBox txb_no;
        private Label label1;
        private DataGridViewTextBoxColumn saleno;
        private DataGridViewTextBoxColumn saletype;
        private DataGridViewTextBoxColumn member;
        private DataGridViewTextBoxColumn member_name;
        private DataGridViewTextBoxColumn backtime;
        private DataGridViewTextBoxColumn operator2;
        private DataGridViewTextBoxColumn cardback;
        private DataGridViewTextBoxColumn cashback;
        private Button btn_excel;
        private IContainer components = null;

        public BackQuery()
        {
            InitializeComponent();
        }

        public void LoadDgv()
        {
            // Only the day part of each picker is kept, and datediff('d', ...) compares whole
            // days, so both ends are inclusive. For example, with start 3rd and end 5th, a return
            // at 18:00 on the 5th gives a difference of 0 and is listed.
            string startDate = dtp_start.Value.ToShortDateString();
            string endDate = dtp_end.Value.ToShortDateString();
            //历史数据
            string hissql = "select b.saleno,b.saletype,b.member,b.member_name,a.backtime,a.operator,a.cardback,a.cashback,a.backno from s_backmain a left join v_salemain b on a.saleno=b.saleno where a.org=" + Global.orgid + " and datediff('d',backtime,'" + startDate + "')<=0 and datediff('d',backtime,'" + endDate + "')>=0";          

            // This is a substring match on the sale number, with single quotes doubled inside the
            // SQL literal.
            if (txb_no.Text.Trim() != "")
                hissql = hissql + " and b.saleno like'%" + txb_no.Text.Trim().Replace("'", "''") + "%'";

            dgv.DataSource = DB.GetSql(hissql); 
            dgv.Columns["cashback"].DefaultCellStyle.Format = "f2";
            dgv.Columns["cardback"].DefaultCellStyle.Format = "f2"; 
            // backno has no designer column and is added when the grid is bound. It stays hidden
            // but is read on double-click.
            dgv.Columns["backno"].Visible = false;
        }

        private void BackQuery_Load(object sender, EventArgs e)
        {
            LoadDgv();
        }

        private void btn_query_Click(object sender, EventArgs e)
        {
            LoadDgv();
            // Added rows are disabled, so a count of zero means the query returned nothing.
            if (dgv.Rows.Count == 0)
            {
                MessageBox.Show("没有满足条件的记录！", "提示");
            }
        }

        private void dgv_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (dgv.SelectedRows.Count > 0)
            {
                // Full-row selection keeps SelectedRows filled after a double-click.
                string backno = dgv.SelectedRows[0].Cells["backno"].Value.ToString();
                BackDetail bd = new BackDetail(backno);
                bd.ShowDialog();
                bd.Dispose();
            }
        }

        private void btn_excel_Click(object sender, EventArgs e)
        {
            if (dgv.RowCount <= 0)
            {
                MessageBox.Show("没有数据可导出", "提示");
            }
            else
                Func.DgvToExcel(dgv, " ");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each column's DataPropertyName matches a query alias; operator2 binds to "operator".
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle headerStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle rowHeaderStyle = new DataGridViewCellStyle();
            this.groupBox1 = new GroupBox();
            this.groupBox2 = new GroupBox();
            this.label1 = new Label();
            this.dgv = new DataGridView();
            this.saleno = new DataGridViewTextBoxColumn();
            this.saletype = new DataGridViewTextBoxColumn();
            this.member = new DataGridViewTextBoxColumn();
            this.member_name = new DataGridViewTextBoxColumn();
            this.backtime = new DataGridViewTextBoxColumn();
            this.operator2 = new DataGridViewTextBoxColumn();
            this.cardback = new DataGridViewTextBoxColumn();
            this.cashback = new DataGridViewTextBoxColumn();
            this.txb_no = new TextBox();
            this.btn_query = new Button();
            this.label2 = new Label();
            this.dtp_start = new DateTimePicker();
            this.label4 = new Label();
            this.dtp_end = new DateTimePicker();
            this.label3 = new Label();
            this.btn_excel = new Button();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((ISupportInitialize)this.dgv).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.groupBox2);
            this.groupBox1.Dock = DockStyle.Fill;
            this.groupBox1.Location = new Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(962, 557);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            // 
            // groupBox2
            // 
            this.groupBox2.AutoSize = true;
            this.groupBox2.Controls.Add(this.btn_excel);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.dgv);
            this.groupBox2.Controls.Add(this.txb_no);
            this.groupBox2.Controls.Add(this.btn_query);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.dtp_start);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this.dtp_end);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Dock = DockStyle.Fill;
            this.groupBox2.Location = new Point(3, 17);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new Size(956, 537);
            this.groupBox2.TabIndex = 6;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "退货记录";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ForeColor = Color.DarkRed;
            this.label1.Location = new Point(19, 55);
            this.label1.Name = "label1";
            this.label1.Size = new Size(113, 12);
            this.label1.TabIndex = 18;
            this.label1.Text = "双击可查看明细记录";
            // 
            // dgv
            // 
            this.dgv.AllowUserToAddRows = false;
            this.dgv.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.dgv.BackgroundColor = SystemColors.ActiveCaptionText;
            headerStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            headerStyle.BackColor = Color.FromArgb(208, 215, 229);
            headerStyle.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, 134);
            headerStyle.ForeColor = SystemColors.WindowText;
            headerStyle.SelectionBackColor = SystemColors.Highlight;
            headerStyle.SelectionForeColor = SystemColors.HighlightText;
            headerStyle.WrapMode = DataGridViewTriState.True;
            this.dgv.ColumnHeadersDefaultCellStyle = headerStyle;
            this.dgv.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv.Columns.AddRange(new DataGridViewColumn[] {
                this.saleno,
                this.saletype,
                this.member,
                this.member_name,
                this.backtime,
                this.operator2,
                this.cardback,
                this.cashback});
            this.dgv.EditMode = DataGridViewEditMode.EditProgrammatically;
            this.dgv.GridColor = Color.FromArgb(208, 215, 229);
            this.dgv.Location = new Point(3, 84);
            this.dgv.Name = "dgv";
            rowHeaderStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            rowHeaderStyle.BackColor = Color.FromArgb(208, 215, 229);
            rowHeaderStyle.Font = new Font("宋体", 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
            rowHeaderStyle.ForeColor = SystemColors.WindowText;
            rowHeaderStyle.SelectionBackColor = SystemColors.Highlight;
            rowHeaderStyle.SelectionForeColor = SystemColors.HighlightText;
            rowHeaderStyle.WrapMode = DataGridViewTriState.True;
            this.dgv.RowHeadersDefaultCellStyle = rowHeaderStyle;
            this.dgv.RowTemplate.Height = 23;
            this.dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgv.Size = new Size(940, 441);
            this.dgv.TabIndex = 4;
            this.dgv.CellMouseDoubleClick += new DataGridViewCellMouseEventHandler(this.dgv_CellMouseDoubleClick);
            // 
            // saleno
            // 
            this.saleno.DataPropertyName = "saleno";
            this.saleno.HeaderText = "销售单号";
            this.saleno.Name = "saleno";
            this.saleno.Width = 150;
            // 
            // saletype
            // 
            this.saletype.DataPropertyName = "saletype";
            this.saletype.HeaderText = "消费类型";
            this.saletype.Name = "saletype";
            // 
            // member
            // 
            this.member.DataPropertyName = "member";
            this.member.HeaderText = "会员号";
            this.member.Name = "member";
            this.member.Width = 90;
            // 
            // member_name
            // 
            this.member_name.DataPropertyName = "member_name";
            this.member_name.HeaderText = "会员姓名";
            this.member_name.Name = "member_name";
            // 
            // backtime
            // 
            this.backtime.DataPropertyName = "backtime";
            this.backtime.HeaderText = "退货时间";
            this.backtime.Name = "backtime";
            this.backtime.Width = 120;
            // 
            // operator2
            // 
            this.operator2.DataPropertyName = "operator";
            this.operator2.HeaderText = "操作员";
            this.operator2.Name = "operator2";
            this.operator2.Width = 130;
            // 
            // cardback
            // 
            this.cardback.DataPropertyName = "cardback";
            this.cardback.HeaderText = "卡上退款";
            this.cardback.Name = "cardback";
            // 
            // cashback
            // 
            this.cashback.DataPropertyName = "cashback";
            this.cashback.HeaderText = "现金退款";
            this.cashback.Name = "cashback";
            // 
            // txb_no
            // 
            this.txb_no.Location = new Point(90, 23);
            this.txb_no.Name = "txb_no";
            this.txb_no.Size = new Size(198, 21);
            this.txb_no.TabIndex = 116;
            // 
            // btn_query
            // 
            this.btn_query.BackColor = Color.FromArgb(192, 192, 255);
            this.btn_query.FlatStyle = FlatStyle.Popup;
            this.btn_query.Location = new Point(634, 23);
            this.btn_query.Name = "btn_query";
            this.btn_query.Size = new Size(54, 25);
            this.btn_query.TabIndex = 13;
            this.btn_query.Text = "查询";
            this.btn_query.UseVisualStyleBackColor = false;
            this.btn_query.Click += new EventHandler(this.btn_query_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(19, 27);
            this.label2.Name = "label2";
            this.label2.Size = new Size(65, 12);
            this.label2.TabIndex = 19;
            this.label2.Text = "销售单号：";
            // 
            // dtp_start
            // 
            this.dtp_start.CalendarFont = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.dtp_start.Format = DateTimePickerFormat.Short;
            this.dtp_start.Location = new Point(364, 24);
            this.dtp_start.Name = "dtp_start";
            this.dtp_start.Size = new Size(87, 21);
            this.dtp_start.TabIndex = 14;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(462, 30);
            this.label4.Name = "label4";
            this.label4.Size = new Size(65, 12);
            this.label4.TabIndex = 18;
            this.label4.Text = "结束时间：";
            // 
            // dtp_end
            // 
            this.dtp_end.CalendarFont = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.dtp_end.Format = DateTimePickerFormat.Short;
            this.dtp_end.Location = new Point(529, 25);
            this.dtp_end.Name = "dtp_end";
            this.dtp_end.Size = new Size(90, 21);
            this.dtp_end.TabIndex = 16;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(301, 30);
            this.label3.Name = "label3";
            this.label3.Size = new Size(65, 12);
            this.label3.TabIndex = 17;
            this.label3.Text = "开始时间：";
            // 
            // btn_excel
            // 
            this.btn_excel.BackColor = Color.FromArgb(192, 192, 255);
            this.btn_excel.FlatStyle = FlatStyle.Popup;
            this.btn_excel.Location = new Point(710, 23);
            this.btn_excel.Name = "btn_excel";
            this.btn_excel.Size = new Size(63, 25);
            this.btn_excel.TabIndex = 150;
            this.btn_excel.Text = "数据导出";
            this.btn_excel.UseVisualStyleBackColor = false;
            this.btn_excel.Click += new EventHandler(this.btn_excel_Click);
            // 
            // BackQuery
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Name = "BackQuery";
            this.Size = new Size(962, 557);
            this.Load += new EventHandler(this.BackQuery_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((ISupportInitialize)this.dgv).EndInit();
            this.ResumeLayout(false);
        }
    }
}
