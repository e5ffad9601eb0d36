/*
 * Builds a strip of ToolBarItem buttons inside a flow panel from the ToolsItems settings and swaps
 * their background images as the mouse hovers, presses, releases and leaves. ToolsItems must be
 * set, and the control sized, before Generate runs, since Generate reads the list and stops once
 * the panel's width is used up. Each created button is kept in _toolBarItemList so a hover can
 * clear the others. A click asks Global.mainform.ShowForm to open the form named by the button's
 * caption.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
namespace BRITEVEX
{
    //工具栏类
    public class ToolBar : UserControl
    {
        private ToolBarProperty _toolsitems;
        /// <summary>
        /// Holds the buttons made by Generate; each call appends to this list and to the panel
        /// without removing earlier ones.
        /// </summary>
        private List<ToolBarItem> _toolBarItemList = new List<ToolBarItem>();
        private FlowLayoutPanel flowLayoutPanel1;
        private System.ComponentModel.IContainer components = null;

        public ToolBar()
        {
            this.InitializeComponent();
            this.flowLayoutPanel1.Parent = this;
        }
        public ToolBarProperty ToolsItems
        {
            get
            {
                return this._toolsitems;
            }
            set
            {
                this._toolsitems = value;
            }
        }
        //重设大小属性
        private void ToolBar_Resize(object sender, EventArgs e)
        {
            // Height is pinned to 90 on every resize while width is left to the parent, and the
            // panel is stretched to cover the whole control.
            this.Height = 90;
            this.flowLayoutPanel1.Top = 0;
            this.flowLayoutPanel1.Left = 0;
            this.flowLayoutPanel1.Height = this.Height;
            this.flowLayoutPanel1.Width = this.Width;
        }
        //生成工具栏按钮
        public void Generate()
        {
            try
            {
                // A null ToolsItems throws here, and the catch turns that into a plain Exception.
                if (_toolsitems.ToolBarItemList == null || _toolsitems.ToolBarItemList.Count == 0)
                {
                    return;
                }

                for (int i = 0; i <= _toolsitems.ToolBarItemList.Count - 1; i++)
                {
                    ToolBarItem item = new ToolBarItem();
                    item.Name = "ToolBarItem" + (i + 1).ToString();
                    item.Caption = _toolsitems.ToolBarItemList[i].Caption;
                    item.MethodName = _toolsitems.ToolBarItemList[i].MethodName;

                    // Each button's own image comes from its list entry, while the hover and press
                    // images come from the shared settings, so every button gets the same pair,
                    // loaded again from file for each one; a missing file throws and ends the
                    // loop.
                    if (_toolsitems.ToolBarItemList[i].ButtonImagePath != null && _toolsitems.ToolBarItemList[i].ButtonImagePath != "")
                    {
                        item.ButtonImage = Image.FromFile(_toolsitems.ToolBarItemList[i].ButtonImagePath);
                    }
                    if (_toolsitems.MouseMoveImagePath != null && _toolsitems.MouseMoveImagePath != "")
                    {
                        item.MouseMoveImage = Image.FromFile(_toolsitems.MouseMoveImagePath);
                    }
                    if (_toolsitems.MouseDownImagePath != null && _toolsitems.MouseDownImagePath != "")
                    {
                        item.MouseDownImage = Image.FromFile(_toolsitems.MouseDownImagePath);
                    }

                    item.Cursor = Cursors.Hand;
                    item.CustomClick += new EventHandler(item_CustomClick);
                    item.CustomMove += new MouseEventHandler(item_CustomMove);
                    item.CustomDown += new MouseEventHandler(item_CustomDown);
                    item.CustomUp += new MouseEventHandler(item_CustomUp);
                    item.CustomLeave += new EventHandler(item_CustomLeave);
                    item.Parent = this.flowLayoutPanel1;
                    item.Visible = true;
                    this._toolBarItemList.Add(item);
                    this.flowLayoutPanel1.Controls.Add(item);

                    //剩余宽度不足一个按钮宽度(连外边距)时停止
                    if (this.flowLayoutPanel1.Width - this.flowLayoutPanel1.Controls.Count * (item.Width + item.Margin.Horizontal) < item.Width + item.Margin.Horizontal)
                    {
                        // Example: panel width 500, button width 100 with margins of 3 on each
                        // side (106 in all). After four buttons, 500-424=76 is below 106, so
                        // this stops, and the remaining list items get no button.
                        break;
                    }
                }

            }
            catch (Exception ex)
            {
                // Rethrowing keeps only the message; the original exception type and stack trace
                // are not carried.
                throw new Exception(ex.Message);
            }
        }

        //移动出的样式
        void item_CustomLeave(object sender, EventArgs e)
        {
            (sender as ToolBarItem).MouseMoveFlg = false;
            (sender as ToolBarItem).BGroundImage = null;
        }

        //点击的样式
        void item_CustomDown(object sender, MouseEventArgs e)
        {
            (sender as ToolBarItem).MouseDownFlg = true;
            (sender as ToolBarItem).BGroundImage = (sender as ToolBarItem).MouseDownImage;
        }
        //抬起时的样式
        void item_CustomUp(object sender, MouseEventArgs e)
        {
            (sender as ToolBarItem).MouseDownFlg = false;
            (sender as ToolBarItem).BGroundImage = (sender as ToolBarItem).MouseMoveImage;
        }
        //移动工具栏按钮样式
        void item_CustomMove(object sender, MouseEventArgs e)
        {
            // While the button is held down, mouse moves leave the pressed image in place.
            if (!(sender as ToolBarItem).MouseDownFlg)
            {
                // MouseMoveFlg stays true until the leave handler clears it, so only the first
                // move after entering does the work below.
                if (!(sender as ToolBarItem).MouseMoveFlg)
                {
                    // Every button's background is cleared first, so only one shows the hover
                    // image even if another missed its leave event.
                    for (int i = 0; i <= this._toolBarItemList.Count - 1; i++)
                    {
                        this._toolBarItemList[i].BGroundImage = null;
                    }
                    (sender as ToolBarItem).MouseMoveFlg = true;
                    (sender as ToolBarItem).BGroundImage = (sender as ToolBarItem).MouseMoveImage;
                }
            }
        }
        //点击工具栏按钮事件
        void item_CustomClick(object sender, EventArgs e)
        {
            // The caption also serves as the key for the form to open.
            Global.mainform.ShowForm(((ToolBarItem)sender).Caption);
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
        /// The panel starts at 497 by 85; the Resize handler later moves it to the origin and sizes
        /// it to the control.
        /// </summary>
        private void InitializeComponent()
        {
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            this.SuspendLayout();
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Location = new Point(3, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.BackColor = Color.Transparent;
            this.flowLayoutPanel1.Size = new Size(497, 85);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // ToolBar
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.Transparent;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Name = "ToolBar";
            this.Size = new Size(564, 88);
            this.Resize += new EventHandler(this.ToolBar_Resize);
            this.ResumeLayout(false);
        }
    }
}
