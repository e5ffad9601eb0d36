/*
 * Records a stock count for the product selected in the parent InvMain grid. Load reads the
 * product number, name and book quantity from that row, and the user types the counted quantity.
 * Save writes a P_InvCheck row and, when the counts differ, a P_InvTrans row, passing both to
 * DB.ExecuteNonQueryList in one call. It then closes the form and reloads the parent grid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BRITEVEX.Stock
{
    /// <summary>
    /// 库存盘点处理：对库存表中选中的商品录入实盘数量，差额记入盘点表和库存事务
    /// </summary>
    public class Check : Form
    {
        private InvMain parent;
        private string productno;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private TextBox txb_product;
        private TextBox txb_account;
        private TextBox txb_real;
        private TextBox txb_des;
        private Button btn_Save;
        private Button btn_Exit;
        private IContainer components = null;

        public Check(InvMain p1)
        {
            parent = p1;
            InitializeComponent();
        }

        private void Check_Load(object sender, EventArgs e)
        {
            // With no row selected the form closes during Load, and the return stops the cell
            // reads below from running on an empty selection.
            if (parent.dgv.SelectedRows.Count == 0)
            {
                MessageBox.Show("请选择要盘点的商品！", "提示");
                this.Close();
                return;
            }
            // Only the first selected row is used. The parent grid must have cells named
            // productno, productname and num.
            DataGridViewRow row = parent.dgv.SelectedRows[0];
            productno = row.Cells["productno"].Value.ToString();
            txb_product.Text = row.Cells["productname"].Value.ToString();
            txb_account.Text = row.Cells["num"].Value.ToString();
        }

        private void btn_Save_Click(object sender, EventArgs e)
        {
            int realnum;
            if (!int.TryParse(txb_real.Text.Trim(), out realnum))
            {
                MessageBox.Show("请输入正确的实盘数量", "提示");
                txb_real.Focus();
                return;
            }
            int accountnum = int.Parse(txb_account.Text);
            // The difference is counted minus book. For example, book 10 and counted 7 gives -3
            // (盘亏), and counted 12 gives 2 (盘盈); a zero difference is labelled 盘盈.
            int changenum = realnum - accountnum;
            // The bill number is PD followed by the local time to the second. The same number goes
            // into both rows, which ties the transaction to its check record.
            string billno = "PD" + DateTime.Now.ToString("yyyyMMddHHmmss");
            DateTime now = DateTime.Now;
            int org = int.Parse(Global.orgid);
            // Each list entry pairs a SQL string with its parameter array.
            List<object[]> list = new List<object[]>();
            list.Add(new object[] { "insert into P_InvCheck(billno,product,accountnum,realnum,changenum,changetype,addtime,addperson,des,org) values(?,?,?,?,?,?,?,?,?,?)",
                new object[] { billno, int.Parse(productno), accountnum, realnum, changenum, changenum >= 0 ? "盘盈" : "盘亏", now, Global.userno, txb_des.Text, org } });
            //盘盈记入库，盘亏记出库
            if (changenum != 0)
                list.Add(new object[] { "insert into P_InvTrans(productno,type,pin,pout,billno,transdt,des,org) values(?,?,?,?,?,?,?,?)",
                    new object[] { int.Parse(productno), "库存盘点", Math.Max(changenum, 0), Math.Max(-changenum, 0), billno, now, txb_des.Text, org } });
            // For a difference of -3 the transaction row has pin 0 and pout 3; for +2 it has pin 2
            // and pout 0.
            DB.ExecuteNonQueryList(list);
            MessageBox.Show("盘点操作成功", "提示");
            this.Close();
            // Reloads the parent grid after saving so it reflects the new records.
            parent.LoadDgv();
        }

        private void btn_Exit_Click(object sender, EventArgs e)
        {
            this.Close();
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
            this.label1 = new Label();
            this.label2 = new Label();
            this.label3 = new Label();
            this.label4 = new Label();
            this.txb_product = new TextBox();
            this.txb_account = new TextBox();
            this.txb_real = new TextBox();
            this.txb_des = new TextBox();
            this.btn_Save = new Button();
            this.btn_Exit = new Button();
            this.SuspendLayout();
            // 
            // label1..label4
            // 
            Label[] labels = { this.label1, this.label2, this.label3, this.label4 };
            string[] texts = { "商品名称：", "账面数量：", "实盘数量：", "备注：" };
            for (int i = 0; i < labels.Length; i++)
            {
                labels[i].AutoSize = true;
                labels[i].Location = new Point(27, 33 + i * 32);
                labels[i].Name = "label" + (i + 1);
                labels[i].Size = new Size(65, 12);
                labels[i].TabIndex = 70 + i;
                labels[i].Text = texts[i];
            }
            // 
            // txb_product
            // 
            this.txb_product.Location = new Point(99, 30);
            this.txb_product.Name = "txb_product";
            this.txb_product.ReadOnly = true;
            this.txb_product.Size = new Size(155, 21);
            this.txb_product.TabIndex = 1;
            // 
            // txb_account
            // 
            this.txb_account.Location = new Point(99, 62);
            this.txb_account.Name = "txb_account";
            this.txb_account.ReadOnly = true;
            this.txb_account.Size = new Size(155, 21);
            this.txb_account.TabIndex = 2;
            // 
            // txb_real
            // 
            this.txb_real.Location = new Point(99, 94);
            this.txb_real.Name = "txb_real";
            this.txb_real.Size = new Size(155, 21);
            this.txb_real.TabIndex = 0;
            // 
            // txb_des
            // 
            this.txb_des.Location = new Point(99, 126);
            this.txb_des.MaxLength = 200;
            this.txb_des.Name = "txb_des";
            this.txb_des.Size = new Size(155, 21);
            this.txb_des.TabIndex = 3;
            // 
            // btn_Save
            // 
            this.btn_Save.BackColor = Color.FromArgb(192, 192, 255);
            this.btn_Save.FlatStyle = FlatStyle.Popup;
            this.btn_Save.Location = new Point(124, 168);
            this.btn_Save.Name = "btn_Save";
            this.btn_Save.Size = new Size(56, 27);
            this.btn_Save.TabIndex = 4;
            this.btn_Save.Text = "保存";
            this.btn_Save.UseVisualStyleBackColor = false;
            this.btn_Save.Click += new EventHandler(this.btn_Save_Click);
            // 
            // btn_Exit
            // 
            this.btn_Exit.BackColor = Color.FromArgb(192, 192, 255);
            this.btn_Exit.FlatStyle = FlatStyle.Popup;
            this.btn_Exit.Location = new Point(211, 168);
            this.btn_Exit.Name = "btn_Exit";
            this.btn_Exit.Size = new Size(56, 27);
            this.btn_Exit.TabIndex = 5;
            this.btn_Exit.Text = "退出";
            this.btn_Exit.UseVisualStyleBackColor = false;
            this.btn_Exit.Click += new EventHandler(this.btn_Exit_Click);
            // 
            // Check
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(194, 217, 247);
            this.ClientSize = new Size(300, 215);
            this.Controls.AddRange(labels);
            this.Controls.AddRange(new Control[] { this.txb_product, this.txb_account, this.txb_real, this.txb_des, this.btn_Save, this.btn_Exit });
            this.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.Name = "Check";
            this.Text = "库存盘点处理";
            this.Load += new EventHandler(this.Check_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
