/*
 * Adds a new organization or renames an existing one in sys_org, then tells the owning Org view to
 * reload. The one-argument constructor leaves orgid empty, which means add mode. The two-argument
 * constructor stores an id, which means edit mode: on Load the title changes and the current name
 * is read into the text box. Save trims the name, rejects a blank name or one that already exists,
 * then runs an insert or an update.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
namespace BRITEVEX.Sys
{
    public class OrgAdd : Form
    {
        /// <summary>
        /// Org view whose LoadDgv is called after a successful save.
        /// </summary>
        Org parent;
        private TextBox txb_OrgName;
        private Label label1;
        private Button btn_Exit;
        private Button btn_Save;
        private System.ComponentModel.IContainer components = null;

        public OrgAdd(Org p1)
        {
            parent = p1;
            InitializeComponent();
        }

        /// <summary>
        /// Empty means add mode; any other value is an org id written unquoted into the SQL text.
        /// </summary>
        private string orgid = "";
        public OrgAdd(Org p1, string p2)
        {
            parent = p1;
            orgid = p2;//接收机构ID
            InitializeComponent();
        }
        private void OrgAdd_Load(object sender, EventArgs e)
        {
            //修改时
            if (orgid != "")
            {
                this.Text = "修改组织机构";
                //获取本机构名称
                string sql = "select orgname from sys_org where orgid=" + orgid;
                DataTable dt = DB.GetSql(sql);
                // The id must match a row: with no match, Rows[0] throws here.
                txb_OrgName.Text = dt.Rows[0][0].ToString();
            }
        }

        //保存信息功能
        private void btn_Save_Click(object sender, EventArgs e)
        {
            //判空处理
            if (txb_OrgName.Text.Trim() == "")
            {
                MessageBox.Show("组织机构名称不能为空", "提示");
                txb_OrgName.Focus();
            }
            else
            {
                // Doubling single quotes keeps the name inside the quoted SQL literal, so ab'c
                // becomes ab''c; MaxLength 30 on the text box caps what can be typed.
                string name = txb_OrgName.Text.Trim().Replace("'", "''");
                //查询是否已经有当前添加的项目了，防止重复保存  
                string sql = "select orgname from sys_org where orgname='" + name + "'";
                DataTable dt = DB.GetSql(sql);
                // Any existing row with the same name blocks the save, in add mode and in edit
                // mode alike.
                if (dt.Rows.Count > 0)
                {
                    MessageBox.Show("该组织机构名称已经存在", "提示");
                    txb_OrgName.Focus();

                }
                else
                {
                    if (orgid == "")
                        sql = "insert into sys_org(orgname) values('" + name + "')";
                    else
                        sql = "update sys_org set orgname='" + name + "' where orgid=" + orgid;
                    DB.ExecuteNonQuery(sql);
                    MessageBox.Show(this.Text + "操作成功", "提示");
                    this.Close();
                    // The parent grid reloads only after a successful insert or update; Exit
                    // closes without reloading.
                    parent.LoadDgv();
                }
            }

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OrgAdd));
            txb_OrgName = new TextBox();
            label1 = new Label();
            btn_Exit = new Button();
            btn_Save = new Button();
            SuspendLayout();
            // 
            // txb_OrgName
            // 
            txb_OrgName.Location = new Point(99, 31);
            txb_OrgName.MaxLength = 30;
            txb_OrgName.Name = "txb_OrgName";
            txb_OrgName.Size = new Size(155, 21);
            txb_OrgName.TabIndex = 75;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.BackColor = Color.Transparent;
            label1.Location = new Point(27, 33);
            label1.Margin = new Padding(20, 3, 3, 20);
            label1.Name = "label1";
            label1.Size = new Size(65, 12);
            label1.TabIndex = 74;
            label1.Text = "机构名称：";
            // 
            // btn_Exit
            // 
            btn_Exit.BackColor = Color.FromArgb(192, 192, 255);
            btn_Exit.FlatStyle = FlatStyle.Popup;
            btn_Exit.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            btn_Exit.Image = ((Image)(resources.GetObject("btn_Exit.Image")));
            btn_Exit.ImageAlign = ContentAlignment.MiddleLeft;
            btn_Exit.Location = new Point(241, 84);
            btn_Exit.Name = "btn_Exit";
            btn_Exit.Size = new Size(56, 27);
            btn_Exit.TabIndex = 187;
            btn_Exit.Text = "退出";
            btn_Exit.TextAlign = ContentAlignment.MiddleRight;
            btn_Exit.UseVisualStyleBackColor = false;
            btn_Exit.Click += new EventHandler(this.btn_Exit_Click);
            // 
            // btn_Save
            // 
            btn_Save.BackColor = Color.FromArgb(192, 192, 255);
            btn_Save.FlatStyle = FlatStyle.Popup;
            btn_Save.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            btn_Save.Image = ((Image)(resources.GetObject("btn_Save.Image")));
            btn_Save.ImageAlign = ContentAlignment.MiddleLeft;
            btn_Save.Location = new Point(124, 82);
            btn_Save.Name = "btn_Save";
            btn_Save.Size = new Size(56, 28);
            btn_Save.TabIndex = 186;
            btn_Save.Text = "保存";
            btn_Save.TextAlign = ContentAlignment.MiddleRight;
            btn_Save.UseVisualStyleBackColor = false;
            btn_Save.Click += new EventHandler(this.btn_Save_Click);
            // 
            // OrgAdd
            // 
            AutoScaleDimensions = new SizeF(6F, 12F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(194, 217, 247);
            ClientSize = new Size(307, 130);
            Controls.Add(btn_Exit);
            Controls.Add(btn_Save);
            Controls.Add(txb_OrgName);
            Controls.Add(label1);
            Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            Name = "OrgAdd";
            StartPosition = FormStartPosition.CenterParent;
            Text = "新增组织机构";
            Load += new EventHandler(this.OrgAdd_Load);
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion
    }
}
