/*
 * Lists sale lines from v_saledetail2 for a date range within the current organization, optionally
 * narrowed to one product name. The constructor stores the product, start and end strings. The
 * Load handler builds the title, runs the query and binds the result to the grid sorted by sale
 * time.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BRITEVEX.Statis
{
    /// <summary>
    /// 商品销售明细：合计行（"合计："）列出所有商品
    /// </summary>
    public class PSDetail : Form
    {
        private string product, starttime, endtime;
        private DataGridView dgv;
        private DataGridViewTextBoxColumn saleno;
        private DataGridViewTextBoxColumn productname;
        private DataGridViewTextBoxColumn price;
        private DataGridViewTextBoxColumn num;
        private DataGridViewTextBoxColumn backnum;
        private DataGridViewTextBoxColumn discount;
        private DataGridViewTextBoxColumn amount;
        private DataGridViewTextBoxColumn workname;
        private DataGridViewTextBoxColumn saletime;
        private IContainer components = null;

        public PSDetail(string p1, string p2, string p3)
        {
            product = p1;
            starttime = p2;
            endtime = p3;
            InitializeComponent();
        }

        /// <summary>
        /// datediff('d',saletime,start)&lt;=0 keeps sales on or after the start day, and the second
        /// test keeps sales on or before the end day, so both end days are included. Global.orgid
        /// is parsed as an int, which throws if it is not numeric.
        /// </summary>
        private void PSDetail_Load(object sender, EventArgs e)
        {
            // 与统计相同的条件：按整天比较，只取当前机构
            string sql = "select saleno,productname,price,num,backnum,discount,amount,workname,saletime from v_saledetail2"
                       + " where datediff('d',saletime,?)<=0 and datediff('d',saletime,?)>=0 and org=?";
            this.Text = "商品销售明细：从 " + starttime + " 到 " + endtime;
            // Passing the totals-row label 合计： skips the name filter.
            if (product == "合计：")
                dgv.DataSource = DB.GetSql(sql + " order by saletime", starttime, endtime, int.Parse(Global.orgid));
            else
            {
                this.Text += "  " + product;
                // The product name is bound last because its ? comes after org=?, so the
                // parameters run start, end, organization, name.
                dgv.DataSource = DB.GetSql(sql + " and productname=? order by saletime", starttime, endtime, int.Parse(Global.orgid), product);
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

        private void InitializeComponent()
        {
            this.dgv = new DataGridView();
            this.saleno = new DataGridViewTextBoxColumn();
            this.productname = new DataGridViewTextBoxColumn();
            this.price = new DataGridViewTextBoxColumn();
            this.num = new DataGridViewTextBoxColumn();
            this.backnum = new DataGridViewTextBoxColumn();
            this.discount = new DataGridViewTextBoxColumn();
            this.amount = new DataGridViewTextBoxColumn();
            this.workname = new DataGridViewTextBoxColumn();
            this.saletime = new DataGridViewTextBoxColumn();
            ((ISupportInitialize)(this.dgv)).BeginInit();
            this.SuspendLayout();
            // 
            // dgv
            // 
            this.dgv.AllowUserToAddRows = false;
            this.dgv.AutoGenerateColumns = false;
            this.dgv.BackgroundColor = SystemColors.ActiveCaptionText;
            this.dgv.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv.Columns.AddRange(new DataGridViewColumn[] {
            this.saleno, this.productname, this.price, this.num, this.backnum, this.discount, this.amount, this.workname, this.saletime});
            this.dgv.Dock = DockStyle.Fill;
            this.dgv.EditMode = DataGridViewEditMode.EditProgrammatically;
            this.dgv.GridColor = Color.FromArgb(208, 215, 229);
            this.dgv.Name = "dgv";
            this.dgv.RowTemplate.Height = 23;
            this.dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgv.TabIndex = 0;
            // 
            // saleno
            // 
            this.saleno.DataPropertyName = "saleno";
            this.saleno.HeaderText = "销售单号";
            this.saleno.Name = "saleno";
            // 
            // productname
            // 
            this.productname.DataPropertyName = "productname";
            this.productname.HeaderText = "商品名称";
            this.productname.Name = "productname";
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
            this.num.HeaderText = "数量";
            this.num.Name = "num";
            // 
            // backnum
            // 
            this.backnum.DataPropertyName = "backnum";
            this.backnum.HeaderText = "退货数量";
            this.backnum.Name = "backnum";
            // 
            // discount
            // 
            this.discount.DataPropertyName = "discount";
            this.discount.HeaderText = "折扣";
            this.discount.Name = "discount";
            // 
            // amount
            // 
            this.amount.DataPropertyName = "amount";
            this.amount.DefaultCellStyle.Format = "f2";
            this.amount.HeaderText = "金额";
            this.amount.Name = "amount";
            // 
            // workname
            // 
            this.workname.DataPropertyName = "workname";
            this.workname.HeaderText = "员工";
            this.workname.Name = "workname";
            // 
            // saletime
            // 
            this.saletime.DataPropertyName = "saletime";
            this.saletime.HeaderText = "销售时间";
            this.saletime.Name = "saletime";
            this.saletime.Width = 140;
            // 
            // PSDetail
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(900, 400);
            this.Controls.Add(this.dgv);
            this.Name = "PSDetail";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "商品销售明细";
            this.Load += new EventHandler(this.PSDetail_Load);
            ((ISupportInitialize)(this.dgv)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
