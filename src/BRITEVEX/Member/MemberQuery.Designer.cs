namespace BRITEVEX.Member
{
    partial class MemberQuery
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.dgv = new System.Windows.Forms.DataGridView();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btn_sm = new System.Windows.Forms.Button();
            this.txb_no = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.btn_query = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.btn_trans = new System.Windows.Forms.Button();
            this.btn_del = new System.Windows.Forms.Button();
            this.btn_import = new System.Windows.Forms.Button();
            this.btn_excel = new System.Windows.Forms.Button();
            this.btn_photo = new System.Windows.Forms.Button();
            this.btn_lost = new System.Windows.Forms.Button();
            this.btn_pwd = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dgv)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // dgv
            // 
            this.dgv.AllowUserToAddRows = false;
            this.dgv.BackgroundColor = System.Drawing.SystemColors.ActiveCaptionText;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(208, 215, 229);
            dataGridViewCellStyle1.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgv.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgv.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgv.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.dgv.GridColor = System.Drawing.Color.FromArgb(208, 215, 229);
            this.dgv.Location = new System.Drawing.Point(3, 17);
            this.dgv.Name = "dgv";
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.FromArgb(208, 215, 229);
            dataGridViewCellStyle2.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgv.RowHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.dgv.RowTemplate.Height = 23;
            this.dgv.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgv.Size = new System.Drawing.Size(1010, 443);
            this.dgv.TabIndex = 4;
            this.dgv.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgv_CellMouseDoubleClick);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.dgv);
            this.groupBox1.Location = new System.Drawing.Point(10, 83);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(1016, 463);
            this.groupBox1.TabIndex = 5;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "会员列表";
            // 
            // btn_sm
            // 
            this.btn_sm.BackColor = System.Drawing.Color.FromArgb(192, 192, 255);
            this.btn_sm.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btn_sm.Location = new System.Drawing.Point(104, 44);
            this.btn_sm.Name = "btn_sm";
            this.btn_sm.Size = new System.Drawing.Size(41, 23);
            this.btn_sm.TabIndex = 121;
            this.btn_sm.Text = "浏览";
            this.btn_sm.UseVisualStyleBackColor = false;
            this.btn_sm.Click += new System.EventHandler(this.btn_sm_Click);
            // 
            // txb_no
            // 
            this.txb_no.Location = new System.Drawing.Point(65, 17);
            this.txb_no.Name = "txb_no";
            this.txb_no.Size = new System.Drawing.Size(159, 21);
            this.txb_no.TabIndex = 120;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 21);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(53, 12);
            this.label2.TabIndex = 119;
            this.label2.Text = "会员号：";
            // 
            // btn_query
            // 
            this.btn_query.BackColor = System.Drawing.Color.FromArgb(192, 192, 255);
            this.btn_query.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btn_query.Location = new System.Drawing.Point(182, 45);
            this.btn_query.Name = "btn_query";
            this.btn_query.Size = new System.Drawing.Size(42, 23);
            this.btn_query.TabIndex = 118;
            this.btn_query.Text = "查询";
            this.btn_query.UseVisualStyleBackColor = false;
            this.btn_query.Click += new System.EventHandler(this.btn_query_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.btn_trans);
            this.groupBox2.Controls.Add(this.btn_del);
            this.groupBox2.Controls.Add(this.btn_import);
            this.groupBox2.Controls.Add(this.btn_excel);
            this.groupBox2.Controls.Add(this.btn_photo);
            this.groupBox2.Controls.Add(this.btn_lost);
            this.groupBox2.Controls.Add(this.btn_pwd);
            this.groupBox2.Controls.Add(this.btn_query);
            this.groupBox2.Controls.Add(this.btn_sm);
            this.groupBox2.Controls.Add(this.txb_no);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Location = new System.Drawing.Point(10, 3);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(1013, 74);
            this.groupBox2.TabIndex = 122;
            this.groupBox2.TabStop = false;
            // 
            // btn_trans
            // 
            this.btn_trans.BackColor = System.Drawing.Color.FromArgb(192, 192, 255);
            this.btn_trans.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btn_trans.Location = new System.Drawing.Point(566, 16);
            this.btn_trans.Name = "btn_trans";
            this.btn_trans.Size = new System.Drawing.Size(73, 23);
            this.btn_trans.TabIndex = 153;
            this.btn_trans.Text = "会员转账";
            this.btn_trans.UseVisualStyleBackColor = false;
            this.btn_trans.Click += new System.EventHandler(this.btn_trans_Click);
            // 
            // btn_del
            // 
            this.btn_del.BackColor = System.Drawing.Color.FromArgb(192, 192, 255);
            this.btn_del.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btn_del.Location = new System.Drawing.Point(323, 16);
            this.btn_del.Name = "btn_del";
            this.btn_del.Size = new System.Drawing.Size(63, 23);
            this.btn_del.TabIndex = 152;
            this.btn_del.Text = "删除会员";
            this.btn_del.UseVisualStyleBackColor = false;
            this.btn_del.Click += new System.EventHandler(this.btn_del_Click);
            // 
            // btn_import
            // 
            this.btn_import.BackColor = System.Drawing.Color.FromArgb(192, 192, 255);
            this.btn_import.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btn_import.Location = new System.Drawing.Point(653, 16);
            this.btn_import.Name = "btn_import";
            this.btn_import.Size = new System.Drawing.Size(66, 23);
            this.btn_import.TabIndex = 125;
            this.btn_import.Text = "会员导入";
            this.btn_import.UseVisualStyleBackColor = false;
            this.btn_import.Click += new System.EventHandler(this.btn_import_Click);
            // 
            // btn_excel
            // 
            this.btn_excel.BackColor = System.Drawing.Color.FromArgb(192, 192, 255);
            this.btn_excel.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btn_excel.Location = new System.Drawing.Point(733, 16);
            this.btn_excel.Name = "btn_excel";
            this.btn_excel.Size = new System.Drawing.Size(72, 23);
            this.btn_excel.TabIndex = 151;
            this.btn_excel.Text = "数据导出";
            this.btn_excel.UseVisualStyleBackColor = false;
            this.btn_excel.Click += new System.EventHandler(this.btn_excel_Click);
            // 
            // btn_photo
            // 
            this.btn_photo.BackColor = System.Drawing.Color.FromArgb(192, 192, 255);
            this.btn_photo.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btn_photo.Location = new System.Drawing.Point(479, 16);
            this.btn_photo.Name = "btn_photo";
            this.btn_photo.Size = new System.Drawing.Size(73, 23);
            this.btn_photo.TabIndex = 124;
            this.btn_photo.Text = "照片管理";
            this.btn_photo.UseVisualStyleBackColor = false;
            this.btn_photo.Click += new System.EventHandler(this.btn_photo_Click);
            // 
            // btn_lost
            // 
            this.btn_lost.BackColor = System.Drawing.Color.FromArgb(192, 192, 255);
            this.btn_lost.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btn_lost.Location = new System.Drawing.Point(400, 16);
            this.btn_lost.Name = "btn_lost";
            this.btn_lost.Size = new System.Drawing.Size(65, 23);
            this.btn_lost.TabIndex = 123;
            this.btn_lost.Text = "会员换号";
            this.btn_lost.UseVisualStyleBackColor = false;
            this.btn_lost.Click += new System.EventHandler(this.btn_lost_Click);
            // 
            // btn_pwd
            // 
            this.btn_pwd.BackColor = System.Drawing.Color.FromArgb(192, 192, 255);
            this.btn_pwd.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btn_pwd.Location = new System.Drawing.Point(248, 16);
            this.btn_pwd.Name = "btn_pwd";
            this.btn_pwd.Size = new System.Drawing.Size(61, 23);
            this.btn_pwd.TabIndex = 122;
            this.btn_pwd.Text = "设置密码";
            this.btn_pwd.UseVisualStyleBackColor = false;
            this.btn_pwd.Click += new System.EventHandler(this.btn_pwd_Click);
            // 
            // MemberQuery
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Name = "MemberQuery";
            this.Padding = new System.Windows.Forms.Padding(10);
            this.Size = new System.Drawing.Size(1036, 556);
            this.Load += new System.EventHandler(this.MemberQuery_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgv)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.DataGridView dgv;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button btn_sm;
        private System.Windows.Forms.TextBox txb_no;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btn_query;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button btn_pwd;
        private System.Windows.Forms.Button btn_lost;
        private System.Windows.Forms.Button btn_photo;
        private System.Windows.Forms.Button btn_import;
        private System.Windows.Forms.Button btn_excel;
        private System.Windows.Forms.Button btn_del;
        private System.Windows.Forms.Button btn_trans;
    }
}
