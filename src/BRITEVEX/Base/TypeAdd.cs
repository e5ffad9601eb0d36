/*
 * Dialog that creates a member grade or, given an id, edits one, storing a name and a discount
 * rate in MEMBER_GRADE. In edit mode, load fills both fields from the stored row. Save checks the
 * name, its uniqueness and the rate, then runs an insert or update. It then calls LoadDgv on the
 * caller before closing.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace BRITEVEX.Base
{
    /// <summary>
    /// 会员类型档案
    /// </summary>
    public class TypeAdd : Form
    {
        private Button btn_Exit;
        private Button btn_Save;
        private NumberTextBox txb_discount;
        private Label label6;
        private Label label1;
        public TextBox txb_Name;
        private Label label5;
        /// <summary>
        /// Caller whose LoadDgv runs after a save; because it exposes LoadDgv, it is not
        /// System.Type.
        /// </summary>
        private Type parent;
        private IContainer components = null;
        /// <summary>
        /// Empty means add mode; otherwise the MEMBER_GRADE_ID used in the edit queries.
        /// </summary>
        private string id = "";
        /// <summary>
        /// Name loaded in edit mode. In add mode it stays empty, and since a blank name is rejected
        /// first, the uniqueness check always runs.
        /// </summary>
        private string gradename = "";

        public TypeAdd(Type p1)
        {
            parent = p1;
            InitializeComponent();
        }

        public TypeAdd(Type p1, string p2)
        {
            parent = p1;
            id = p2;
            InitializeComponent();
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(TypeAdd));
            this.btn_Exit = new Button();
            this.btn_Save = new Button();
            this.label6 = new Label();
            this.label1 = new Label();
            this.txb_Name = new TextBox();
            this.txb_discount = new NumberTextBox();
            this.label5 = new Label();
            this.SuspendLayout();
            // 
            // btn_Exit
            // 
            this.btn_Exit.BackColor = Color.FromArgb(192, 192, 255);
            this.btn_Exit.FlatStyle = FlatStyle.Popup;
            this.btn_Exit.Image = (Image)resources.GetObject("btn_Exit.Image");
            this.btn_Exit.ImageAlign = ContentAlignment.MiddleLeft;
            this.btn_Exit.Location = new Point(276, 183);
            this.btn_Exit.Name = "btn_Exit";
            this.btn_Exit.Size = new Size(62, 31);
            this.btn_Exit.TabIndex = 104;
            this.btn_Exit.Text = "退出";
            this.btn_Exit.TextAlign = ContentAlignment.MiddleRight;
            this.btn_Exit.UseVisualStyleBackColor = false;
            this.btn_Exit.Click += new EventHandler(this.btn_Exit_Click);
            // 
            // btn_Save
            // 
            this.btn_Save.BackColor = Color.FromArgb(192, 192, 255);
            this.btn_Save.FlatStyle = FlatStyle.Popup;
            this.btn_Save.Image = (Image)resources.GetObject("btn_Save.Image");
            this.btn_Save.ImageAlign = ContentAlignment.MiddleLeft;
            this.btn_Save.Location = new Point(124, 184);
            this.btn_Save.Name = "btn_Save";
            this.btn_Save.Size = new Size(61, 30);
            this.btn_Save.TabIndex = 103;
            this.btn_Save.Text = "保存";
            this.btn_Save.TextAlign = ContentAlignment.MiddleRight;
            this.btn_Save.UseVisualStyleBackColor = false;
            this.btn_Save.Click += new EventHandler(this.btn_Save_Click);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new Point(53, 120);
            this.label6.Name = "label6";
            this.label6.Size = new Size(41, 12);
            this.label6.TabIndex = 123;
            this.label6.Text = "折扣：";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(41, 44);
            this.label1.Name = "label1";
            this.label1.Size = new Size(65, 12);
            this.label1.TabIndex = 121;
            this.label1.Text = "类型名称：";
            // 
            // txb_Name
            // 
            this.txb_Name.Location = new Point(124, 40);
            this.txb_Name.Name = "txb_Name";
            this.txb_Name.Size = new Size(161, 21);
            this.txb_Name.TabIndex = 122;
            // 
            // txb_discount
            // 
            this.txb_discount.Location = new Point(124, 115);
            this.txb_discount.Name = "txb_discount";
            this.txb_discount.Size = new Size(164, 27);
            this.txb_discount.TabIndex = 124;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.ForeColor = Color.Maroon;
            this.label5.Location = new Point(122, 145);
            this.label5.Name = "label5";
            this.label5.Size = new Size(83, 12);
            this.label5.TabIndex = 141;
            this.label5.Text = "（不打折为1）";
            // 
            // TypeAdd
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(194, 217, 247);
            this.ClientSize = new Size(367, 256);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.txb_discount);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txb_Name);
            this.Controls.Add(this.btn_Exit);
            this.Controls.Add(this.btn_Save);
            this.Name = "TypeAdd";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "新增会员类型";
            this.Load += new EventHandler(this.TypeAdd_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void TypeAdd_Load(object sender, EventArgs e)
        {
            if (id != "")
            {
                Text = "修改会员类型";
                // Expects id to match a row; if the query returns none, Rows[0] throws.
                DataTable dt = DB.GetSql("select * from MEMBER_GRADE where MEMBER_GRADE_ID=" + id);
                txb_discount.Text = dt.Rows[0]["DISCOUNT_PERCENT"].ToString();
                gradename = txb_Name.Text = dt.Rows[0]["GRADE_NAME"].ToString();
            }
        }

        private void btn_Save_Click(object sender, EventArgs e)
        {
            if (txb_Name.Text.Trim() == "")
            {
                MessageBox.Show("请输入类型名称", "提示");
                txb_Name.Focus();
                return;
            }
            if (txb_Name.Text.Trim() != gradename)
            {
                DataTable dt = DB.GetSql("select * from MEMBER_GRADE where GRADE_NAME='" + txb_Name.Text.Trim().Replace("'", "''") + "'");
                if (dt.Rows.Count > 0)
                {
                    MessageBox.Show("该类型名称已存在", "提示");
                    txb_Name.Focus();
                    return;
                }
            }
            if (txb_discount.Text.Trim() == "")
            {
                MessageBox.Show("请输入折扣比率！", "提示");
                txb_discount.Focus();
                return;
            }
            // Only an upper bound is checked: 0.85 passes, 1 (no discount) passes and 1.2 is
            // refused. The text is then placed unquoted in the SQL as a numeric literal.
            if (double.Parse(txb_discount.Text.Trim()) > 1)
            {
                MessageBox.Show("折扣比率应不大于1！", "提示");
                txb_discount.Focus();
                return;
            }
            string sql;
            if (id == "")
            {
                sql = "insert into MEMBER_GRADE(GRADE_NAME,DISCOUNT_PERCENT) values('" + txb_Name.Text.Trim().Replace("'", "''") + "'," + txb_discount.Text.Trim() + ")";
            }
            else
            {
                sql = "update MEMBER_GRADE set GRADE_NAME='" + txb_Name.Text.Trim().Replace("'", "''") + "',DISCOUNT_PERCENT=" + txb_discount.Text.Trim() + " where MEMBER_GRADE_ID=" + id;
            }
            DB.ExecuteNonQuery(sql);
            // Text is the window title, which load switched to the edit title, so the message
            // matches the mode.
            MessageBox.Show(Text + "成功", "提示");
            parent.LoadDgv();
            Close();
        }

        private void btn_Exit_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
