/*
 * Shows the product lines of one return slip in a read-only grid. The slip number is passed to the
 * constructor, and product names are joined in from the product table when the form loads.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BRITEVEX.Sale
{
    /// <summary>
    /// 退货明细
    /// </summary>
    public class BackDetail : Form
    {
        private string backno;
        private DataGridView dgv;
        private DataGridViewTextBoxColumn productname;
        private DataGridViewTextBoxColumn price;
        private DataGridViewTextBoxColumn num;
        private DataGridViewTextBoxColumn amount;
        private IContainer components = null;

        public BackDetail(string p1)
        {
            backno = p1;//接收退货单号
            InitializeComponent();
        }

        private void BackDetail_Load(object sender, EventArgs e)
        {
            // The single ? is bound to backno. The left join keeps return lines whose product code
            // has no match in b_product, so their name cell shows empty.
            dgv.DataSource = DB.GetSql("select b.productname,a.price,a.num,a.amount from s_backdetail a left join b_product b on a.product=b.productno where a.backno=?", backno);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.dgv = new DataGridView();
            this.productname = new DataGridViewTextBoxColumn();
            this.price = new DataGridViewTextBoxColumn();
            this.num = new DataGridViewTextBoxColumn();
            this.amount = new DataGridViewTextBoxColumn();
            ((ISupportInitialize)(this.dgv)).BeginInit();
            this.SuspendLayout();
            // 
            // dgv
            // 
            this.dgv.AllowUserToAddRows = false;
            this.dgv.AutoGenerateColumns = false;
            this.dgv.BackgroundColor = SystemColors.ActiveCaptionText;
            this.dgv.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv.Columns.AddRange(new DataGridViewColumn[] { this.productname, this.price, this.num, this.amount });
            this.dgv.Dock = DockStyle.Fill;
            this.dgv.EditMode = DataGridViewEditMode.EditProgrammatically;
            this.dgv.GridColor = Color.FromArgb(208, 215, 229);
            this.dgv.Name = "dgv";
            this.dgv.RowTemplate.Height = 23;
            this.dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgv.TabIndex = 0;
            // 
            // productname
            // 
            this.productname.DataPropertyName = "productname";
            this.productname.HeaderText = "商品名称";
            this.productname.Name = "productname";
            this.productname.Width = 150;
            // 
            // price
            // 
            this.price.DataPropertyName = "price";
            this.price.DefaultCellStyle.Format = "f2";
            this.price.HeaderText = "单价";
            this.price.Name = "price";
            // 
            // num
            // 
            this.num.DataPropertyName = "num";
            this.num.HeaderText = "退货数量";
            this.num.Name = "num";
            // 
            // amount
            // 
            this.amount.DataPropertyName = "amount";
            this.amount.DefaultCellStyle.Format = "f2";
            this.amount.HeaderText = "退货金额";
            this.amount.Name = "amount";
            // 
            // BackDetail
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(500, 300);
            this.Controls.Add(this.dgv);
            this.Name = "BackDetail";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "退货明细";
            this.Load += new EventHandler(this.BackDetail_Load);
            ((ISupportInitialize)(this.dgv)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
