/*
 * Shows the product category tree beside a product grid: picking a node stores its ClassNo in
 * classno, and Init reloads the grid with that class and its sub-classes. Add and Modify open
 * AddProduct with the class, this control and a product number. LoadTree is static and also fills
 * SelectClass's tree.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace BRITEVEX.Base
{
    /// <summary>
    /// 商品档案
    /// </summary>
    public class Product : UserControl
    {
        private GroupBox groupBox1;
        private TreeView treeView1;
        private DataGridView dgv;
        private DataGridViewTextBoxColumn productname;
        private DataGridViewTextBoxColumn code;
        private DataGridViewTextBoxColumn Price;
        private DataGridViewTextBoxColumn Score;
        private DataGridViewTextBoxColumn reward;
        private DataGridViewTextBoxColumn py;
        private Button btn_add;
        private Button btn_mod;
        private IContainer components = null;
        /// <summary>
        /// Empty until a node is picked, and while it is empty Init lists every product.
        /// </summary>
        string classno = "";    //选中的类别

        public Product()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 建分类树：顶层节点的ParentClassNo为class，子节点的ParentClassNo为上级的ClassNo，Tag存ClassNo
        /// </summary>
        public static void LoadTree(TreeView tv)
        {
            DataTable dt_class = DB.GetSql("SELECT * FROM B_Class");
            tv.Nodes.Clear();
            // Roots have ParentClassNo equal to the literal "class", and a row whose parent
            // matches no row never appears.
            AddNodes(dt_class, tv.Nodes, "class");
            tv.ExpandAll();
        }

        private static void AddNodes(DataTable dt_class, TreeNodeCollection nodes, string parent)
        {
            // Quotes are doubled for the DataTable filter, and each ClassNo becomes the parent for
            // the recursive call.
            foreach (DataRow dr in dt_class.Select("ParentClassNo='" + parent.Replace("'", "''") + "'", "ClassNo asc"))
            {
                TreeNode t = new TreeNode(dr["ClassName"].ToString());
                t.Tag = dr["ClassNo"].ToString();
                nodes.Add(t);
                AddNodes(dt_class, t.Nodes, t.Tag.ToString());
            }
        }

        /// <summary>
        /// 重新加载选中类别及其下级类别的商品
        /// </summary>
        public void Init()
        {
            string sql = "select ProductNo,ProductName,code,Price,Score,reward,py from B_Product";
            // Takes the class itself and codes that start with it plus a dash, e.g. 01 matches 01,
            // 01-02 and 01-02-03; the two values follow the SQL for the ? marks.
            if (classno != "")
                dgv.DataSource = DB.GetSql(sql + " where ClassNo=? or ClassNo like ? order by ProductNo", classno, classno + "-%");
            else
                dgv.DataSource = DB.GetSql(sql + " order by ProductNo");
        }

        private void Product_Load(object sender, EventArgs e)
        {
            LoadTree(treeView1);
            Init();
        }

        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            classno = e.Node.Tag.ToString();
            Init();
        }

        private void btn_add_Click(object sender, EventArgs e)
        {
            AddProduct ap = new AddProduct(classno, this, "");
            ap.ShowDialog();
        }

        private void btn_mod_Click(object sender, EventArgs e)
        {
            if (dgv.SelectedRows.Count == 0)
            {
                MessageBox.Show("请选择要修改的商品！", "提示");
                return;
            }
            // ProductNo is read from the bound row because no grid column shows it; MultiSelect is
            // off, so index 0 is the only selection.
            string productno = ((DataRowView)dgv.SelectedRows[0].DataBoundItem)["ProductNo"].ToString();
            AddProduct ap = new AddProduct(classno, this, productno);
            ap.ShowDialog();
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
            this.dgv = new DataGridView();
            this.productname = new DataGridViewTextBoxColumn();
            this.code = new DataGridViewTextBoxColumn();
            this.Price = new DataGridViewTextBoxColumn();
            this.Score = new DataGridViewTextBoxColumn();
            this.reward = new DataGridViewTextBoxColumn();
            this.py = new DataGridViewTextBoxColumn();
            this.treeView1 = new TreeView();
            this.btn_add = new Button();
            this.btn_mod = new Button();
            this.groupBox1.SuspendLayout();
            ((ISupportInitialize)(this.dgv)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBox1.Controls.Add(this.dgv);
            this.groupBox1.Location = new Point(300, 53);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(570, 480);
            this.groupBox1.TabIndex = 34;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "商品信息";
            // 
            // dgv
            // 
            this.dgv.AllowUserToAddRows = false;
            this.dgv.AutoGenerateColumns = false;
            this.dgv.BackgroundColor = SystemColors.ActiveCaptionText;
            headerStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            headerStyle.BackColor = Color.FromArgb(208, 215, 229);
            headerStyle.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            headerStyle.ForeColor = SystemColors.WindowText;
            headerStyle.WrapMode = DataGridViewTriState.True;
            this.dgv.ColumnHeadersDefaultCellStyle = headerStyle;
            this.dgv.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv.Columns.AddRange(new DataGridViewColumn[] {
            this.productname,
            this.code,
            this.Price,
            this.Score,
            this.reward,
            this.py});
            this.dgv.Dock = DockStyle.Fill;
            this.dgv.EditMode = DataGridViewEditMode.EditProgrammatically;
            this.dgv.GridColor = Color.FromArgb(208, 215, 229);
            this.dgv.Location = new Point(3, 17);
            this.dgv.MultiSelect = false;
            this.dgv.Name = "dgv";
            this.dgv.RowTemplate.Height = 23;
            this.dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgv.Size = new Size(564, 460);
            this.dgv.TabIndex = 4;
            // 
            // productname
            // 
            this.productname.DataPropertyName = "ProductName";
            this.productname.HeaderText = "商品名称";
            this.productname.Name = "productname";
            this.productname.Width = 120;
            // 
            // code
            // 
            this.code.DataPropertyName = "code";
            this.code.HeaderText = "商品编码";
            this.code.Name = "code";
            this.code.Width = 90;
            // 
            // Price
            // 
            this.Price.DataPropertyName = "Price";
            this.Price.HeaderText = "单价";
            this.Price.Name = "Price";
            this.Price.Width = 70;
            // 
            // Score
            // 
            this.Score.DataPropertyName = "Score";
            this.Score.HeaderText = "兑换积分";
            this.Score.Name = "Score";
            this.Score.Width = 70;
            // 
            // reward
            // 
            this.reward.DataPropertyName = "reward";
            this.reward.HeaderText = "提成奖金";
            this.reward.Name = "reward";
            this.reward.Width = 70;
            // 
            // py
            // 
            this.py.DataPropertyName = "py";
            this.py.HeaderText = "拼音";
            this.py.Name = "py";
            this.py.Width = 80;
            // 
            // treeView1
            // 
            this.treeView1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.treeView1.HideSelection = false;
            this.treeView1.HotTracking = true;
            this.treeView1.Location = new Point(40, 60);
            this.treeView1.Name = "treeView1";
            this.treeView1.Size = new Size(229, 473);
            this.treeView1.TabIndex = 35;
            this.treeView1.AfterSelect += new TreeViewEventHandler(this.treeView1_AfterSelect);
            // 
            // btn_add
            // 
            this.btn_add.BackColor = Color.FromArgb(192, 192, 255);
            this.btn_add.FlatStyle = FlatStyle.Popup;
            this.btn_add.Location = new Point(303, 20);
            this.btn_add.Name = "btn_add";
            this.btn_add.Size = new Size(75, 23);
            this.btn_add.TabIndex = 36;
            this.btn_add.Text = "新增商品";
            this.btn_add.UseVisualStyleBackColor = false;
            this.btn_add.Click += new EventHandler(this.btn_add_Click);
            // 
            // btn_mod
            // 
            this.btn_mod.BackColor = Color.FromArgb(192, 192, 255);
            this.btn_mod.FlatStyle = FlatStyle.Popup;
            this.btn_mod.Location = new Point(400, 20);
            this.btn_mod.Name = "btn_mod";
            this.btn_mod.Size = new Size(75, 23);
            this.btn_mod.TabIndex = 37;
            this.btn_mod.Text = "修改商品";
            this.btn_mod.UseVisualStyleBackColor = false;
            this.btn_mod.Click += new EventHandler(this.btn_mod_Click);
            // 
            // Product
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.btn_mod);
            this.Controls.Add(this.btn_add);
            this.Controls.Add(this.treeView1);
            this.Controls.Add(this.groupBox1);
            this.Name = "Product";
            this.Size = new Size(900, 560);
            this.Load += new EventHandler(this.Product_Load);
            this.groupBox1.ResumeLayout(false);
            ((ISupportInitialize)(this.dgv)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
