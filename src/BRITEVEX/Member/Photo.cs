/*
 * Shows, replaces and deletes the photo of one member, stored under the member number plus ".jpg".
 * Global.flag picks where it is kept. In standalone mode the file is read and deleted under the
 * startup folder's Photo directory. Otherwise it is downloaded from Global.ServerUrl and removed
 * through DB.DelFile. Uploading goes through Func.UploadPhoto in both modes. Every change ends
 * with ShowPhoto, so the picture box matches what is stored. The delete button treats an empty box
 * as "no photo".
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Windows.Forms;

namespace BRITEVEX.Member
{
    /// <summary>
    /// 照片管理：会员照片以会员号命名，单机版存于程序目录的 Photo 文件夹，网络版存于服务器的 Photo/
    /// </summary>
    public class Photo : Form
    {
        private string filename = "";   //照片文件名：会员号.jpg
        private PictureBox pic;
        private Button btn_open;
        private Button btn_del;
        private Button btn_Exit;
        private IContainer components = null;

        public Photo(string p1)
        {
            // The name is always the member number plus ".jpg", whatever the chosen file's
            // extension; member 1001 gives 1001.jpg.
            filename = p1 + ".jpg";
            InitializeComponent();
            this.Text = this.Text + "--会员号：" + p1;
        }

        private string LocalPath
        {
            // Standalone location, for example the startup path plus \Photo\1001.jpg.
            get { return Application.StartupPath + "\\Photo\\" + filename; }
        }

        //显示照片；还没有照片时为空
        private void ShowPhoto()
        {
            // Cleared first so that any failure below leaves the box empty rather than showing the
            // previous image.
            pic.Image = null;
            try
            {
                byte[] b;
                if (Global.flag == "单机版")
                    b = File.ReadAllBytes(LocalPath);
                else
                    b = new WebClient().DownloadData(Global.ServerUrl + "Photo/" + filename);
                // Any error while reading, downloading or decoding lands in the empty catch, so a
                // member without a photo just shows a blank box.
                pic.Image = Image.FromStream(new MemoryStream(b));
            }
            catch (Exception)
            {
            }
        }

        private void Photo_Load(object sender, EventArgs e)
        {
            ShowPhoto();
        }

        private void btn_open_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "图片文件|*.jpg;*.jpeg;*.png;*.bmp;*.gif";
            if (dlg.ShowDialog() != DialogResult.OK)
                return;
            if (Global.flag == "单机版")
                Directory.CreateDirectory(Application.StartupPath + "\\Photo");
            Func.UploadPhoto(filename, dlg.FileName);
            ShowPhoto();
        }

        private void btn_del_Click(object sender, EventArgs e)
        {
            // Relies on ShowPhoto having left Image null when no photo could be loaded.
            if (pic.Image == null)
            {
                MessageBox.Show("该会员没有照片！", "提示");
                return;
            }
            if (MessageBox.Show("确认删除该会员的照片？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            if (Global.flag == "单机版")
                File.Delete(LocalPath);
            else
                DB.DelFile("Photo/" + filename);
            // After deletion the reload fails and the box empties, so a second delete reports that
            // there is no photo.
            ShowPhoto();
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
            this.pic = new PictureBox();
            this.btn_open = new Button();
            this.btn_del = new Button();
            this.btn_Exit = new Button();
            ((ISupportInitialize)(this.pic)).BeginInit();
            this.SuspendLayout();
            // 
            // pic
            // 
            this.pic.BorderStyle = BorderStyle.FixedSingle;
            this.pic.Location = new Point(12, 12);
            this.pic.Name = "pic";
            this.pic.Size = new Size(240, 300);
            this.pic.SizeMode = PictureBoxSizeMode.Zoom;
            this.pic.TabStop = false;
            // 
            // btn_open
            // 
            this.btn_open.BackColor = Color.FromArgb(192, 192, 255);
            this.btn_open.FlatStyle = FlatStyle.Popup;
            this.btn_open.Location = new Point(268, 30);
            this.btn_open.Name = "btn_open";
            this.btn_open.Size = new Size(75, 28);
            this.btn_open.TabIndex = 0;
            this.btn_open.Text = "选择照片";
            this.btn_open.UseVisualStyleBackColor = false;
            this.btn_open.Click += new EventHandler(this.btn_open_Click);
            // 
            // btn_del
            // 
            this.btn_del.BackColor = Color.FromArgb(192, 192, 255);
            this.btn_del.FlatStyle = FlatStyle.Popup;
            this.btn_del.Location = new Point(268, 75);
            this.btn_del.Name = "btn_del";
            this.btn_del.Size = new Size(75, 28);
            this.btn_del.TabIndex = 1;
            this.btn_del.Text = "删除照片";
            this.btn_del.UseVisualStyleBackColor = false;
            this.btn_del.Click += new EventHandler(this.btn_del_Click);
            // 
            // btn_Exit
            // 
            this.btn_Exit.BackColor = Color.FromArgb(192, 192, 255);
            this.btn_Exit.FlatStyle = FlatStyle.Popup;
            this.btn_Exit.Location = new Point(268, 284);
            this.btn_Exit.Name = "btn_Exit";
            this.btn_Exit.Size = new Size(75, 28);
            this.btn_Exit.TabIndex = 2;
            this.btn_Exit.Text = "退出";
            this.btn_Exit.UseVisualStyleBackColor = false;
            this.btn_Exit.Click += new EventHandler(this.btn_Exit_Click);
            // 
            // Photo
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(194, 217, 247);
            this.ClientSize = new Size(360, 326);
            this.Controls.Add(this.pic);
            this.Controls.Add(this.btn_open);
            this.Controls.Add(this.btn_del);
            this.Controls.Add(this.btn_Exit);
            this.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.Name = "Photo";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "照片管理";
            this.Load += new EventHandler(this.Photo_Load);
            ((ISupportInitialize)(this.pic)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
