/*
 * Builds a toolbar button from a picture box that shows an image and a label that shows a caption,
 * and re-raises mouse activity as its own events. Click, MouseMove, MouseDown and MouseUp from the
 * picture, from the label and from the control's own surface all go to the same custom event, with
 * this control as sender. Subscribers therefore see one button wherever the pointer is. Only the
 * control's own MouseLeave is forwarded. Properties hold the caption, images, two flags and a
 * method name, and ButtonImage also resizes the picture depending on whether a caption is set.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
namespace BRITEVEX
{
    public class ToolBarItem : System.Windows.Forms.UserControl
    {
        private PictureBox pictureBox1; //minpicture
        private Label label1;             //caption
        //event
        private EventHandler CustomClickEvent;
        private MouseEventHandler CustomMoveEvent;
        private MouseEventHandler CustomUpEvent;
        private MouseEventHandler CustomDownEvent;
        private EventHandler CustomLeaveEvent;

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

        #region 组件设计器生成的代码
        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            pictureBox1 = new PictureBox();
            label1 = new Label();
            ((System.ComponentModel.ISupportInitialize)pictureBox1).BeginInit();
            SuspendLayout();
            // 
            // pictureBox1
            // 
            pictureBox1.BackgroundImageLayout = ImageLayout.Stretch;
            pictureBox1.Location = new Point(12, 10);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new Size(53, 46);
            pictureBox1.TabIndex = 0;
            pictureBox1.TabStop = false;
            pictureBox1.MouseMove += new MouseEventHandler(this.pictureBox1_MouseMove);
            pictureBox1.Click += new EventHandler(this.pictureBox1_Click);
            pictureBox1.MouseDown += new MouseEventHandler(this.pictureBox1_MouseDown);
            pictureBox1.MouseUp += new MouseEventHandler(this.pictureBox1_MouseUp);
            // 
            // label1
            // 
            label1.BackColor = Color.Transparent;
            label1.Location = new Point(2, 59);
            label1.Name = "label1";
            label1.Size = new Size(72, 23);
            label1.TabIndex = 1;
            label1.Text = "label1";
            label1.TextAlign = ContentAlignment.MiddleCenter;
            label1.MouseMove += new MouseEventHandler(this.label1_MouseMove);
            label1.Click += new EventHandler(this.label1_Click);
            label1.MouseDown += new MouseEventHandler(this.label1_MouseDown);
            label1.MouseUp += new MouseEventHandler(this.label1_MouseUp);
            // 
            // ToolBarItem
            // 
            AutoScaleDimensions = new SizeF(6F, 12F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.Transparent;
            BackgroundImageLayout = ImageLayout.Stretch;
            Controls.Add(pictureBox1);
            Controls.Add(label1);
            Name = "ToolBarItem";
            Size = new Size(77, 85);
            MouseLeave += new System.EventHandler(this.ToolBarItem_MouseLeave);
            Click += new System.EventHandler(this.ToolBarItem_Click);
            MouseMove += new MouseEventHandler(this.ToolBarItem_MouseMove);
            MouseDown += new MouseEventHandler(this.ToolBarItem_MouseDown);
            MouseUp += new MouseEventHandler(this.ToolBarItem_MouseUp);
            ((System.ComponentModel.ISupportInitialize)pictureBox1).EndInit();
            ResumeLayout(false);

        }
        #endregion
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// These flags are set and read only through MouseDownFlg and MouseMoveFlg; the handlers in
        /// this class do not change them.
        /// </summary>
        private bool _mousedownflg = false; // the flg of mousedown
        private bool _mousemoveflg = false; // the flg of mousemove

        //constructor
        public ToolBarItem()
        {
            // InitializeComponent has to run first, because label1 and pictureBox1 are null until
            // it creates them.
            InitializeComponent();
            //append family
            label1.Parent = this;
            pictureBox1.Parent = this;
        }
        //custom click event
        public event System.EventHandler CustomClick
        {
            // Explicit accessors store subscribers in CustomClickEvent; += combines delegates, so
            // adding the same handler twice makes it run twice per click, and -= removes one copy.
            add
            {
                CustomClickEvent += value;
            }
            remove
            {
                CustomClickEvent -= value;
            }
        }
        //custom mousemove event
        public event MouseEventHandler CustomMove
        {
            add
            {
                CustomMoveEvent += value;
            }
            remove
            {
                CustomMoveEvent -= value;
            }
        }
        //custom mouseup event
        public event MouseEventHandler CustomUp
        {
            add
            {
                CustomUpEvent += value;
            }
            remove
            {
                CustomUpEvent -= value;
            }
        }
        //custom mousedown event
        public event MouseEventHandler CustomDown
        {
            add
            {
                CustomDownEvent += value;
            }
            remove
            {
                CustomDownEvent -= value;
            }
        }
        //custom mouseleave event
        public event System.EventHandler CustomLeave
        {
            add
            {
                CustomLeaveEvent += value;
            }
            remove
            {
                CustomLeaveEvent -= value;
            }
        }
        //property encasulation
        public bool MouseDownFlg
        {
            get
            {
                return this._mousedownflg;
            }
            set
            {
                this._mousedownflg = value;
            }
        }
        public bool MouseMoveFlg
        {
            get
            {
                return this._mousemoveflg;
            }
            set
            {
                this._mousemoveflg = value;
            }
        }
        private string _methodname;
        /// <summary>
        /// ClickExcute shows this value in a message box.
        /// </summary>
        public string MethodName
        {
            get
            {
                return _methodname;
            }
            set
            {
                _methodname = value;
            }
        }
        /// <summary>
        /// The caption is kept in label1.Text rather than in a field, so reading it returns
        /// whatever the label currently shows.
        /// </summary>
        public string Caption
        {
            get
            {
                return this.label1.Text;
            }
            set
            {
                this.label1.Text = value;
            }
        }
        public Image ButtonImage
        {
            get
            {
                return this.pictureBox1.BackgroundImage;
            }
            set
            {
                // Height is chosen at the moment the image is set, from the caption at that time.
                // With no caption the picture grows to 64, spanning y 10 to 74 over the label's
                // area, which starts at y 59. With a caption it is 46 and ends at y 56, above the
                // label. Setting Caption later does not redo this, so set Caption first.
                if (Caption == null || Caption == "")
                {
                    pictureBox1.Height = 64;
                }
                else
                {
                    pictureBox1.Height = 46;
                }
                // The image is drawn as BackgroundImage, which the Stretch layout scales to the
                // picture box size.
                this.pictureBox1.BackgroundImage = value;
            }
        }
        public Image BGroundImage
        {
            get
            {
                return this.BackgroundImage;
            }
            set
            {
                // Sets the UserControl's own background; the Stretch layout set in
                // InitializeComponent fits it to the 77x85 area.
                this.BackgroundImage = value;
            }

        }
        private Image _mousemoveimage;
        public Image MouseMoveImage
        {
            get
            {
                return this._mousemoveimage;
            }
            set
            {
                this._mousemoveimage = value;
            }
        }
        private Image _mousedownimage;
        public Image MouseDownImage
        {
            get
            {
                return this._mousedownimage;
            }
            set
            {
                this._mousedownimage = value;
            }
        }
        /************ mouse event handler method***************/
        //in this part,we call clientside's special event
        private void pictureBox1_Click(object sender, System.EventArgs e)
        {
            // The sender passed on is this control, not the picture box, so handlers can cast
            // sender to ToolBarItem whichever child was clicked.
            if (this.CustomClickEvent != null)
                this.CustomClickEvent(this, e);
        }
        private void label1_Click(object sender, System.EventArgs e)
        {
            if (this.CustomClickEvent != null)
                this.CustomClickEvent(this, e);
        }
        private void ToolBarItem_Click(object sender, System.EventArgs e)
        {
            if (this.CustomClickEvent != null)
                this.CustomClickEvent(this, e);
        }
        private void pictureBox1_MouseMove(object sender, MouseEventArgs e)
        {
            // The MouseEventArgs are passed on unchanged, so e.X and e.Y stay relative to the
            // child that got the mouse event (picture or label) even though sender is this
            // control.
            if (this.CustomMoveEvent != null)
                this.CustomMoveEvent(this, e);
        }
        private void label1_MouseMove(object sender, MouseEventArgs e)
        {
            if (this.CustomMoveEvent != null)
                this.CustomMoveEvent(this, e);
        }
        private void ToolBarItem_MouseMove(object sender, MouseEventArgs e)
        {
            if (this.CustomMoveEvent != null)
                this.CustomMoveEvent(this, e);
        }

        /// <summary>
        /// Up and down are forwarded the same way as clicks; the pressed mouse button is in
        /// e.Button.
        /// </summary>
        private void pictureBox1_MouseUp(object sender, MouseEventArgs e)
        {
            if (this.CustomUpEvent != null)
                this.CustomUpEvent(this, e);
        }
        private void label1_MouseUp(object sender, MouseEventArgs e)
        {
            if (this.CustomUpEvent != null)
                this.CustomUpEvent(this, e);
        }
        private void ToolBarItem_MouseUp(object sender, MouseEventArgs e)
        {
            if (this.CustomUpEvent != null)
                this.CustomUpEvent(this, e);
        }
        private void label1_MouseDown(object sender, MouseEventArgs e)
        {
            if (this.CustomDownEvent != null)
                this.CustomDownEvent(this, e);
        }
        private void pictureBox1_MouseDown(object sender, MouseEventArgs e)
        {
            if (this.CustomDownEvent != null)
                this.CustomDownEvent(this, e);
        }
        private void ToolBarItem_MouseDown(object sender, MouseEventArgs e)
        {
            if (this.CustomDownEvent != null)
                this.CustomDownEvent(this, e);
        }
        /// <summary>
        /// In WinForms, the pointer moving onto the picture or label also raises MouseLeave on this
        /// control, so CustomLeave can fire while the pointer is still over the button.
        /// </summary>
        private void ToolBarItem_MouseLeave(object sender, System.EventArgs e)
        {
            if (this.CustomLeaveEvent != null)
                this.CustomLeaveEvent(this, e);
        }
        //user define method
        public void ClickExcute()
        {
            // Shows the stored method name as the message text.
            MessageBox.Show(_methodname);
        }
    }
}
