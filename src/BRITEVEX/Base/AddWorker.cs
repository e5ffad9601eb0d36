/*
 * Dialog that adds a worker or, when given a worker id, edits one. Load binds the work-type list
 * to active types and, in edit mode, copies the stored name, type and mobile into the controls.
 * Save checks the name, its uniqueness, the type and the mobile, then runs an insert or update. It
 * then calls Init on the Worker form that opened it.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace BRITEVEX.Base
{
    public class AddWorker : Form
    {
        private Label label_alarm;
        private Label label1;
        public TextBox txb_Name;
        private ComboBox cmb_type;
        private Label label3;
        private Button btn_Exit;
        private Button btn_Save;
        private Label label2;
        public TextBox txb_mobile;
        private IContainer components = null;
        /// <summary>
        /// Opening form; its Init runs after a successful save.
        /// </summary>
        private Worker main;	    //上一级窗体
        /// <summary>
        /// Empty means add mode; otherwise the worker id used in the edit queries.
        /// </summary>
        private String workid = "";	//工作人员编号
        /// <summary>
        /// Name loaded in edit mode, so save can skip the duplicate check when the name is
        /// unchanged.
        /// </summary>
        private string workname = "";//工作人员名称

        public AddWorker(Worker p1)
        {
            main = p1;
            InitializeComponent();
        }

        public AddWorker(string p2, Worker p1)
        {
            this.main = p1;
            this.workid = p2;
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AddWorker));
            this.label_alarm = new Label();
            this.label1 = new Label();
            this.txb_Name = new TextBox();
            this.cmb_type = new ComboBox();
            this.label3 = new Label();
            this.btn_Exit = new Button();
            this.btn_Save = new Button();
            this.label2 = new Label();
            this.txb_mobile = new TextBox();
            this.SuspendLayout();
            // 
            // label_alarm
            // 
            this.label_alarm.AutoSize = true;
            this.label_alarm.ForeColor = Color.Brown;
            this.label_alarm.Location = new Point(257, 32);
            this.label_alarm.Name = "label_alarm";
            this.label_alarm.Size = new Size(0, 12);
            this.label_alarm.TabIndex = 130;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(30, 30);
            this.label1.Name = "label1";
            this.label1.Size = new Size(65, 12);
            this.label1.TabIndex = 125;
            this.label1.Text = "员工姓名：";
            // 
            // txb_Name
            // 
            this.txb_Name.Location = new Point(101, 27);
            this.txb_Name.Name = "txb_Name";
            this.txb_Name.Size = new Size(139, 21);
            this.txb_Name.TabIndex = 126;
            // 
            // cmb_type
            // 
            this.cmb_type.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmb_type.FormattingEnabled = true;
            this.cmb_type.Location = new Point(101, 77);
            this.cmb_type.Name = "cmb_type";
            this.cmb_type.Size = new Size(139, 20);
            this.cmb_type.TabIndex = 122;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(31, 80);
            this.label3.Name = "label3";
            this.label3.Size = new Size(41, 12);
            this.label3.TabIndex = 123;
            this.label3.Text = "工种：";
            // 
            // btn_Exit
            // 
            this.btn_Exit.BackColor = Color.FromArgb(192, 192, 255);
            this.btn_Exit.FlatStyle = FlatStyle.Popup;
            this.btn_Exit.Image = (Image)resources.GetObject("btn_Exit.Image");
            this.btn_Exit.ImageAlign = ContentAlignment.MiddleLeft;
            this.btn_Exit.Location = new Point(288, 198);
            this.btn_Exit.Name = "btn_Exit";
            this.btn_Exit.Size = new Size(62, 31);
            this.btn_Exit.TabIndex = 121;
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
            this.btn_Save.Location = new Point(152, 198);
            this.btn_Save.Name = "btn_Save";
            this.btn_Save.Size = new Size(61, 30);
            this.btn_Save.TabIndex = 120;
            this.btn_Save.Text = "保存";
            this.btn_Save.TextAlign = ContentAlignment.MiddleRight;
            this.btn_Save.UseVisualStyleBackColor = false;
            this.btn_Save.Click += new EventHandler(this.btn_Save_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(31, 137);
            this.label2.Name = "label2";
            this.label2.Size = new Size(41, 12);
            this.label2.TabIndex = 131;
            this.label2.Text = "手机：";
            // 
            // txb_mobile
            // 
            this.txb_mobile.Location = new Point(101, 133);
            this.txb_mobile.Name = "txb_mobile";
            this.txb_mobile.Size = new Size(139, 21);
            this.txb_mobile.TabIndex = 132;
            this.txb_mobile.KeyPress += new KeyPressEventHandler(this.txb_mobile_KeyPress);
            // 
            // AddWorker
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(194, 217, 247);
            this.ClientSize = new Size(362, 240);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txb_mobile);
            this.Controls.Add(this.label_alarm);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txb_Name);
            this.Controls.Add(this.cmb_type);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.btn_Exit);
            this.Controls.Add(this.btn_Save);
            this.Name = "AddWorker";
            this.Text = "新增员工";
            this.Load += new EventHandler(this.AddWorker_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        
        private void AddWorker_Load(object sender, EventArgs e)
        {
            // Text shows typename and SelectedValue yields typeid, which save writes into the type
            // column.
            DataTable dt = DB.GetSql("select * from b_worktype where state=true");
            cmb_type.DataSource = dt;
            cmb_type.DisplayMember = "typename";
            cmb_type.ValueMember = "typeid";

            if (this.workid != "")
            {   //修改
                this.Text = "修改员工";
                // Expects workid to match a row; if the query returns none, Rows[0] throws.
                DataTable dt1 = DB.GetSql("select * from b_worker where workid=" + this.workid);
                workname = txb_Name.Text = dt1.Rows[0]["workname"].ToString();
                cmb_type.SelectedValue = dt1.Rows[0]["type"];
                txb_mobile.Text = dt1.Rows[0]["mobile"].ToString();
            }
        }

        private void txb_mobile_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only backspace (8) and Char.IsDigit characters pass. IsDigit also accepts full-width
            // digits, which the next branch maps to ASCII: 65297 minus 65248 gives 49, the
            // character '1'.
            if (e.KeyChar != 8 && !Char.IsDigit(e.KeyChar))
                e.Handled = true;
            else if (e.KeyChar > 65280 && e.KeyChar < 65375) 
                e.KeyChar = (char)((e.KeyChar) - 65248); 
        }
        
        private void btn_Save_Click(object sender, EventArgs e)
        {
            if (this.txb_Name.Text.Trim() == "")
            {
                MessageBox.Show("请输入员工姓名", "提示");
                txb_Name.Focus();
                return;
            }
            // In add mode workname is empty, so the uniqueness query always runs. In edit mode
            // only a changed name is checked, so keeping the worker's own name does not count as a
            // duplicate.
            if (workname == "" || workname != txb_Name.Text.Trim())
            {
                DataTable dt = DB.GetSql("select * from b_worker where workname='" + this.txb_Name.Text.Trim().Replace("'", "''") + "'");
                if (dt.Rows.Count > 0)
                {
                    MessageBox.Show("该员工姓名已存在", "提示");
                    txb_Name.Focus();
                    return;
                }
            }
            if (cmb_type.SelectedValue == null)
            {
                MessageBox.Show("请选择某一工种", "提示");
                cmb_type.Focus();
                return;
            }

            // A blank mobile is allowed; only a non-empty one must pass Check.IsHandset.
            if (this.txb_mobile.Text.Trim() != "" && !Check.IsHandset(txb_mobile.Text.Trim()))
            {
                MessageBox.Show("输入的不是有效的手机号", "提示");
                txb_mobile.Focus();
                return;
            }
            string sql;
            if (this.workid == "")
            {
                sql = "insert into B_Worker(type,workname,mobile,org) values(";
                // type and org go in unquoted as numeric literals, while text values have their
                // single quotes doubled.
                sql = sql + this.cmb_type.SelectedValue.ToString() + ",";
                sql = sql + "'" + this.txb_Name.Text.Trim().Replace("'", "''") + "',";
                sql = sql + "'" + this.txb_mobile.Text.Trim().Replace("'", "''") + "',";
                sql = sql + Global.orgid + ")";
                DB.ExecuteNonQuery(sql);
                MessageBox.Show("添加成功！", "提示");
            }
            else
            {
                sql = "update B_Worker set ";
                sql = sql + "type=" + this.cmb_type.SelectedValue.ToString() + ",";
                sql = sql + "workname='" + this.txb_Name.Text.Trim().Replace("'", "''") + "',";
                sql = sql + "mobile='" + this.txb_mobile.Text.Trim().Replace("'", "''") + "' ";
                sql = sql + " where workid=" + this.workid;
                DB.ExecuteNonQuery(sql);
                MessageBox.Show("修改成功！", "提示");
            }
            this.Close();
            main.Init();
        }

        private void btn_Exit_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
