namespace BRITEVEX.Base
{
    partial class AddProduct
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddProduct));
            this.label2 = new System.Windows.Forms.Label();
            this.label_alarm = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.txb_Des = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.txb_Name = new System.Windows.Forms.TextBox();
            this.btn_Select = new System.Windows.Forms.Button();
            this.cmb_Class = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.btn_Exit = new System.Windows.Forms.Button();
            this.btn_Save = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.txb_code = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.txb_py = new System.Windows.Forms.TextBox();
            this.lb_score = new System.Windows.Forms.Label();
            this.txb_rate = new NumberTextBox();
            this.txb_reward = new NumberTextBox();
            this.txb_Price = new NumberTextBox();
            this.txb_Score = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(65, 159);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(65, 12);
            this.label2.TabIndex = 116;
            this.label2.Text = "兑换积分：";
            // 
            // label_alarm
            // 
            this.label_alarm.AutoSize = true;
            this.label_alarm.ForeColor = System.Drawing.Color.Brown;
            this.label_alarm.Location = new System.Drawing.Point(300, 83);
            this.label_alarm.Name = "label_alarm";
            this.label_alarm.Size = new System.Drawing.Size(0, 12);
            this.label_alarm.TabIndex = 115;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(78, 283);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(41, 12);
            this.label10.TabIndex = 113;
            this.label10.Text = "备注：";
            // 
            // txb_Des
            // 
            this.txb_Des.Location = new System.Drawing.Point(137, 266);
            this.txb_Des.Multiline = true;
            this.txb_Des.Name = "txb_Des";
            this.txb_Des.Size = new System.Drawing.Size(140, 47);
            this.txb_Des.TabIndex = 112;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(77, 124);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(41, 12);
            this.label6.TabIndex = 110;
            this.label6.Text = "单价：";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(64, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 12);
            this.label1.TabIndex = 108;
            this.label1.Text = "商品名称：";
            // 
            // txb_Name
            // 
            this.txb_Name.Location = new System.Drawing.Point(135, 12);
            this.txb_Name.Name = "txb_Name";
            this.txb_Name.Size = new System.Drawing.Size(139, 21);
            this.txb_Name.TabIndex = 109;
            this.txb_Name.TextChanged += new System.EventHandler(this.txb_Name_TextChanged);
            // 
            // btn_Select
            // 
            this.btn_Select.BackColor = System.Drawing.Color.FromArgb(192, 192, 255);
            this.btn_Select.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btn_Select.Location = new System.Drawing.Point(292, 47);
            this.btn_Select.Name = "btn_Select";
            this.btn_Select.Size = new System.Drawing.Size(67, 23);
            this.btn_Select.TabIndex = 107;
            this.btn_Select.Text = "选择类别";
            this.btn_Select.UseVisualStyleBackColor = false;
            this.btn_Select.Click += new System.EventHandler(this.btn_Select_Click);
            // 
            // cmb_Class
            // 
            this.cmb_Class.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmb_Class.FormattingEnabled = true;
            this.cmb_Class.Location = new System.Drawing.Point(135, 49);
            this.cmb_Class.Name = "cmb_Class";
            this.cmb_Class.Size = new System.Drawing.Size(139, 20);
            this.cmb_Class.TabIndex = 105;
            this.cmb_Class.SelectedIndexChanged += new System.EventHandler(this.txb_Name_TextChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(65, 52);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(65, 12);
            this.label3.TabIndex = 106;
            this.label3.Text = "商品类别：";
            // 
            // btn_Exit
            // 
            this.btn_Exit.BackColor = System.Drawing.Color.FromArgb(192, 192, 255);
            this.btn_Exit.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btn_Exit.Image = ((System.Drawing.Image)(resources.GetObject("btn_Exit.Image")));
            this.btn_Exit.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btn_Exit.Location = new System.Drawing.Point(418, 281);
            this.btn_Exit.Name = "btn_Exit";
            this.btn_Exit.Size = new System.Drawing.Size(62, 31);
            this.btn_Exit.TabIndex = 104;
            this.btn_Exit.Text = "退出";
            this.btn_Exit.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btn_Exit.UseVisualStyleBackColor = false;
            this.btn_Exit.Click += new System.EventHandler(this.btn_Exit_Click);
            // 
            // btn_Save
            // 
            this.btn_Save.BackColor = System.Drawing.Color.FromArgb(192, 192, 255);
            this.btn_Save.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btn_Save.Image = ((System.Drawing.Image)(resources.GetObject("btn_Save.Image")));
            this.btn_Save.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btn_Save.Location = new System.Drawing.Point(302, 281);
            this.btn_Save.Name = "btn_Save";
            this.btn_Save.Size = new System.Drawing.Size(61, 30);
            this.btn_Save.TabIndex = 103;
            this.btn_Save.Text = "保存";
            this.btn_Save.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btn_Save.UseVisualStyleBackColor = false;
            this.btn_Save.Click += new System.EventHandler(this.btn_Save_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(65, 232);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(65, 12);
            this.label4.TabIndex = 120;
            this.label4.Text = "提成奖金：";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(64, 196);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(65, 12);
            this.label5.TabIndex = 122;
            this.label5.Text = "提成比率：";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(281, 196);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(11, 12);
            this.label7.TabIndex = 124;
            this.label7.Text = "%";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(63, 87);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(65, 12);
            this.label8.TabIndex = 125;
            this.label8.Text = "商品编码：";
            // 
            // txb_code
            // 
            this.txb_code.Location = new System.Drawing.Point(134, 84);
            this.txb_code.MaxLength = 30;
            this.txb_code.Name = "txb_code";
            this.txb_code.Size = new System.Drawing.Size(139, 21);
            this.txb_code.TabIndex = 126;
            this.txb_code.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txb_code_KeyPress);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(291, 15);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(41, 12);
            this.label9.TabIndex = 127;
            this.label9.Text = "拼音：";
            // 
            // txb_py
            // 
            this.txb_py.Location = new System.Drawing.Point(334, 12);
            this.txb_py.Name = "txb_py";
            this.txb_py.Size = new System.Drawing.Size(139, 21);
            this.txb_py.TabIndex = 128;
            // 
            // lb_score
            // 
            this.lb_score.AutoSize = true;
            this.lb_score.ForeColor = System.Drawing.Color.Brown;
            this.lb_score.Location = new System.Drawing.Point(292, 159);
            this.lb_score.Name = "lb_score";
            this.lb_score.Size = new System.Drawing.Size(143, 12);
            this.lb_score.TabIndex = 129;
            this.lb_score.Text = "为空或0时代表不允许兑换";
            // 
            // txb_rate
            // 
            this.txb_rate.Location = new System.Drawing.Point(134, 190);
            this.txb_rate.Name = "txb_rate";
            this.txb_rate.Size = new System.Drawing.Size(142, 27);
            this.txb_rate.TabIndex = 123;
            this.txb_rate.Leave += new System.EventHandler(this.txb_rate_Leave);
            // 
            // txb_reward
            // 
            this.txb_reward.Location = new System.Drawing.Point(134, 226);
            this.txb_reward.Name = "txb_reward";
            this.txb_reward.Size = new System.Drawing.Size(142, 27);
            this.txb_reward.TabIndex = 121;
            this.txb_reward.Leave += new System.EventHandler(this.txb_reward_Leave);
            // 
            // txb_Price
            // 
            this.txb_Price.Location = new System.Drawing.Point(134, 118);
            this.txb_Price.Name = "txb_Price";
            this.txb_Price.Size = new System.Drawing.Size(141, 23);
            this.txb_Price.TabIndex = 118;
            this.txb_Price.Leave += new System.EventHandler(this.txb_Price_Leave);
            // 
            // txb_Score
            // 
            this.txb_Score.Location = new System.Drawing.Point(133, 156);
            this.txb_Score.Name = "txb_Score";
            this.txb_Score.Size = new System.Drawing.Size(143, 21);
            this.txb_Score.TabIndex = 138;
            this.txb_Score.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txb_Score_KeyPress);
            // 
            // AddProduct
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(194, 217, 247);
            this.ClientSize = new System.Drawing.Size(505, 333);
            this.Controls.Add(this.txb_Score);
            this.Controls.Add(this.lb_score);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.txb_py);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.txb_code);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.txb_rate);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.txb_reward);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.txb_Price);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label_alarm);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.txb_Des);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txb_Name);
            this.Controls.Add(this.btn_Select);
            this.Controls.Add(this.cmb_Class);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.btn_Exit);
            this.Controls.Add(this.btn_Save);
            this.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Name = "AddProduct";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "新增商品信息";
            this.Load += new System.EventHandler(this.AddProduct_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label_alarm;
        private System.Windows.Forms.Label label10;
        public System.Windows.Forms.TextBox txb_Des;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label1;
        public System.Windows.Forms.TextBox txb_Name;
        private System.Windows.Forms.Button btn_Select;
        private System.Windows.Forms.ComboBox cmb_Class;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button btn_Exit;
        private System.Windows.Forms.Button btn_Save;
        private NumberTextBox txb_Price;
        private NumberTextBox txb_reward;
        private System.Windows.Forms.Label label4;
        private NumberTextBox txb_rate;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        public System.Windows.Forms.TextBox txb_code;
        private System.Windows.Forms.Label label9;
        public System.Windows.Forms.TextBox txb_py;
        private System.Windows.Forms.Label lb_score;
        private System.Windows.Forms.TextBox txb_Score;
    }
}
