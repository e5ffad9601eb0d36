/*
 * Shows the line items of one bonus redemption, identified by the number passed to the
 * constructor, and lets the user cancel one selected item. Load puts that number in the title and
 * fills the grid through LoadDgv. Cancelling runs three updates together: it marks the item
 * cancelled, gives the points back to the member and lowers the redemption's total. Afterwards it
 * reloads this grid and the grid of the BonusQuery form that opened it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;

namespace BRITEVEX.Member
{
    public class BonusDetail : Form
    {
        /// <summary>
        /// The calling form; its LoadDgv is called after a cancellation so its totals match.
        /// </summary>
        BonusQuery parent;
        private GroupBox groupBox2;
        private DataGridView dgv;
        private DataGridViewTextBoxColumn productname;
        private DataGridViewTextBoxColumn score;
        private DataGridViewTextBoxColumn num;
        private DataGridViewTextBoxColumn subscore;
        private DataGridViewTextBoxColumn workname;
        private Button btn_cancel;
        private IContainer components = null;

        /// <summary>
        /// p1 is stored before InitializeComponent runs, so it is already set when the Load event
        /// fires.
        /// </summary>
        public BonusDetail(string p1,BonusQuery p2)
        {
            bonusno = p1;
            parent = p2;
            InitializeComponent();
        }
        string bonusno = "";  //兑换单号
        //加载表格数据
        public void LoadDgv()
        {
            // The left join adds the item state as column 状态, which btn_cancel_Click reads. Single
            // quotes in the number are doubled, and a null number becomes an empty string.
            string sql = "select a.*,b.state as 状态 from v_bonusdetail a left join s_bonusdetail b on a.recordid=b.recordid where a.bonusno='" + (bonusno ?? "").Replace("'", "''") + "'";
            dgv.DataSource = DB.GetSql(sql);
              // The key columns are only hidden, so btn_cancel_Click can still read recordid and
              // bonusno from the selected row.
              dgv.Columns["recordid"].Visible = false;
            dgv.Columns["bonusno"].Visible = false;
            dgv.Columns["bonustime"].Visible = false;
            dgv.Columns["org"].Visible = false;
        
        }

        private void BonusDetail_Load(object sender, EventArgs e)
        {
            this.Text = this.Text + "--兑换单号：" + bonusno;
            groupBox2.Text = "";
            LoadDgv();
        }

        private void btn_cancel_Click(object sender, EventArgs e)
        {
            //注销兑换记录
            if ( dgv.SelectedRows.Count== 0)
            {
                MessageBox.Show("请选择要注销的兑换记录！", "提示");
                return;
            }
            string state=dgv.SelectedRows[0].Cells["状态"].Value.ToString();
            // Only this exact state text blocks the cancel; any other value goes on.
            if (state == "已注销")
            {
                MessageBox.Show("该兑换记录已经被注销！", "提示");
                return;
            }
            ArrayList al = new ArrayList();
            // The member card number is not in the grid, so it is looked up from the redemption
            // header.
            DataTable dt = DB.GetSql("select member from s_bonusmain where bonusno='" + dgv.SelectedRows[0].Cells["bonusno"].Value.ToString().Replace("'", "''") + "'");//取出会员卡号 
            string member = dt.Rows[0][0].ToString();
            string subscore = dgv.SelectedRows[0].Cells["subscore"].Value.ToString();
            string msg = "确认注销所选中的兑换记录？\r\n \r\n 兑换商品： " + dgv.SelectedRows[0].Cells["productname"].Value.ToString();
            msg += "\r\n 兑换积分： " + subscore;
            DialogResult dr=MessageBox.Show(msg, "提示", MessageBoxButtons.YesNo,MessageBoxIcon.Question);
            if (dr == DialogResult.Yes)
            {
                string recordid = dgv.SelectedRows[0].Cells["recordid"].Value.ToString();
                string sql_1 = "update s_bonusdetail set state='已注销',modtime='" + DateTime.Now.ToString() + "',modperson='" + (Global.userno ?? "").Replace("'", "''") + "' where  recordid =" + recordid;
                // If subscore is 50, the member's bonus rises by 50 and the header's bonus drops
                // by 50, undoing the redemption.
                string sql_2 = "update member set bonus=bonus+" + subscore + " where member_no='" + member.Replace("'", "''") + "'"; //加回积分
                string sql_3 = "update s_bonusmain set bonus=bonus-" + subscore + " where bonusno='" + dgv.SelectedRows[0].Cells["bonusno"].Value.ToString().Replace("'", "''") + "'";
                al.Add(sql_1);
                al.Add(sql_2);
                al.Add(sql_3);
                // All three statements go to the database as one list call.
                DB.ExecuteNonQueryList(al);
                MessageBox.Show("兑换记录注销成功！", "提示");
                LoadDgv();
                parent.LoadDgv();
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

        /// <summary>
        /// The designer columns bind by DataPropertyName to the query's column names. FullRowSelect
        /// makes a click fill SelectedRows, which the cancel handler needs.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle headerStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle rowHeaderStyle = new DataGridViewCellStyle();
            this.groupBox2 = new GroupBox();
            this.dgv = new DataGridView();
            this.productname = new DataGridViewTextBoxColumn();
            this.score = new DataGridViewTextBoxColumn();
            this.num = new DataGridViewTextBoxColumn();
            this.subscore = new DataGridViewTextBoxColumn();
            this.workname = new DataGridViewTextBoxColumn();
            this.btn_cancel = new Button();
            this.groupBox2.SuspendLayout();
            ((ISupportInitialize)(this.dgv)).BeginInit();
            this.SuspendLayout();
            // groupBox2
            this.groupBox2.Controls.Add(this.dgv);
            this.groupBox2.Dock = DockStyle.Left;
            this.groupBox2.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.groupBox2.Location = new Point(0, 0);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new Size(647, 332);
            this.groupBox2.TabIndex = 7;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "积分兑换明细记录";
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
            this.productname,
            this.score,
            this.num,
            this.subscore,
            this.workname});
            this.dgv.Dock = DockStyle.Fill;
            this.dgv.EditMode = DataGridViewEditMode.EditProgrammatically;
            this.dgv.GridColor = Color.FromArgb(208, 215, 229);
            this.dgv.Location = new Point(3, 17);
            this.dgv.Name = "dgv";
            rowHeaderStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            rowHeaderStyle.BackColor = Color.FromArgb(208, 215, 229);
            rowHeaderStyle.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            rowHeaderStyle.ForeColor = SystemColors.WindowText;
            rowHeaderStyle.SelectionBackColor = SystemColors.Highlight;
            rowHeaderStyle.SelectionForeColor = SystemColors.HighlightText;
            rowHeaderStyle.WrapMode = DataGridViewTriState.True;
            this.dgv.RowHeadersDefaultCellStyle = rowHeaderStyle;
            this.dgv.RowTemplate.Height = 23;
            this.dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgv.Size = new Size(641, 312);
            this.dgv.TabIndex = 4;
            // productname
            this.productname.DataPropertyName = "productname";
            this.productname.HeaderText = "商品名称";
            this.productname.Name = "productname";
            // score
            this.score.DataPropertyName = "score";
            this.score.HeaderText = "单位积分";
            this.score.Name = "score";
            this.score.Width = 90;
            // num
            this.num.DataPropertyName = "num";
            this.num.HeaderText = "数量";
            this.num.Name = "num";
            this.num.Width = 90;
            // subscore
            this.subscore.DataPropertyName = "subscore";
            this.subscore.HeaderText = "兑换积分";
            this.subscore.Name = "subscore";
            // workname
            this.workname.DataPropertyName = "workname";
            this.workname.HeaderText = "服务员工";
            this.workname.Name = "workname";
            // btn_cancel
            this.btn_cancel.BackColor = Color.FromArgb(192, 192, 255);
            this.btn_cancel.FlatStyle = FlatStyle.Popup;
            this.btn_cancel.Location = new Point(667, 59);
            this.btn_cancel.Name = "btn_cancel";
            this.btn_cancel.Size = new Size(87, 25);
            this.btn_cancel.TabIndex = 154;
            this.btn_cancel.Text = "注销兑换记录";
            this.btn_cancel.UseVisualStyleBackColor = false;
            this.btn_cancel.Click += new EventHandler(this.btn_cancel_Click);
            // BonusDetail
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(194, 217, 247);
            this.ClientSize = new Size(766, 332);
            this.Controls.Add(this.btn_cancel);
            this.Controls.Add(this.groupBox2);
            this.Name = "BonusDetail";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "积分兑换明细";
            this.Load += new EventHandler(this.BonusDetail_Load);
            this.groupBox2.ResumeLayout(false);
            ((ISupportInitialize)(this.dgv)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
