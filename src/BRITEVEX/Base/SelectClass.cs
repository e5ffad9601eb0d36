/*
 * A modal dialog that loads the same class tree as Product. On OK or a double-click on a node, it
 * writes the chosen node's ClassNo into the combo box given to the constructor and closes. Exit
 * closes without touching the combo.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BRITEVEX.Base
{
    /// <summary>
    /// 选择商品类别
    /// </summary>
    public class SelectClass : Form
    {
        private TreeView treeView1;
        private Button btn_ok;
        private Button btn_Exit;
        private ComboBox cmb;   //要设置类别的下拉框
        private IContainer components = null;

        public SelectClass(ComboBox p1)
        {
            cmb = p1;
            InitializeComponent();
        }

        private void SelectClass_Load(object sender, EventArgs e)
        {
            Product.LoadTree(treeView1);
        }

        private void btn_ok_Click(object sender, EventArgs e)
        {
            // Stops an OK click when no node is chosen; Tag holds the ClassNo string set by
            // Product.AddNodes.
            if (treeView1.SelectedNode == null)
            {
                MessageBox.Show("请选择商品类别！", "提示");
                return;
            }
            cmb.SelectedValue = treeView1.SelectedNode.Tag.ToString();
            Close();
        }

        private void btn_Exit_Click(object sender, EventArgs e)
        {
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码
        private void InitializeComponent()
        {
            this.treeView1 = new TreeView();
            this.btn_ok = new Button();
            this.btn_Exit = new Button();
            this.SuspendLayout();
            // 
            // treeView1
            // 
            this.treeView1.HideSelection = false;
            this.treeView1.Location = new Point(12, 12);
            this.treeView1.Name = "treeView1";
            this.treeView1.Size = new Size(260, 300);
            this.treeView1.TabIndex = 1;
            this.treeView1.NodeMouseDoubleClick += new TreeNodeMouseClickEventHandler((s, e) => btn_ok.PerformClick());
            // 
            // btn_ok
            // 
            this.btn_ok.BackColor = Color.FromArgb(192, 192, 255);
            this.btn_ok.FlatStyle = FlatStyle.Popup;
            this.btn_ok.Location = new Point(60, 325);
            this.btn_ok.Name = "btn_ok";
            this.btn_ok.Size = new Size(61, 30);
            this.btn_ok.TabIndex = 2;
            this.btn_ok.Text = "确定";
            this.btn_ok.UseVisualStyleBackColor = false;
            this.btn_ok.Click += new EventHandler(this.btn_ok_Click);
            // 
            // btn_Exit
            // 
            this.btn_Exit.BackColor = Color.FromArgb(192, 192, 255);
            this.btn_Exit.FlatStyle = FlatStyle.Popup;
            this.btn_Exit.Location = new Point(160, 325);
            this.btn_Exit.Name = "btn_Exit";
            this.btn_Exit.Size = new Size(61, 30);
            this.btn_Exit.TabIndex = 3;
            this.btn_Exit.Text = "退出";
            this.btn_Exit.UseVisualStyleBackColor = false;
            this.btn_Exit.Click += new EventHandler(this.btn_Exit_Click);
            // 
            // SelectClass
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(194, 217, 247);
            this.ClientSize = new Size(284, 367);
            this.Controls.Add(this.btn_Exit);
            this.Controls.Add(this.btn_ok);
            this.Controls.Add(this.treeView1);
            this.Name = "SelectClass";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "选择商品类别";
            this.Load += new EventHandler(this.SelectClass_Load);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
