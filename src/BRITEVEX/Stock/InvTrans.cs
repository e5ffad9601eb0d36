/*
 * Lists stock transactions from p_invtrans, newest first, with product names joined in from
 * b_product. If the constructor gets a non-empty product name, the list is limited to that name
 * and the name is added to the title.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BRITEVEX.Stock
{
    /// <summary>
    /// 库存事务查询：给定商品时只列该商品的出入库记录
    /// </summary>
    public class InvTrans : Form
    {
        private string productname;
        private DataGridView dgv;
        private DataGridViewTextBoxColumn ProductName;
        private DataGridViewTextBoxColumn type;
        private DataGridViewTextBoxColumn pin;
        private DataGridViewTextBoxColumn pout;
        private DataGridViewTextBoxColumn billno;
        private DataGridViewTextBoxColumn transdt;
        private DataGridViewTextBoxColumn des;
        private IContainer components = null;

        public InvTrans(string p1)
        {
            productname = p1;
            InitializeComponent();
        }

        private void InvTrans_Load(object sender, EventArgs e)
        {
            string sql = "select b.productname,a.type,a.pin,a.pout,a.billno,a.transdt,a.des from p_invtrans a left join b_product b on a.productno=b.productno";
            // An empty string lists every product.
            if (productname != "")
            {
                this.Text = "库存事务查询：" + productname;
                // The filter is on the joined b.productname. Transactions whose product has no
                // match in b_product appear only in the unfiltered list.
                dgv.DataSource = DB.GetSql(sql + " where b.productname=? order by a.transdt desc", productname);
            }
            else
                dgv.DataSource = DB.GetSql(sql + " order by a.transdt desc");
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
            this.ProductName = new DataGridViewTextBoxColumn();
            this.type = new DataGridViewTextBoxColumn();
            this.pin = new DataGridViewTextBoxColumn();
            this.pout = new DataGridViewTextBoxColumn();
            this.billno = new DataGridViewTextBoxColumn();
            this.transdt = new DataGridViewTextBoxColumn();
            this.des = new DataGridViewTextBoxColumn();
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
            this.ProductName, this.type, this.pin, this.pout, this.billno, this.transdt, this.des});
            this.dgv.Dock = DockStyle.Fill;
            this.dgv.EditMode = DataGridViewEditMode.EditProgrammatically;
            this.dgv.GridColor = Color.FromArgb(208, 215, 229);
            this.dgv.Name = "dgv";
            this.dgv.RowTemplate.Height = 23;
            this.dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgv.TabIndex = 0;
            // 
            // ProductName
            // 
            this.ProductName.DataPropertyName = "productname";
            this.ProductName.HeaderText = "商品名称";
            this.ProductName.Name = "ProductName";
            // 
            // type
            // 
            this.type.DataPropertyName = "type";
            this.type.HeaderText = "事务类型";
            this.type.Name = "type";
            // 
            // pin
            // 
            this.pin.DataPropertyName = "pin";
            this.pin.HeaderText = "入库数量";
            this.pin.Name = "pin";
            // 
            // pout
            // 
            this.pout.DataPropertyName = "pout";
            this.pout.HeaderText = "出库数量";
            this.pout.Name = "pout";
            // 
            // billno
            // 
            this.billno.DataPropertyName = "billno";
            this.billno.HeaderText = "单号";
            this.billno.Name = "billno";
            // 
            // transdt
            // 
            this.transdt.DataPropertyName = "transdt";
            this.transdt.HeaderText = "时间";
            this.transdt.Name = "transdt";
            this.transdt.Width = 140;
            // 
            // des
            // 
            this.des.DataPropertyName = "des";
            this.des.HeaderText = "备注";
            this.des.Name = "des";
            // 
            // InvTrans
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(800, 400);
            this.Controls.Add(this.dgv);
            this.Name = "InvTrans";
            this.Text = "库存事务查询";
            this.Load += new EventHandler(this.InvTrans_Load);
            ((ISupportInitialize)(this.dgv)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
