/*
 * Runs the startup form, then a login dialog, then the main form, and stops at the first stage
 * that does not succeed. InitApp takes the startup form as its state object, shows any error from
 * its PrintMsg call in a message box, and hands the result back to that form.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace BRITEVEX
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点：启动画面（数据库升级）、登录、主窗体
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            startup frmStart = new startup();
            Application.Run(frmStart);
            // The startup form must set Exit to true to go on. Otherwise the program ends without
            // showing the login dialog.
            if (!frmStart.Exit)
                return;

            Login frmLogin = new Login();
            if (frmLogin.ShowDialog() != DialogResult.OK)
                return;

            Global.mainform = new MainForm();
            Application.Run(Global.mainform);
        }

        //在线程池中执行启动画面的初始化，完成后回到界面线程关闭画面
        public static void InitApp(object state)
        {
            startup frmStart = (startup)state;
            bool ok = true;
            try
            {
                frmStart.PrintMsg(null);
            }
            catch (Exception ex)
            {
                ok = false;
                MessageBox.Show("系统初始化失败：" + ex.Message, "提示");
            }
            // Invoke runs CloseForm on the form's own thread and passes whether initialization
            // succeeded.
            frmStart.Invoke(new WaitCallback(frmStart.CloseForm), ok);
        }
    }
}
