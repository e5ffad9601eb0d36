/*
 * Modal "please wait" box with a marquee bar and no control box that closes itself when the given
 * BackgroundWorker finishes. Any error message is shown first. The Shown handler covers a worker
 * that finished before the form appeared.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace BRITEVEX
{
    /// <summary>
    /// 处理进度窗体：后台任务完成后自行关闭
    /// </summary>
    public class ProcessForm : Form
    {
        private Label lblMsg;
        private ProgressBar progressBar1;
        private BackgroundWorker worker;

        public ProcessForm(BackgroundWorker worker)
        {
            InitializeComponent();
            this.worker = worker;
            // Subscribed in the constructor so completion is caught even if it happens before the
            // form is shown.
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
        }

        private void ProcessForm_Shown(object sender, EventArgs e)
        {
            //任务在窗体显示前已经完成
            if (!worker.IsBusy)
                Close();
        }

        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The error text is shown before closing, so the user sees why the task stopped.
            if (e.Error != null)
                MessageBox.Show(e.Error.Message, "提示");
            // Close is posted to the form's thread when called from another thread, and skipped
            // when no handle exists yet.
            if (InvokeRequired)
                BeginInvoke(new MethodInvoker(Close));
            else if (IsHandleCreated)
                Close();
        }

        private void InitializeComponent()
        {
            this.lblMsg = new Label();
            this.progressBar1 = new ProgressBar();
            this.SuspendLayout();
            this.lblMsg.Location = new System.Drawing.Point(12, 12);
            this.lblMsg.Size = new System.Drawing.Size(260, 20);
            this.lblMsg.Text = "正在处理，请稍候......";
            this.progressBar1.Location = new System.Drawing.Point(12, 38);
            this.progressBar1.Size = new System.Drawing.Size(260, 20);
            this.progressBar1.Style = ProgressBarStyle.Marquee;
            this.ClientSize = new System.Drawing.Size(284, 72);
            this.Controls.Add(this.lblMsg);
            this.Controls.Add(this.progressBar1);
            this.ControlBox = false;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "提示";
            this.Shown += new EventHandler(this.ProcessForm_Shown);
            this.ResumeLayout(false);
        }
    }
}
