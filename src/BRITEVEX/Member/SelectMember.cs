/*
 * Search dialog that lists members whose number, name or mobile contains the typed text. It only
 * shows members whose org is 0 or the current Global.orgid. LoadDgv runs on load and on each
 * query, and Enter triggers the query button. OK, or a double-click on a row, copies the selected
 * row's member number into the caller's TextBox and closes the dialog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BRITEVEX.Member
{
    /// <summary>
    /// 选择会员：按会员号、姓名或手机号查找，选中的会员号写入调用方的输入框
    /// </summary>
    public class SelectMember : Form
    {
        /// <summary>
        /// Owned by the caller, which reads the chosen member number from it after this dialog
        /// closes.
        /// </summary>
        private TextBox txb;    //接收会员号的输入框
        private Label label1;
        private TextBox txb_key;
        private Button btn_query;
        private DataGridView dgv;
        private Button btn_ok;
        private Button btn_Exit;
        private IContainer components = null;

        //p2：调用处(会员查询 ""，会员转账 "1")，两处的选取方式相同
        public SelectMember(TextBox p1, string p2)
        {
            // Only p1 is kept; the form's behaviour does not depend on p2.
            txb = p1;
            InitializeComponent();
        }

        private void LoadDgv()
        {
            // Wraps the key for a substring LIKE; an empty box gives "%%", which lists every
            // member of the allowed orgs.
            string key = "%" + txb_key.Text.Trim() + "%";
            string sql = "select member_no as 会员号,member_name as 会员姓名,mobile as 手机号,balance as 卡上余额,bonus as 总积分 from member";
            // Rows with org 0 appear for every org, while other rows appear only for the matching
            // org id.
            sql += " where (member_no like ? or member_name like ? or mobile like ?) and (org=0 or org=?) order by member_no";
            // The same key is bound to each of the three LIKE placeholders, then the org id
            // converted to int.
            dgv.DataSource = DB.GetSql(sql, key, key, key, Convert.ToInt32(Global.orgid));
        }

        private void SelectMember_Load(object sender, EventArgs e)
        {
            LoadDgv();
        }

        private void btn_query_Click(object sender, EventArgs e)
        {
            LoadDgv();
        }

        private void btn_ok_Click(object sender, EventArgs e)
        {
            // MultiSelect is off, so at most one row is selected and index 0 is that row.
            if (dgv.SelectedRows.Count == 0)
            {
                MessageBox.Show("请选择某一会员！", "提示");
                return;
            }
            // The cell is found by the column alias 会员号 from the select, so renaming that alias
            // would break this lookup.
            txb.Text = dgv.SelectedRows[0].Cells["会员号"].Value.ToString();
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
            this.label1 = new Label();
            this.txb_key = new TextBox();
            this.btn_query = new Button();
            this.dgv = new DataGridView();
            this.btn_ok = new Button();
            this.btn_Exit = new Button();
            ((ISupportInitialize)(this.dgv)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = Color.Transparent;
            this.label1.Location = new Point(12, 17);
            this.label1.Name = "label1";
            this.label1.Size = new Size(161, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "会员号/姓名/手机号：";
            // 
            // txb_key
            // 
            this.txb_key.Location = new Point(140, 13);
            this.txb_key.Name = "txb_key";
            this.txb_key.Size = new Size(180, 21);
            this.txb_key.TabIndex = 1;
            // 
            // btn_query
            // 
            this.btn_query.BackColor = Color.FromArgb(192, 192, 255);
            this.btn_query.FlatStyle = FlatStyle.Popup;
            this.btn_query.Location = new Point(335, 11);
            this.btn_query.Name = "btn_query";
            this.btn_query.Size = new Size(61, 25);
            this.btn_query.TabIndex = 2;
            this.btn_query.Text = "查询";
            this.btn_query.UseVisualStyleBackColor = false;
            this.btn_query.Click += new EventHandler(this.btn_query_Click);
            // 
            // dgv
            // 
            this.dgv.AllowUserToAddRows = false;
            this.dgv.BackgroundColor = SystemColors.ActiveCaptionText;
            this.dgv.EditMode = DataGridViewEditMode.EditProgrammatically;
            this.dgv.Location = new Point(12, 45);
            this.dgv.MultiSelect = false;
            this.dgv.Name = "dgv";
            this.dgv.RowTemplate.Height = 23;
            this.dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgv.Size = new Size(560, 300);
            this.dgv.TabIndex = 3;
            this.dgv.CellMouseDoubleClick += new DataGridViewCellMouseEventHandler((s, e) => btn_ok.PerformClick());
            // 
            // btn_ok
            // 
            this.btn_ok.BackColor = Color.FromArgb(192, 192, 255);
            this.btn_ok.FlatStyle = FlatStyle.Popup;
            this.btn_ok.Location = new Point(190, 358);
            this.btn_ok.Name = "btn_ok";
            this.btn_ok.Size = new Size(61, 30);
            this.btn_ok.TabIndex = 4;
            this.btn_ok.Text = "确定";
            this.btn_ok.UseVisualStyleBackColor = false;
            this.btn_ok.Click += new EventHandler(this.btn_ok_Click);
            // 
            // btn_Exit
            // 
            this.btn_Exit.BackColor = Color.FromArgb(192, 192, 255);
            this.btn_Exit.FlatStyle = FlatStyle.Popup;
            this.btn_Exit.Location = new Point(330, 358);
            this.btn_Exit.Name = "btn_Exit";
            this.btn_Exit.Size = new Size(61, 30);
            this.btn_Exit.TabIndex = 5;
            this.btn_Exit.Text = "退出";
            this.btn_Exit.UseVisualStyleBackColor = false;
            this.btn_Exit.Click += new EventHandler(this.btn_Exit_Click);
            // 
            // SelectMember
            // 
            this.AcceptButton = this.btn_query;
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(194, 217, 247);
            this.ClientSize = new Size(584, 400);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txb_key);
            this.Controls.Add(this.btn_query);
            this.Controls.Add(this.dgv);
            this.Controls.Add(this.btn_ok);
            this.Controls.Add(this.btn_Exit);
            this.Name = "SelectMember";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "选择会员";
            this.Load += new EventHandler(this.SelectMember_Load);
            ((ISupportInitialize)(this.dgv)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
