/*
 * Shows the product category tree from B_Class beside a grid of current stock quantities.
 * Selecting a tree node stores its class number in classno and reloads the grid so it shows only
 * that class and its subclasses. Load builds the tree first and then the grid; at that point
 * classno is empty, so every product is listed. Two buttons open the stock-check dialog and the
 * stock-transaction dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace BRITEVEX.Stock
{
    public class InvMain : UserControl
    {
        /// <summary>
        /// Holds every category row; it is filled by LoadTree and read by BuildTree.
        /// </summary>
        DataTable dt_class;    //分类表
        private GroupBox groupBox1;
        private TreeView treeView1;
        private DataGridViewTextBoxColumn ProductName;
        private DataGridViewTextBoxColumn num;
        private Button btn_check;
        public DataGridView dgv;
        private Button btn_invtrans;
        private IContainer components = null;

        public InvMain()
        {
            InitializeComponent();
        }
        //加载分类树
        public void LoadTree()
        {
            dt_class = DB.GetSql("SELECT *  FROM B_Class");

            BuildTree(null);
            treeView1.ExpandAll();
        }
        /// <summary>
        /// Builds the tree depth-first. A null node builds the top level, whose rows have
        /// ParentClassNo 'class'. Each other node adds the rows whose ParentClassNo equals its Tag,
        /// then recurses into each child. Siblings are sorted by ClassNo.
        /// </summary>
        private void BuildTree(TreeNode tn)
        {
            if (tn == null)
            {
                //生成根节点
                treeView1.Nodes.Clear();
                DataRow[] rows = dt_class.Select("ParentClassNo='class'", "ClassNo asc");//顶层节点的ParentClassNo的值都为class
                foreach (DataRow dr in rows)
                {
                    TreeNode t = new TreeNode(dr["ClassName"].ToString());
                    // Tag holds the ClassNo; child lookups and the grid filter both use it.
                    t.Tag = dr["ClassNo"].ToString();
                    treeView1.Nodes.Add(t);
                }

                for (int i = 0; i < treeView1.Nodes.Count; i++)
                {
                    BuildTree(treeView1.Nodes[i]); //循环建树
                }
            }
            else
            {
                DataRow[] rows = dt_class.Select("ParentClassNo='" + tn.Tag + "'", "ClassNo asc");
                foreach (DataRow dr in rows)
                {
                    TreeNode t = new TreeNode(dr["ClassName"].ToString());
                    t.Tag = dr["ClassNo"].ToString();
                    tn.Nodes.Add(t);
                }

                for (int i = 0; i < tn.Nodes.Count; i++)
                {
                    BuildTree(tn.Nodes[i]);
                }
            }
        }
        //加载商品数量表格
        public void LoadDgv()
        {
             string sql;
            sql = "select a.productno,b.productname,a.num from v_pinv a left join b_product b on a.productno=b.productno where 1=1 ";
            if (classno != "" && classno != null)
            {
                // Matches the class itself and any class number that begins with it plus a hyphen,
                // so selecting 01 also lists products in 01-03.
                sql += " and  (b.ClassNo='" + classno.Replace("'", "''") + "' or b.ClassNo Like '" + classno.Replace("'", "''") + "-%')";
            }
            DataTable dt = DB.GetSql(sql);
            dgv.DataSource = dt;
            // productno is fetched but kept hidden.
            dgv.Columns["productno"].Visible = false;
        }

        private void InvMain_Load(object sender, EventArgs e)
        {
            LoadTree();
            LoadDgv();
        }

        /// <summary>
        /// An empty or null value means no class filter.
        /// </summary>
        string classno = "";
        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            classno = treeView1.SelectedNode.Tag.ToString();
            LoadDgv();
        }

        private void btn_check_Click(object sender, EventArgs e)
        {
            // Check receives this control.
            Check ck = new Check(this);
            ck.StartPosition =  FormStartPosition.CenterParent;
            ck.ShowDialog();
        }

        private void btn_invtrans_Click(object sender, EventArgs e)
        {
            string productname = "";
            // If no row is selected, an empty product name is passed to InvTrans.
            if (dgv.SelectedRows.Count > 0)
            {
                productname = dgv.SelectedRows[0].Cells["productname"].Value.ToString();
            }
            InvTrans iv = new InvTrans(productname);
            iv.StartPosition = FormStartPosition.CenterParent;
            iv.ShowDialog();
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
        /// The grid columns bind by DataPropertyName to the query columns ProductName and num.
        /// EditProgrammatically stops users from editing cells directly.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle headerStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle rowHeaderStyle = new DataGridViewCellStyle();
            this.groupBox1 = new GroupBox();
            this.dgv = new DataGridView();
            this.ProductName = new DataGridViewTextBoxColumn();
            this.num = new DataGridViewTextBoxColumn();
            this.treeView1 = new TreeView();
            this.btn_check = new Button();
            this.btn_invtrans = new Button();
            this.groupBox1.SuspendLayout();
            ((ISupportInitialize)(this.dgv)).BeginInit();
            this.SuspendLayout();
            // groupBox1
            this.groupBox1.AutoSize = true;
            this.groupBox1.Controls.Add(this.dgv);
            this.groupBox1.Location = new Point(424, 53);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(359, 401);
            this.groupBox1.TabIndex = 34;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "商品库存";
            // dgv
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
            this.ProductName,
            this.num});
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
            this.dgv.Size = new Size(353, 381);
            this.dgv.TabIndex = 4;
            // ProductName
            this.ProductName.DataPropertyName = "ProductName";
            this.ProductName.HeaderText = "商品名称";
            this.ProductName.Name = "ProductName";
            this.ProductName.Width = 120;
            // num
            this.num.DataPropertyName = "num";
            this.num.HeaderText = "当前库存";
            this.num.Name = "num";
            this.num.Width = 90;
            // treeView1
            this.treeView1.HideSelection = false;
            this.treeView1.HotTracking = true;
            this.treeView1.Location = new Point(56, 45);
            this.treeView1.Name = "treeView1";
            this.treeView1.Size = new Size(229, 409);
            this.treeView1.TabIndex = 35;
            this.treeView1.AfterSelect += new TreeViewEventHandler(this.treeView1_AfterSelect);
            // btn_check
            this.btn_check.BackColor = Color.FromArgb(192, 192, 255);
            this.btn_check.FlatStyle = FlatStyle.Popup;
            this.btn_check.Location = new Point(527, 24);
            this.btn_check.Name = "btn_check";
            this.btn_check.Size = new Size(89, 23);
            this.btn_check.TabIndex = 37;
            this.btn_check.Text = "库存盘点处理";
            this.btn_check.UseVisualStyleBackColor = false;
            this.btn_check.Click += new EventHandler(this.btn_check_Click);
            // btn_invtrans
            this.btn_invtrans.BackColor = Color.FromArgb(192, 192, 255);
            this.btn_invtrans.FlatStyle = FlatStyle.Popup;
            this.btn_invtrans.Location = new Point(694, 24);
            this.btn_invtrans.Name = "btn_invtrans";
            this.btn_invtrans.Size = new Size(89, 23);
            this.btn_invtrans.TabIndex = 38;
            this.btn_invtrans.Text = "库存事务查询";
            this.btn_invtrans.UseVisualStyleBackColor = false;
            this.btn_invtrans.Click += new EventHandler(this.btn_invtrans_Click);
            // InvMain
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.btn_invtrans);
            this.Controls.Add(this.btn_check);
            this.Controls.Add(this.treeView1);
            this.Controls.Add(this.groupBox1);
            this.Name = "InvMain";
            this.Size = new Size(913, 558);
            this.Load += new EventHandler(this.InvMain_Load);
            this.groupBox1.ResumeLayout(false);
            ((ISupportInitialize)(this.dgv)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
     }
}
