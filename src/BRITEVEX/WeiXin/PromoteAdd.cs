/*
 * Dialog that adds or renames a promotion record in wx_promote, keyed by recordid. In edit mode,
 * load fills in the stored name. Save requires a non-empty name that no other record uses, then
 * runs an insert or update. It closes and then calls LoadDgv on the PromoteList that opened it.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace BRITEVEX.WeiXin
{
    /// <summary>
    /// 促销活动
    /// </summary>
    public class PromoteAdd : Form
    {
        private PromoteList parent;
        private Button btn_Exit;
        private Button btn_Save;
        private TextBox txb_Name;
        private Label label1;
        /// <summary>
        /// Empty means add mode; otherwise the recordid being edited.
        /// </summary>
        private string promoteid = "";
        private IContainer components = null;

        public PromoteAdd(PromoteList p1)
        {
            parent = p1;
            InitializeComponent();
        }

        public PromoteAdd(PromoteList p1, string p2)
        {
            parent = p1;
            promoteid = p2;
            InitializeComponent();
        }

        private void PromoteAdd_Load(object sender, EventArgs e)
        {
            if (promoteid != "")
            {
                Text = "修改活动";
                string sql = "select promotename from wx_promote where recordid=" + promoteid;
                DataTable dt = DB.GetSql(sql);
                // Reads the first column of the first row, promotename; if the recordid has no
                // row, Rows[0] throws.
                txb_Name.Text = dt.Rows[0][0].ToString();
            }
        }

        private void btn_Save_Click(object sender, EventArgs e)
        {
            if (txb_Name.Text.Trim() == "")
            {
                MessageBox.Show("活动名称不能为空", "提示");
                txb_Name.Focus();
                return;
            }
            // In edit mode the query excludes the record's own recordid, so saving with an
            // unchanged name finds no row. In add mode, every row with that name counts as a
            // duplicate.
            string sql = "select promotename from wx_promote where promotename='" + txb_Name.Text.Trim().Replace("'", "''") + "'" + (promoteid == "" ? "" : " and recordid<>" + promoteid);
            DataTable dt = DB.GetSql(sql);
            if (dt.Rows.Count > 0)
            {
                MessageBox.Show("该活动名称已经存在", "提示");
                txb_Name.Focus();
                return;
            }
            string sql1;
            if (promoteid == "")
                sql1 = "insert into wx_promote(promotename) values('" + txb_Name.Text.Trim().Replace("'", "''") + "')";
            else
                sql1 = "update wx_promote set promotename='" + txb_Name.Text.Trim().Replace("'", "''") + "' where recordid=" + promoteid;
            DB.ExecuteNonQuery(sql1);
            // The message is prefixed with the window title, which reflects add or edit mode.
            MessageBox.Show(Text + "操作成功", "提示");
            Close();
            parent.LoadDgv();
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

        /// <summary>
        /// Lays out the name box, limited to 30 characters, and binds the Save, Exit and Load
        /// handlers.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PromoteAdd));
            this.txb_Name = new TextBox();
            this.label1 = new Label();
            this.btn_Exit = new Button();
            this.btn_Save = new Button();
            this.SuspendLayout();
            // 
            // txb_Name
            // 
            this.txb_Name.Location = new Point(106, 46);
            this.txb_Name.MaxLength = 30;
            this.txb_Name.Name = "txb_Name";
            this.txb_Name.Size = new Size(206, 21);
            this.txb_Name.TabIndex = 189;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = Color.Transparent;
            this.label1.Location = new Point(35, 49);
            this.label1.Margin = new Padding(20, 3, 3, 20);
            this.label1.Name = "label1";
            this.label1.Size = new Size(65, 12);
            this.label1.TabIndex = 188;
            this.label1.Text = "活动名称：";
            // 
            // btn_Exit
            // 
            this.btn_Exit.BackColor = Color.FromArgb(192, 192, 255);
            this.btn_Exit.FlatStyle = FlatStyle.Popup;
            this.btn_Exit.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.btn_Exit.Image = (Image)resources.GetObject("btn_Exit.Image");
            this.btn_Exit.ImageAlign = ContentAlignment.MiddleLeft;
            this.btn_Exit.Location = new Point(304, 99);
            this.btn_Exit.Name = "btn_Exit";
            this.btn_Exit.Size = new Size(56, 27);
            this.btn_Exit.TabIndex = 191;
            this.btn_Exit.Text = "退出";
            this.btn_Exit.TextAlign = ContentAlignment.MiddleRight;
            this.btn_Exit.UseVisualStyleBackColor = false;
            this.btn_Exit.Click += new EventHandler(this.btn_Exit_Click);
            // 
            // btn_Save
            // 
            this.btn_Save.BackColor = Color.FromArgb(192, 192, 255);
            this.btn_Save.FlatStyle = FlatStyle.Popup;
            this.btn_Save.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.btn_Save.Image = (Image)resources.GetObject("btn_Save.Image");
            this.btn_Save.ImageAlign = ContentAlignment.MiddleLeft;
            this.btn_Save.Location = new Point(162, 98);
            this.btn_Save.Name = "btn_Save";
            this.btn_Save.Size = new Size(56, 28);
            this.btn_Save.TabIndex = 190;
            this.btn_Save.Text = "保存";
            this.btn_Save.TextAlign = ContentAlignment.MiddleRight;
            this.btn_Save.UseVisualStyleBackColor = false;
            this.btn_Save.Click += new EventHandler(this.btn_Save_Click);
            // 
            // PromoteAdd
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(194, 217, 247);
            this.ClientSize = new Size(403, 152);
            this.Controls.Add(this.btn_Exit);
            this.Controls.Add(this.btn_Save);
            this.Controls.Add(this.txb_Name);
            this.Controls.Add(this.label1);
            this.Name = "PromoteAdd";
            this.Text = "新增活动";
            this.Load += new EventHandler(this.PromoteAdd_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
