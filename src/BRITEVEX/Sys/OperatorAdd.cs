/*
 * Adds a new operator account to sys_admin, or edits an existing one when an account id is passed
 * to the constructor. Load fills the role, organization and worker lists, and the worker list is
 * refilled whenever the organization changes. In edit mode the stored password, role, organization
 * and worker are loaded into the controls. Save checks the input, turns the typed worker name into
 * its workid, inserts or updates the row, then closes the form and reloads the parent Operator
 * grid.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
namespace BRITEVEX.Sys
{
    /// <summary>
    /// 新增/修改操作员
    /// </summary>
    public class OperatorAdd : Form
    {
        Operator parent;
        /// <summary>
        /// An empty string means add mode. Any other value is the account being edited.
        /// </summary>
        private string admin_id = "";
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private Label label5;
        private TextBox txb_id;
        private TextBox txb_pwd;
        private ComboBox cmb_role;
        private ComboBox cmb_org;
        private ComboBox cmb_worker;
        private Button btn_Save;
        private Button btn_Exit;
        private System.ComponentModel.IContainer components = null;

        public OperatorAdd(Operator p1)
        {
            parent = p1;
            InitializeComponent();
        }

        public OperatorAdd(Operator p1, string p2)
        {
            parent = p1;
            admin_id = p2;//接收操作员账号
            InitializeComponent();
        }

        private void OperatorAdd_Load(object sender, EventArgs e)
        {
            DataBind.CmbRole(cmb_role);
            DataBind.CmbOrg(cmb_org);
            LoadWorker();
            // The handler is attached after the first LoadWorker call, so filling the lists above
            // does not trigger it. In edit mode, setting cmb_org.SelectedValue below fires it when
            // the index changes, which refills the workers for the stored organization before the
            // worker is selected.
            cmb_org.SelectedIndexChanged += new EventHandler(this.cmb_org_SelectedIndexChanged);
            //修改时：账号不可改，读出原有内容
            if (admin_id != "")
            {
                this.Text = "修改操作员";
                // The account id is the key used in the update, so it is locked while editing.
                txb_id.ReadOnly = true;
                DataTable dt = DB.GetSql("select * from sys_admin where admin_id=?", admin_id);
                txb_id.Text = admin_id;
                txb_pwd.Text = dt.Rows[0]["admin_password"].ToString();
                cmb_role.SelectedValue = dt.Rows[0]["role"];
                cmb_org.SelectedValue = dt.Rows[0]["org"];
                cmb_worker.SelectedValue = dt.Rows[0]["worker"];
            }
        }

        //员工取所选机构的在职员工
        private void LoadWorker()
        {
            // Convert.ToString turns a null SelectedValue into an empty string.
            DataBind.CmbWorker2(cmb_worker, Convert.ToString(cmb_org.SelectedValue));
        }

        private void cmb_org_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadWorker();
        }

        //保存信息功能
        private void btn_Save_Click(object sender, EventArgs e)
        {
            string id = txb_id.Text.Trim();
            if (id == "" || txb_pwd.Text == "")
            {
                MessageBox.Show("账户和密码不能为空", "提示");
                return;
            }
            //员工可空；按输入的姓名取员工
            object worker = null;
            // An empty worker text leaves worker null, so the account is saved with no worker.
            if (cmb_worker.Text != "")
            {
                // FindStringExact matches the typed text against the displayed items, ignoring
                // case. The index found is used to read workid from the item, and the cast
                // requires the items to be DataRowView rows.
                int i = cmb_worker.FindStringExact(cmb_worker.Text);
                if (i < 0)
                {
                    MessageBox.Show("不存在此员工", "提示");
                    cmb_worker.Focus();
                    return;
                }
                worker = ((DataRowView)cmb_worker.Items[i])["workid"];
            }
            // Add mode checks for a duplicate account before inserting. Edit mode updates by
            // admin_id and never changes it.
            if (admin_id == "")
            {
                //账号不能重复
                if (DB.GetSql("select admin_id from sys_admin where admin_id=?", id).Rows.Count > 0)
                {
                    MessageBox.Show("该账户已经存在", "提示");
                    txb_id.Focus();
                    return;
                }
                // New accounts are stored with online set to 0.
                DB.ExecuteNonQuery("insert into sys_admin(admin_id,admin_password,role,org,worker,online) values(?,?,?,?,?,0)",
                    id, txb_pwd.Text, cmb_role.SelectedValue, cmb_org.SelectedValue, worker);
            }
            else
                DB.ExecuteNonQuery("update sys_admin set admin_password=?,role=?,org=?,worker=? where admin_id=?",
                    txb_pwd.Text, cmb_role.SelectedValue, cmb_org.SelectedValue, worker, admin_id);
            // this.Text is either 新增操作员 or 修改操作员, so the message names the action performed.
            MessageBox.Show(this.Text + "操作成功", "提示");
            this.Close();
            // Reloads the parent grid after saving so it shows the saved account.
            parent.LoadDgv();
        }

        //退出编辑
        private void btn_Exit_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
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
            label1 = new Label();
            label2 = new Label();
            label3 = new Label();
            label4 = new Label();
            label5 = new Label();
            txb_id = new TextBox();
            txb_pwd = new TextBox();
            cmb_role = new ComboBox();
            cmb_org = new ComboBox();
            cmb_worker = new ComboBox();
            btn_Save = new Button();
            btn_Exit = new Button();
            SuspendLayout();
            // 
            // label1..label5
            // 
            Label[] labels = { label1, label2, label3, label4, label5 };
            string[] texts = { "账户：", "密码：", "角色：", "组织机构：", "员工：" };
            for (int i = 0; i < labels.Length; i++)
            {
                labels[i].AutoSize = true;
                labels[i].BackColor = Color.Transparent;
                labels[i].Location = new Point(27, 33 + i * 32);
                labels[i].Name = "label" + (i + 1);
                labels[i].Size = new Size(65, 12);
                labels[i].TabIndex = 70 + i;
                labels[i].Text = texts[i];
            }
            // 
            // txb_id
            // 
            txb_id.Location = new Point(99, 30);
            txb_id.MaxLength = 30;
            txb_id.Name = "txb_id";
            txb_id.Size = new Size(155, 21);
            txb_id.TabIndex = 1;
            // 
            // txb_pwd
            // 
            txb_pwd.Location = new Point(99, 62);
            txb_pwd.MaxLength = 30;
            txb_pwd.Name = "txb_pwd";
            txb_pwd.PasswordChar = '*';
            txb_pwd.Size = new Size(155, 21);
            txb_pwd.TabIndex = 2;
            // 
            // cmb_role
            // 
            cmb_role.DropDownStyle = ComboBoxStyle.DropDownList;
            cmb_role.Location = new Point(99, 94);
            cmb_role.Name = "cmb_role";
            cmb_role.Size = new Size(155, 20);
            cmb_role.TabIndex = 3;
            // 
            // cmb_org
            // 
            cmb_org.DropDownStyle = ComboBoxStyle.DropDownList;
            cmb_org.Location = new Point(99, 126);
            cmb_org.Name = "cmb_org";
            cmb_org.Size = new Size(155, 20);
            cmb_org.TabIndex = 4;
            // 
            // cmb_worker
            // 
            cmb_worker.Location = new Point(99, 158);
            cmb_worker.Name = "cmb_worker";
            cmb_worker.Size = new Size(155, 20);
            cmb_worker.TabIndex = 5;
            // 
            // btn_Save
            // 
            btn_Save.BackColor = Color.FromArgb(192, 192, 255);
            btn_Save.FlatStyle = FlatStyle.Popup;
            btn_Save.Location = new Point(124, 200);
            btn_Save.Name = "btn_Save";
            btn_Save.Size = new Size(56, 27);
            btn_Save.TabIndex = 6;
            btn_Save.Text = "保存";
            btn_Save.UseVisualStyleBackColor = false;
            btn_Save.Click += new EventHandler(this.btn_Save_Click);
            // 
            // btn_Exit
            // 
            btn_Exit.BackColor = Color.FromArgb(192, 192, 255);
            btn_Exit.FlatStyle = FlatStyle.Popup;
            btn_Exit.Location = new Point(211, 200);
            btn_Exit.Name = "btn_Exit";
            btn_Exit.Size = new Size(56, 27);
            btn_Exit.TabIndex = 7;
            btn_Exit.Text = "退出";
            btn_Exit.UseVisualStyleBackColor = false;
            btn_Exit.Click += new EventHandler(this.btn_Exit_Click);
            // 
            // OperatorAdd
            // 
            AutoScaleDimensions = new SizeF(6F, 12F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(194, 217, 247);
            ClientSize = new Size(300, 245);
            Controls.AddRange(labels);
            Controls.AddRange(new Control[] { txb_id, txb_pwd, cmb_role, cmb_org, cmb_worker, btn_Save, btn_Exit });
            Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            Name = "OperatorAdd";
            StartPosition = FormStartPosition.CenterParent;
            Text = "新增操作员";
            Load += new EventHandler(this.OperatorAdd_Load);
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion
    }
}
