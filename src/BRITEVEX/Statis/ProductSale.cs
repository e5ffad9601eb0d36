/*
 * Shows net sales per product for a chosen date range, with a total row at the bottom of the grid.
 * On load the product list is filled and LoadDgv runs, the query button runs it again after
 * checking the product box, and the export button passes the grid to Func.DgvToExcel. LoadDgv
 * stores the range it queried in starttime and endtime. A double-click passes that range to a
 * PSDetail dialog, so the dialog uses the range of the last query, not the pickers' current
 * values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BRITEVEX.Statis
{
    public class ProductSale : UserControl
    {
        private string starttime;
        private string endtime;
        private GroupBox groupBox1;
        private Label label1;
        private GroupBox groupBox3;
        private Label label4;
        private Label label3;
        private DateTimePicker dtp_end;
        private DateTimePicker dtp_start;
        private Button btn_query;
        private GroupBox groupBox2;
        private DataGridView dgv;
        private Button btn_Select;
        private ComboBox cmb_product;
        private Label label2;
        private DataGridViewTextBoxColumn productname;
        private DataGridViewTextBoxColumn num2;
        private DataGridViewTextBoxColumn amount2;
        private Button btn_excel;
        private System.ComponentModel.IContainer components = null;

        public ProductSale()
        {
            InitializeComponent();
        }
        public void LoadDgv()
        {
            starttime = dtp_start.Value.ToShortDateString();
            endtime = dtp_end.Value.ToShortDateString();
            // The first datediff is zero or negative when the sale falls on or after the start
            // day, and the second is zero or positive when it falls on or before the end day, so
            // both ends are inclusive: a sale on the end day gives 0 and is kept. Quantity is net
            // of returns (num-backnum), and the amount multiplies that by price and discount.
            string sql = "select productname,sum(num-backnum) as num2 ,sum((num-backnum)*price*discount) as amount2 from v_saledetail2 "
                       + " where datediff('d',saletime,'" + starttime + "')<=0 and datediff('d',saletime,'" + endtime
                       + "')>=0 and org=" + Global.orgid;
            sql += " group by productname";
            sql += " order by sum(num-backnum) desc";
            DataTable dt;
            dt = DB.GetSql(sql);
            // The total row is added after the sorted rows, so it comes last. It fills only the
            // name and amount cells and leaves quantity empty, and when there are no sales,
            // Compute yields DBNull.
            DataRow dr = dt.NewRow();
            dr["amount2"] = dt.Compute("sum(amount2)", "1=1");
            dr["productname"] = "合计：";
            dt.Rows.Add(dr);
            dgv.DataSource = dt;
            groupBox2.Text = "商品销售统计：从 " + starttime +" 到 "+endtime;        
        }

        private void ProductSale_Load(object sender, EventArgs e)
        {
            DataBind.CmbProduct(cmb_product);
            LoadDgv();
        }

        private void btn_query_Click(object sender, EventArgs e)
        {
            if (cmb_product.SelectedValue == null && cmb_product.Text != "")
            {
                MessageBox.Show("不存在此商品", "提示");
                cmb_product.Focus();
                return;
            }
            LoadDgv();
        }

        private void dgv_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (dgv.SelectedRows.Count > 0)
            {
                // On the total row this reads the row's label text as the product.
                string product = dgv.SelectedRows[0].Cells["productname"].Value.ToString();
                PSDetail ps = new PSDetail(product, starttime, endtime);
                ps.ShowDialog();
            }
        }

        private void btn_excel_Click(object sender, EventArgs e)
        {
            if (dgv.RowCount <= 0)
            {
                MessageBox.Show("没有数据可导出", "提示");
                return;
            }
            Func.DgvToExcel(dgv, " ");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Grid columns bind by DataPropertyName to the query aliases productname, num2 and
        /// amount2, and the product box, its label and btn_Select are created hidden.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle headerStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle rowHeaderStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle amountStyle = new DataGridViewCellStyle();
            this.groupBox1 = new GroupBox();
            this.cmb_product = new ComboBox();
            this.label1 = new Label();
            this.label2 = new Label();
            this.groupBox3 = new GroupBox();
            this.label4 = new Label();
            this.label3 = new Label();
            this.dtp_end = new DateTimePicker();
            this.dtp_start = new DateTimePicker();
            this.btn_query = new Button();
            this.btn_Select = new Button();
            this.groupBox2 = new GroupBox();
            this.dgv = new DataGridView();
            this.productname = new DataGridViewTextBoxColumn();
            this.num2 = new DataGridViewTextBoxColumn();
            this.amount2 = new DataGridViewTextBoxColumn();
            this.btn_excel = new Button();
            this.groupBox1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((ISupportInitialize)(this.dgv)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.cmb_product);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.groupBox3);
            this.groupBox1.Controls.Add(this.btn_Select);
            this.groupBox1.Controls.Add(this.groupBox2);
            this.groupBox1.Dock = DockStyle.Fill;
            this.groupBox1.Location = new Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(988, 640);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            // 
            // cmb_product
            // 
            this.cmb_product.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmb_product.FormattingEnabled = true;
            this.cmb_product.Location = new Point(573, 74);
            this.cmb_product.Name = "cmb_product";
            this.cmb_product.Size = new Size(146, 20);
            this.cmb_product.TabIndex = 126;
            this.cmb_product.Visible = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ForeColor = Color.DarkRed;
            this.label1.Location = new Point(21, 73);
            this.label1.Name = "label1";
            this.label1.Size = new Size(113, 12);
            this.label1.TabIndex = 18;
            this.label1.Text = "双击可查看明细记录";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(518, 79);
            this.label2.Name = "label2";
            this.label2.Size = new Size(41, 12);
            this.label2.TabIndex = 127;
            this.label2.Text = "商品：";
            this.label2.Visible = false;
            // 
            // groupBox3
            // 
            this.groupBox3.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBox3.Controls.Add(this.btn_excel);
            this.groupBox3.Controls.Add(this.label4);
            this.groupBox3.Controls.Add(this.label3);
            this.groupBox3.Controls.Add(this.dtp_end);
            this.groupBox3.Controls.Add(this.dtp_start);
            this.groupBox3.Controls.Add(this.btn_query);
            this.groupBox3.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.groupBox3.Location = new Point(6, 14);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new Size(871, 50);
            this.groupBox3.TabIndex = 17;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "查询";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(234, 24);
            this.label4.Name = "label4";
            this.label4.Size = new Size(65, 12);
            this.label4.TabIndex = 18;
            this.label4.Text = "结束时间：";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(16, 25);
            this.label3.Name = "label3";
            this.label3.Size = new Size(65, 12);
            this.label3.TabIndex = 17;
            this.label3.Text = "开始时间：";
            // 
            // dtp_end
            // 
            this.dtp_end.CalendarFont = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.dtp_end.Location = new Point(312, 19);
            this.dtp_end.Name = "dtp_end";
            this.dtp_end.Size = new Size(123, 21);
            this.dtp_end.TabIndex = 16;
            // 
            // dtp_start
            // 
            this.dtp_start.CalendarFont = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.dtp_start.Location = new Point(96, 20);
            this.dtp_start.Name = "dtp_start";
            this.dtp_start.Size = new Size(123, 21);
            this.dtp_start.TabIndex = 14;
            // 
            // btn_query
            // 
            this.btn_query.BackColor = Color.FromArgb(192, 192, 255);
            this.btn_query.FlatStyle = FlatStyle.Popup;
            this.btn_query.Location = new Point(475, 19);
            this.btn_query.Name = "btn_query";
            this.btn_query.Size = new Size(58, 22);
            this.btn_query.TabIndex = 13;
            this.btn_query.Text = "查询";
            this.btn_query.UseVisualStyleBackColor = false;
            this.btn_query.Click += new EventHandler(this.btn_query_Click);
            // 
            // btn_Select
            // 
            this.btn_Select.BackColor = Color.FromArgb(192, 192, 255);
            this.btn_Select.FlatStyle = FlatStyle.Popup;
            this.btn_Select.Location = new Point(738, 72);
            this.btn_Select.Name = "btn_Select";
            this.btn_Select.Size = new Size(53, 25);
            this.btn_Select.TabIndex = 139;
            this.btn_Select.Text = "浏览";
            this.btn_Select.UseVisualStyleBackColor = false;
            this.btn_Select.Visible = false;
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBox2.Controls.Add(this.dgv);
            this.groupBox2.Location = new Point(3, 93);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new Size(982, 544);
            this.groupBox2.TabIndex = 6;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "商品销售统计";
            // 
            // dgv
            // 
            this.dgv.AllowUserToAddRows = false;
            this.dgv.BackgroundColor = SystemColors.ActiveCaptionText;
            headerStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            headerStyle.BackColor = Color.FromArgb(208, 215, 229);
            headerStyle.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            headerStyle.ForeColor = SystemColors.WindowText;
            headerStyle.SelectionBackColor = SystemColors.Highlight;
            headerStyle.SelectionForeColor = SystemColors.HighlightText;
            headerStyle.WrapMode = DataGridViewTriState.True;
            this.dgv.ColumnHeadersDefaultCellStyle = headerStyle;
            this.dgv.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv.Columns.AddRange(new DataGridViewColumn[] {
            this.productname,
            this.num2,
            this.amount2});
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
            this.dgv.Size = new Size(976, 524);
            this.dgv.TabIndex = 4;
            this.dgv.CellMouseDoubleClick += new DataGridViewCellMouseEventHandler(this.dgv_CellMouseDoubleClick);
            // 
            // productname
            // 
            this.productname.DataPropertyName = "productname";
            this.productname.HeaderText = "商品名称";
            this.productname.Name = "productname";
            // 
            // num2
            // 
            this.num2.DataPropertyName = "num2";
            this.num2.HeaderText = "累计销售数量";
            this.num2.Name = "num2";
            this.num2.Width = 120;
            // 
            // amount2
            // 
            this.amount2.DataPropertyName = "amount2";
            amountStyle.Format = "N2";
            amountStyle.NullValue = null;
            this.amount2.DefaultCellStyle = amountStyle;
            this.amount2.HeaderText = "累计销售金额";
            this.amount2.Name = "amount2";
            this.amount2.Width = 120;
            // 
            // btn_excel
            // 
            this.btn_excel.BackColor = Color.FromArgb(192, 192, 255);
            this.btn_excel.FlatStyle = FlatStyle.Popup;
            this.btn_excel.Location = new Point(569, 18);
            this.btn_excel.Name = "btn_excel";
            this.btn_excel.Size = new Size(66, 24);
            this.btn_excel.TabIndex = 20;
            this.btn_excel.Text = "数据导出";
            this.btn_excel.UseVisualStyleBackColor = false;
            this.btn_excel.Click += new EventHandler(this.btn_excel_Click);
            // 
            // ProductSale
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Name = "ProductSale";
            this.Size = new Size(988, 640);
            this.Load += new EventHandler(this.ProductSale_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            ((ISupportInitialize)(this.dgv)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
