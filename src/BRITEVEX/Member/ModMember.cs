/*
 * Loads one member's row into editable controls and writes every field back to the member table
 * when the user saves. On load the grade, seller and referrer combos are bound first, then the row
 * picked by the member number fills the controls. Save checks the name and runs a single update
 * keyed on the same member number. It then closes and has the query form that opened it reload its
 * grid. A birthday is stored as 1900-01-01 when none is given, and load and save both use that
 * rule.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace BRITEVEX.Member
{
    /// <summary>
    /// 修改会员资料(会员查询中双击打开)
    /// </summary>
    public class ModMember : Form
    {
        /// <summary>
        /// Key of the row being edited, used by both the select in Load and the where clause of the
        /// update; the read-only txb_no keeps the user from changing it.
        /// </summary>
        private string member_no = "";
        /// <summary>
        /// Query form that opened this one; Save calls its LoadDgv so its grid shows the edited
        /// values.
        /// </summary>
        private MemberQuery parent;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private Label label5;
        private Label label6;
        private Label label7;
        private Label label8;
        private Label label9;
        private TextBox txb_no;
        private TextBox txb_name;
        private ComboBox cmb_grade;
        private ComboBox cmb_sex;
        private TextBox txb_mobile;
        private DateTimePicker dtp_birthday;
        private ComboBox cmb_state;
        private ComboBox cmb_saler;
        private ComboBox cmb_introduce;
        private Button btn_Save;
        private Button btn_Exit;
        private IContainer components = null;

        public ModMember(string p1, MemberQuery p2)
        {
            member_no = p1;
            parent = p2;
            InitializeComponent();
        }

        private void ModMember_Load(object sender, EventArgs e)
        {
            // The combos are filled before the row is read because setting SelectedValue below can
            // only pick an item already in the list.
            DataBind.CmbGrade(cmb_grade);
            DataBind.CmbWorker(cmb_saler);
            DataBind.CmbIntroduce(cmb_introduce);
            DataRow r = DB.GetSql("select * from member where member_no=?", member_no).Rows[0];
            txb_no.Text = member_no;
            txb_name.Text = r["member_name"].ToString();
            // A null grade is skipped so the combo keeps its default selection instead of being
            // assigned DBNull.
            if (r["MEMBER_GRADE_ID"] != DBNull.Value)
                cmb_grade.SelectedValue = r["MEMBER_GRADE_ID"];
            cmb_sex.Text = r["sex"].ToString();
            txb_mobile.Text = r["mobile"].ToString();
            //1900-01-01 表示未填生日
            dtp_birthday.Checked = r["birthday"] is DateTime && ((DateTime)r["birthday"]).Year > 1900;
            if (dtp_birthday.Checked)
                dtp_birthday.Value = (DateTime)r["birthday"];
            cmb_state.Text = r["member_state"].ToString();
            cmb_saler.SelectedValue = r["worker"];
            cmb_introduce.SelectedValue = r["introduce"];
        }

        private void btn_Save_Click(object sender, EventArgs e)
        {
            // Trimming means a name of only spaces is rejected too, and focus goes back to the
            // name box.
            if (txb_name.Text.Trim() == "")
            {
                MessageBox.Show("会员姓名不能为空！", "提示");
                txb_name.Focus();
                return;
            }
            // Mirrors the load rule: an unchecked picker saves 1900-01-01, which the next load
            // reads back as unchecked; .Date drops the time of day.
            DateTime birthday = dtp_birthday.Checked ? dtp_birthday.Value.Date : new DateTime(1900, 1, 1);
            //售卡人、介绍人未选时为空
            object saler = cmb_saler.Text == "" ? null : cmb_saler.SelectedValue;
            object introduce = cmb_introduce.Text == "" ? null : cmb_introduce.SelectedValue;
            // The arguments follow the nine placeholders in order, with member_no last for the
            // where clause.
            DB.ExecuteNonQuery("update member set member_name=?,MEMBER_GRADE_ID=?,sex=?,mobile=?,birthday=?,member_state=?,worker=?,introduce=? where member_no=?",
                txb_name.Text.Trim(), cmb_grade.SelectedValue, cmb_sex.Text, txb_mobile.Text.Trim(), birthday, cmb_state.Text.Trim(), saler, introduce, member_no);
            MessageBox.Show("会员资料修改成功！", "提示");
            Close();
            // The parent grid is reloaded after this form closes, so the refresh reads the row
            // just updated.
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

        #region Windows 窗体设计器生成的代码
        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.label2 = new Label();
            this.label3 = new Label();
            this.label4 = new Label();
            this.label5 = new Label();
            this.label6 = new Label();
            this.label7 = new Label();
            this.label8 = new Label();
            this.label9 = new Label();
            this.txb_no = new TextBox();
            this.txb_name = new TextBox();
            this.cmb_grade = new ComboBox();
            this.cmb_sex = new ComboBox();
            this.txb_mobile = new TextBox();
            this.dtp_birthday = new DateTimePicker();
            this.cmb_state = new ComboBox();
            this.cmb_saler = new ComboBox();
            this.cmb_introduce = new ComboBox();
            this.btn_Save = new Button();
            this.btn_Exit = new Button();
            this.SuspendLayout();
            // 
            // label1 ~ label9：左列标签
            // 
            Label[] labels = { label1, label2, label3, label4, label5, label6, label7, label8, label9 };
            string[] texts = { "会员号：", "会员姓名：", "会员类型：", "性别：", "手机号：", "出生日期：", "状态：", "售卡人：", "介绍人：" };
            for (int i = 0; i < labels.Length; i++)
            {
                labels[i].AutoSize = true;
                labels[i].Location = new Point(30, 24 + i * 33);
                labels[i].Name = "label" + (i + 1);
                labels[i].Size = new Size(65, 12);
                labels[i].Text = texts[i];
            }
            // 
            // txb_no
            // 
            this.txb_no.Location = new Point(100, 20);
            this.txb_no.Name = "txb_no";
            this.txb_no.ReadOnly = true;
            this.txb_no.Size = new Size(160, 21);
            this.txb_no.TabIndex = 0;
            // 
            // txb_name
            // 
            this.txb_name.Location = new Point(100, 53);
            this.txb_name.MaxLength = 50;
            this.txb_name.Name = "txb_name";
            this.txb_name.Size = new Size(160, 21);
            this.txb_name.TabIndex = 1;
            // 
            // cmb_grade
            // 
            this.cmb_grade.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmb_grade.Location = new Point(100, 86);
            this.cmb_grade.Name = "cmb_grade";
            this.cmb_grade.Size = new Size(160, 20);
            this.cmb_grade.TabIndex = 2;
            // 
            // cmb_sex
            // 
            this.cmb_sex.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmb_sex.Items.AddRange(new object[] { "男", "女" });
            this.cmb_sex.Location = new Point(100, 119);
            this.cmb_sex.Name = "cmb_sex";
            this.cmb_sex.Size = new Size(160, 20);
            this.cmb_sex.TabIndex = 3;
            // 
            // txb_mobile
            // 
            this.txb_mobile.Location = new Point(100, 152);
            this.txb_mobile.MaxLength = 20;
            this.txb_mobile.Name = "txb_mobile";
            this.txb_mobile.Size = new Size(160, 21);
            this.txb_mobile.TabIndex = 4;
            // 
            // dtp_birthday
            // 
            this.dtp_birthday.Format = DateTimePickerFormat.Short;
            this.dtp_birthday.Location = new Point(100, 185);
            this.dtp_birthday.Name = "dtp_birthday";
            this.dtp_birthday.ShowCheckBox = true;
            this.dtp_birthday.Size = new Size(160, 21);
            this.dtp_birthday.TabIndex = 5;
            // 
            // cmb_state
            // 
            this.cmb_state.Items.AddRange(new object[] { "正常", "挂失", "停用" });
            this.cmb_state.Location = new Point(100, 218);
            this.cmb_state.Name = "cmb_state";
            this.cmb_state.Size = new Size(160, 20);
            this.cmb_state.TabIndex = 6;
            // 
            // cmb_saler
            // 
            this.cmb_saler.Location = new Point(100, 251);
            this.cmb_saler.Name = "cmb_saler";
            this.cmb_saler.Size = new Size(160, 20);
            this.cmb_saler.TabIndex = 7;
            // 
            // cmb_introduce
            // 
            this.cmb_introduce.Location = new Point(100, 284);
            this.cmb_introduce.Name = "cmb_introduce";
            this.cmb_introduce.Size = new Size(160, 20);
            this.cmb_introduce.TabIndex = 8;
            // 
            // btn_Save
            // 
            this.btn_Save.BackColor = Color.FromArgb(192, 192, 255);
            this.btn_Save.FlatStyle = FlatStyle.Popup;
            this.btn_Save.Location = new Point(70, 325);
            this.btn_Save.Name = "btn_Save";
            this.btn_Save.Size = new Size(56, 28);
            this.btn_Save.TabIndex = 9;
            this.btn_Save.Text = "保存";
            this.btn_Save.UseVisualStyleBackColor = false;
            this.btn_Save.Click += new EventHandler(this.btn_Save_Click);
            // 
            // btn_Exit
            // 
            this.btn_Exit.BackColor = Color.FromArgb(192, 192, 255);
            this.btn_Exit.FlatStyle = FlatStyle.Popup;
            this.btn_Exit.Location = new Point(180, 325);
            this.btn_Exit.Name = "btn_Exit";
            this.btn_Exit.Size = new Size(56, 28);
            this.btn_Exit.TabIndex = 10;
            this.btn_Exit.Text = "退出";
            this.btn_Exit.UseVisualStyleBackColor = false;
            this.btn_Exit.Click += new EventHandler(this.btn_Exit_Click);
            // 
            // ModMember
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(194, 217, 247);
            this.ClientSize = new Size(304, 370);
            this.Controls.AddRange(labels);
            this.Controls.Add(this.txb_no);
            this.Controls.Add(this.txb_name);
            this.Controls.Add(this.cmb_grade);
            this.Controls.Add(this.cmb_sex);
            this.Controls.Add(this.txb_mobile);
            this.Controls.Add(this.dtp_birthday);
            this.Controls.Add(this.cmb_state);
            this.Controls.Add(this.cmb_saler);
            this.Controls.Add(this.cmb_introduce);
            this.Controls.Add(this.btn_Save);
            this.Controls.Add(this.btn_Exit);
            this.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.Name = "ModMember";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "修改会员资料";
            this.Load += new EventHandler(this.ModMember_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
