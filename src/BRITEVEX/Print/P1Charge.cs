/*
 * Prints a member recharge receipt on a narrow roll of paper, either straight to the printer or
 * through a preview dialog. The constructor stores the receipt values and links one preview dialog
 * to one PrintDocument. print and print_view each reset the controller, the page handler, the
 * margins and the paper size before output. The page handler reads the member's name and balance
 * from the database while it draws, then writes each line lower on the page than the one before.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;

namespace BRITEVEX.Print
{
    class P1Charge
    {
        #region 实例变量
        private string memberno;
        private string charge;
        private string cash;
        private string opertime;
        private string addperson;

        PrintPreviewDialog printv_pos = null;
        PrintDocument printd_pos = null;
        #endregion

        #region 构造方法
        /// <summary>
        /// Arguments fill memberno, charge, cash, opertime and addperson in that order; the preview
        /// dialog stays hidden until print_view opens it.
        /// </summary>
        public P1Charge(string p2, string p3, string p4, string p5, string p6)
        {
            memberno = p2;
            charge = p3;
            cash = p4;
            opertime = p5;
            addperson = p6;

            printv_pos = new PrintPreviewDialog();
            printd_pos = new PrintDocument();
            printv_pos.AutoScrollMargin = new System.Drawing.Size(0, 0);
            printv_pos.AutoScrollMinSize = new System.Drawing.Size(0, 0);
            printv_pos.ClientSize = new System.Drawing.Size(400, 300);
            printv_pos.Document = printd_pos;
            printv_pos.Enabled = true;
            printv_pos.Name = "printPreviewDialog1";
            printv_pos.Visible = false;

            printd_pos.DocumentName = "会员系统小票";
            printd_pos.OriginAtMargins = true;
            printd_pos.PrintPage += new PrintPageEventHandler(printd_pos_PrintPage);
        }
        #endregion

        public void print()
        {
            // StandardPrintController sends the job without the progress dialog that the default
            // controller shows.
            printd_pos.PrintController = new StandardPrintController();
            // Removing the handler before adding it keeps one subscription, because delegates with
            // the same target and method compare equal; a second subscription would draw the
            // receipt twice on the same page.
            printd_pos.PrintPage -= new PrintPageEventHandler(printd_pos_PrintPage);
            printd_pos.PrintPage += new PrintPageEventHandler(printd_pos_PrintPage);

            // Margins are in hundredths of an inch; with OriginAtMargins set, drawing coordinates
            // start 0.02 inch in from the edge.
            Margins m = new Margins(2, 2, 2, 2);
            printd_pos.DefaultPageSettings.Margins = m;
            // getYc(58) gives a width of 228 hundredths of an inch; the 6000 height (60 inches)
            // lets the whole receipt fit on one long page.
            printd_pos.DefaultPageSettings.PaperSize = new PaperSize("First custom size", getYc(58), 6000);
            printv_pos.PrintPreviewControl.AutoZoom = false;
            printv_pos.PrintPreviewControl.Zoom = 1;

            try
            {
                printd_pos.Print();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                // After the error is shown, OnEndPrint is called on the controller to finish its
                // print job.
                printd_pos.PrintController.OnEndPrint(printd_pos, new PrintEventArgs());
            }
        }

        public void print_view(System.Windows.Forms.IWin32Window win)
        {
            printd_pos.PrintController = new StandardPrintController();
            printd_pos.PrintPage -= new PrintPageEventHandler(printd_pos_PrintPage);
            printd_pos.PrintPage += new PrintPageEventHandler(printd_pos_PrintPage);

            Margins m = new Margins(2, 2, 2, 2);
            printd_pos.DefaultPageSettings.Margins = m;
            // The preview page is only 6 inches tall, so the preview shows a short page rather
            // than the 60-inch print length.
            printd_pos.DefaultPageSettings.PaperSize = new PaperSize("First custom size", getYc(58), 600);
            printv_pos.PrintPreviewControl.AutoZoom = false;
            printv_pos.PrintPreviewControl.Zoom = 1;

            // The preview is modal and owned by win; it builds its pages through the same
            // PrintPage handler.
            printv_pos.ShowDialog(win);
        }

        #region PrintPage
        private void printd_pos_PrintPage(object sender, PrintPageEventArgs e)
        {
            string membername = "";
            string balance = "";
            // An empty member number skips the lookup and leaves the name and balance blank. A
            // null number still runs the query, and the concatenation treats it as empty.
            if (memberno != "")
            {
                // Single quotes are doubled so the member number stays inside the SQL string
                // literal.
                DataTable dt1 = DB.GetSql("select member_name,balance from member where  member_no='" + (memberno == null ? memberno : memberno.Replace("'", "''")) + "'");
                // When no row matches, the name and balance stay blank; otherwise only the first
                // row is used.
                if (dt1.Rows.Count > 0)
                {
                    membername = dt1.Rows[0][0].ToString();
                    balance = dt1.Rows[0][1].ToString();
                }
            }

            StringFormat Center = new StringFormat();
            // k is the y position of the next line. It grows by 20 per line, by 30 around the
            // signature line, and by 50 before the trailing dash line.
            int k = 3;
            // The StringFormat is a default one, so it adds no centering of its own.
            e.Graphics.DrawString(Func.PrintCenter(Common.SysInfo.CompanyName), new Font(new FontFamily("黑体"), 10), Brushes.Black, 0, k, Center);
            k += 20;
            e.Graphics.DrawString("================================", new Font(new FontFamily("黑体"), 10), Brushes.Black, new PointF(0, k));
            k += 20;
            e.Graphics.DrawString("充值时间：" + opertime, new Font(new FontFamily("黑体"), 9), Brushes.Black, 0, k);
            k += 20;
            e.Graphics.DrawString("会员卡号：" + memberno, new Font(new FontFamily("黑体"), 9), Brushes.Black, 0, k);
            k += 20;
            e.Graphics.DrawString("会员姓名：" + membername, new Font(new FontFamily("黑体"), 9), Brushes.Black, 0, k);
            k += 20;
            e.Graphics.DrawString("充值金额：" + charge, new Font(new FontFamily("黑体"), 9), Brushes.Black, 0, k);
            k += 20;
            e.Graphics.DrawString("实收现金：" + cash, new Font(new FontFamily("黑体"), 9), Brushes.Black, 0, k);
            k += 20;
            e.Graphics.DrawString("账户余额：" + balance, new Font(new FontFamily("黑体"), 9), Brushes.Black, 0, k);
            k += 20;
            e.Graphics.DrawString("操作员：" + addperson, new Font(new FontFamily("黑体"), 9), Brushes.Black, 0, k);
            k += 20;
            e.Graphics.DrawString("联系方式：" + Common.SysInfo.ReportTel, new Font(new FontFamily("黑体"), 9), Brushes.Black, 0, k);
            k += 30;
            e.Graphics.DrawString("确认签字：", new Font(new FontFamily("黑体"), 10), Brushes.Black, 0, k);
            k += 30;
            e.Graphics.DrawString("================================", new Font(new FontFamily("黑体"), 10), Brushes.Black, new PointF(0, k));
            k += 20;
            e.Graphics.DrawString(Func.PrintCenter("欢迎再次光临！"), new Font(new FontFamily("黑体"), 10), Brushes.Black, new PointF(0, k), Center);
            k += 20;
            e.Graphics.DrawString(Func.PrintCenter("多谢惠顾！"), new Font(new FontFamily("黑体"), 10), Brushes.Black, new PointF(0, k), Center);
            k += 50;
            e.Graphics.DrawString("-    ", new Font(new FontFamily("黑体"), 10), Brushes.Black, new PointF(0, k));
        }
        #endregion

        #region 根据毫米计算长度
        /// <summary>
        /// Converts millimetres to hundredths of an inch and truncates the result, e.g. 58 / 25.4 *
        /// 100 = 228.3, which becomes 228.
        /// </summary>
        private int getYc(double mm)
        {
            return (int)(mm / 25.4 * 100);
        }
        #endregion

    }
}
