/*
 * Member import dialog: 浏览 picks an .xls/.xlsx path, and 导入 reads it through Func.ExcelDataSource
 * and requires a 会员号 column. It builds one insert into member per new member number and sends all
 * inserts in one DB.ExecuteNonQueryList call. A message then reports the count and the refused
 * numbers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace BRITEVEX.Member
{
    /// <summary>
    /// 会员导入：读取 Excel 文件的 sheet1(第一行为会员查询的列名)，会员号已存在的行不导入
    /// </summary>
    public class Import : Form
    {
        private Label label1;
        private Label label2;
        private TextBox txb_path;
        private Button btn_open;
        private Button btn_Save;
        private Button btn_Exit;
        private IContainer components = null;

        public Import()
        {
            InitializeComponent();
        }

        //取某列的值；文件中没有该列时为空
        private static string Cell(DataRow r, string col)
        {
            // Lets optional columns be absent: a sheet without 性别 inserts an empty sex for every
            // row.
            return r.Table.Columns.Contains(col) ? r[col].ToString().Trim() : "";
        }

        private void btn_open_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "Excel 文件|*.xls;*.xlsx";
            if (dlg.ShowDialog() == DialogResult.OK)
                txb_path.Text = dlg.FileName;
        }

        private void btn_Save_Click(object sender, EventArgs e)
        {
            if (txb_path.Text == "")
            {
                MessageBox.Show("请选择要导入的 Excel 文件！", "提示");
                return;
            }
            DataTable dt;
            try
            {
                // Any read failure is shown and stops the import before the database is touched.
                dt = Func.ExcelDataSource(txb_path.Text);
            }
            catch (Exception ex)
            {
                MessageBox.Show("读取 Excel 文件失败：" + ex.Message, "提示");
                return;
            }
            if (!dt.Columns.Contains("会员号"))
            {
                MessageBox.Show("sheet1 第一行须为列名：会员号、会员姓名、手机号……", "提示");
                return;
            }
            DataTable grades = DB.GetSql("select MEMBER_GRADE_ID,GRADE_NAME from member_grade");
            HashSet<string> nos = new HashSet<string>();
            // Existing numbers are loaded once, so each row is checked in memory instead of by a
            // query.
            foreach (DataRow r in DB.GetSql("select member_no from member").Rows)
                nos.Add(r[0].ToString());
            List<object[]> list = new List<object[]>();
            List<string> refused = new List<string>();
            foreach (DataRow r in dt.Rows)
            {
                string no = Cell(r, "会员号");
                if (no == "")
                    continue;
                // The set also gains each imported number, so duplicates within the file are
                // refused too: rows A001, A001 with A001 not yet in member insert the first and
                // refuse the second.
                if (!nos.Add(no))
                {
                    refused.Add(no);
                    continue;
                }
                //会员类型按名称对应，没有时取第一个类型
                DataRow[] g = grades.Select("GRADE_NAME='" + Cell(r, "会员类型").Replace("'", "''") + "'");
                // Falls back to the first row member_grade returns, and to null when that table is
                // empty.
                object grade = g.Length > 0 ? g[0][0] : grades.Rows.Count > 0 ? grades.Rows[0][0] : null;
                DateTime birthday;
                // An empty or unparsable date stores 1900-01-01.
                if (!DateTime.TryParse(Cell(r, "出生日期"), out birthday))
                    birthday = new DateTime(1900, 1, 1);
                double balance, bonus;
                // A failed parse leaves 0, so a blank 卡上余额 imports a zero balance.
                double.TryParse(Cell(r, "卡上余额"), out balance);
                double.TryParse(Cell(r, "总积分"), out bonus);
                list.Add(new object[] { "insert into member(member_no,member_name,MEMBER_GRADE_ID,sex,mobile,birthday,balance,bonus,member_state,reg_date,org) values(?,?,?,?,?,?,?,?,?,?,?)",
                    new object[] { no, Cell(r, "会员姓名"), grade, Cell(r, "性别"), Cell(r, "手机号"), birthday, balance, bonus, Cell(r, "状态"), DateTime.Now, Convert.ToInt32(Global.orgid) } });
            }
            // Skipped when no row qualifies, so an all-duplicate file runs no statement.
            if (list.Count > 0)
                DB.ExecuteNonQueryList(list);
            string msg = "成功导入 " + list.Count + " 个会员！";
            // Refused numbers are listed in file order, joined with full-width commas.
            if (refused.Count > 0)
                msg += "\r\n以下会员号已经存在，未导入：" + string.Join("，", refused.ToArray());
            MessageBox.Show(msg, "提示");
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
            this.label2 = new Label();
            this.txb_path = new TextBox();
            this.btn_open = new Button();
            this.btn_Save = new Button();
            this.btn_Exit = new Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(20, 25);
            this.label1.Name = "label1";
            this.label1.Size = new Size(71, 12);
            this.label1.Text = "Excel 文件：";
            // 
            // txb_path
            // 
            this.txb_path.Location = new Point(95, 21);
            this.txb_path.Name = "txb_path";
            this.txb_path.ReadOnly = true;
            this.txb_path.Size = new Size(260, 21);
            this.txb_path.TabIndex = 0;
            // 
            // btn_open
            // 
            this.btn_open.BackColor = Color.FromArgb(192, 192, 255);
            this.btn_open.FlatStyle = FlatStyle.Popup;
            this.btn_open.Location = new Point(365, 19);
            this.btn_open.Name = "btn_open";
            this.btn_open.Size = new Size(56, 25);
            this.btn_open.TabIndex = 1;
            this.btn_open.Text = "浏览";
            this.btn_open.UseVisualStyleBackColor = false;
            this.btn_open.Click += new EventHandler(this.btn_open_Click);
            // 
            // label2
            // 
            this.label2.Location = new Point(20, 55);
            this.label2.Name = "label2";
            this.label2.Size = new Size(400, 40);
            this.label2.Text = "工作表 sheet1，第一行为列名：会员号、会员姓名、会员类型、性别、手机号、出生日期、卡上余额、总积分、状态";
            // 
            // btn_Save
            // 
            this.btn_Save.BackColor = Color.FromArgb(192, 192, 255);
            this.btn_Save.FlatStyle = FlatStyle.Popup;
            this.btn_Save.Location = new Point(130, 105);
            this.btn_Save.Name = "btn_Save";
            this.btn_Save.Size = new Size(56, 28);
            this.btn_Save.TabIndex = 2;
            this.btn_Save.Text = "导入";
            this.btn_Save.UseVisualStyleBackColor = false;
            this.btn_Save.Click += new EventHandler(this.btn_Save_Click);
            // 
            // btn_Exit
            // 
            this.btn_Exit.BackColor = Color.FromArgb(192, 192, 255);
            this.btn_Exit.FlatStyle = FlatStyle.Popup;
            this.btn_Exit.Location = new Point(250, 105);
            this.btn_Exit.Name = "btn_Exit";
            this.btn_Exit.Size = new Size(56, 28);
            this.btn_Exit.TabIndex = 3;
            this.btn_Exit.Text = "退出";
            this.btn_Exit.UseVisualStyleBackColor = false;
            this.btn_Exit.Click += new EventHandler(this.btn_Exit_Click);
            // 
            // Import
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(194, 217, 247);
            this.ClientSize = new Size(440, 150);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txb_path);
            this.Controls.Add(this.btn_open);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.btn_Save);
            this.Controls.Add(this.btn_Exit);
            this.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.Name = "Import";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "会员导入";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
