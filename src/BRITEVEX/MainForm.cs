/*
 * Main window built from the b_menu table: on load each visible top-level row (parentno '0')
 * becomes a menu item whose Tag holds toolbar entries for its visible children. Clicking a menu
 * item rebuilds the toolbar from that Tag. ShowForm looks a caption up in the same cached table,
 * creates the class named by its url and docks it alone in pnl_Main. Closing the window calls
 * DataBind.UserExitLog.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace BRITEVEX
{
    /// <summary>
    /// 主窗体：菜单组取自 b_menu，组下界面为工具栏按钮，url 为界面类名 BRITEVEX.&lt;url&gt;，打开后停靠在主区域
    /// </summary>
    public class MainForm : Form
    {
        private MenuStrip menuStrip1;
        private ToolBar toolBar1;
        private Panel pnl_Main;
        /// <summary>
        /// The whole b_menu table is read once on load and reused by ShowForm, so menu changes show
        /// only after a restart.
        /// </summary>
        private DataTable dtMenu;
        private System.ComponentModel.IContainer components = null;

        public MainForm()
        {
            InitializeComponent();
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            this.Text = "会员管理系统    操作员：" + Global.userno + "    机构：" + Global.orgname;
            dtMenu = DB.GetSql("select * from b_menu order by num");
            foreach (DataRow dr in dtMenu.Select("parentno='0' and (visible is null or visible<>'n')", "num"))
            {
                ToolBarProperty items = new ToolBarProperty();
                foreach (DataRow child in dtMenu.Select("parentno='" + dr["menuno"] + "' and (visible is null or visible<>'n')", "num"))
                {
                    //本版本没有的界面不进菜单
                    if (ScreenType(child["url"].ToString()) == null)
                        continue;
                    ToolBarItemProperty item = new ToolBarItemProperty();
                    item.Caption = child["menuname"].ToString();
                    item.MethodName = child["url"].ToString();
                    items.ToolBarItemList.Add(item);
                }
                // A group whose children are all hidden or have no matching class gets no menu
                // item at all.
                if (items.ToolBarItemList.Count == 0)
                    continue;
                ToolStripMenuItem top = new ToolStripMenuItem(dr["menuname"].ToString());
                top.Tag = items;
                top.Click += new EventHandler(menuItem_Click);
                menuStrip1.Items.Add(top);
            }
        }

        //点击菜单组：菜单下的工具栏换成该组界面的按钮
        private void menuItem_Click(object sender, EventArgs e)
        {
            if (toolBar1 != null)
                toolBar1.Dispose();
            toolBar1 = new ToolBar();
            toolBar1.Name = "toolBar1";
            toolBar1.Dock = DockStyle.Top;
            this.Controls.Add(toolBar1);
            // New controls go to the back of the z-order; index 1 places the toolbar between
            // pnl_Main and the menu strip, so docking lays it under the menu and pnl_Main fills
            // what is left.
            this.Controls.SetChildIndex(toolBar1, 1);
            toolBar1.ToolsItems = (ToolBarProperty)((ToolStripMenuItem)sender).Tag;
            toolBar1.Generate();
        }

        //按菜单名称打开界面
        public void ShowForm(string caption)
        {
            // Single quotes are doubled so a caption such as a'b doesn't break the DataTable
            // filter; the first matching row wins.
            DataRow[] rows = dtMenu.Select("menuname='" + caption.Replace("'", "''") + "'");
            if (rows.Length == 0)
                return;
            System.Type t = ScreenType(rows[0]["url"].ToString());
            if (t == null)
                return;
            Control screen = (Control)Activator.CreateInstance(t);
            // Disposing a control removes it from pnl_Main, so this loop empties the panel before
            // the new screen is added.
            while (pnl_Main.Controls.Count > 0)
                pnl_Main.Controls[0].Dispose();
            screen.Dock = DockStyle.Fill;
            pnl_Main.Controls.Add(screen);
        }

        private static System.Type ScreenType(string url)
        {
            if (url == "")
                return null;
            // The lookup covers only this assembly under the BRITEVEX namespace: url
            // Member.BonusQuery resolves to BRITEVEX.Member.BonusQuery. An unknown name yields
            // null, which keeps the entry out of the menu and makes ShowForm do nothing.
            return typeof(MainForm).Assembly.GetType("BRITEVEX." + url);
        }

        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            DataBind.UserExitLog();
        }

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
            this.menuStrip1 = new MenuStrip();
            this.pnl_Main = new Panel();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Location = new Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new Size(900, 24);
            this.menuStrip1.TabIndex = 0;
            // 
            // pnl_Main
            // 
            this.pnl_Main.Dock = DockStyle.Fill;
            this.pnl_Main.Location = new Point(0, 24);
            this.pnl_Main.Name = "pnl_Main";
            this.pnl_Main.Size = new Size(900, 576);
            this.pnl_Main.TabIndex = 1;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(900, 600);
            this.Controls.Add(this.pnl_Main);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "MainForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.WindowState = FormWindowState.Maximized;
            this.Load += new EventHandler(this.MainForm_Load);
            this.FormClosed += new FormClosedEventHandler(this.MainForm_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
