/*
 * Prints a receipt for a points redemption on a narrow roll printer. The constructor takes a
 * snapshot of the redeemed items, the member number, the redemption time and the operator, and
 * wires a print document to a preview dialog and to the page handler. Calling print sets the paper
 * size and sends the job. The page handler then looks up the member's name and current points
 * balance and draws the receipt top to bottom on one page. GetPrintStr builds a separate
 * plain-text receipt layout from the company name alone and does not use the stored item rows.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Data;
using System.Drawing;
using System.Data.SqlClient;
using System.Drawing.Printing;

namespace BRITEVEX.Print
{
    /// <summary>
    /// 积分兑换打印小票
    /// </summary>
    class P1Bonus
    {
        /// <summary>
        /// 赠送商品类
        /// </summary>
        DataTable dt1;
        /// <summary>
        /// 会员卡号
        /// </summary>
        string memberno;

        /// <summary>
        /// Redemption time, printed as given with no parsing or formatting.
        /// </summary>
        string opertime;
        /// <summary>
        /// 操作员
        /// </summary>
        string addperson;
        private PrintPreviewDialog printv_pos = null;
        private PrintDocument printd_pos = null;
        public P1Bonus(DataTable p1, string p2,string p3,string p4)
        {
            // Copy holds the rows apart from the caller's table, so the receipt shows the items as
            // they were when it was constructed.
            this.dt1 = p1.Copy();
            this.memberno = p2;
            this.opertime = p3;
            addperson = p4;

            printv_pos = new PrintPreviewDialog();
            printd_pos = new PrintDocument();

            this.printv_pos.AutoScrollMargin = new System.Drawing.Size(0, 0);
            this.printv_pos.AutoScrollMinSize = new System.Drawing.Size(0, 0);
            this.printv_pos.ClientSize = new System.Drawing.Size(400, 300);
            // The preview dialog shares this same document, so a preview would render through the
            // same PrintPage handler.
            this.printv_pos.Document = this.printd_pos;
            this.printv_pos.Enabled = true;
            this.printv_pos.Name = "printPreviewDialog1";
            this.printv_pos.Visible = false;

            this.printd_pos.DocumentName = "会员系统小票";
            // With OriginAtMargins, drawing coordinates start at the 2-unit margins set in print,
            // not at the paper edge.
            this.printd_pos.OriginAtMargins = true;
            this.printd_pos.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printd_pos_PrintPage);

        }
        /// <summary>
        /// 打印
        /// </summary>
        public void print()
        {
            // StandardPrintController sends the job without the printing-progress dialog.
            printd_pos.PrintController = new StandardPrintController();
            // The constructor already attached this handler; it is taken off first, so each page
            // event runs it once however often print is called.
            this.printd_pos.PrintPage -= new System.Drawing.Printing.PrintPageEventHandler(this.printd_pos_PrintPage);
            this.printd_pos.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printd_pos_PrintPage);
            printd_pos.DefaultPageSettings.Margins = new System.Drawing.Printing.Margins(2, 2, 2, 2);
            // The width is 58 mm converted by getYc to about 228 hundredths of an inch. The height
            // of 6000 (60 inches) is large enough that the single page never cuts off a long item
            // list.
            printd_pos.DefaultPageSettings.PaperSize = new System.Drawing.Printing.PaperSize("First custom size", getYc(58), 6000);
            printv_pos.PrintPreviewControl.AutoZoom = false;
            printv_pos.PrintPreviewControl.Zoom = 1.0;
            try
            {
                printd_pos.Print();
            }
            catch (Exception ex)
            {

                MessageBox.Show(ex.Message);
                // After a failed Print this ends the job on the controller, and the error is shown
                // to the user instead of rethrown.
                printd_pos.PrintController.OnEndPrint(printd_pos, new System.Drawing.Printing.PrintEventArgs());
            }
        }
        /// <summary>
        /// 打印内容
        /// </summary>
        void printd_pos_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
             string memberName = "";
             string bonus = "";
             // A null member number also passes this check, but the ?? then queries with an empty
             // key. If no member row matches, the name and remaining points print blank.
             if (memberno != "")
             {
                 DataTable member_tb = DB.GetSql("select member_name,bonus from member where  member_no='" + (memberno ?? "").Replace("'", "''") + "'");
                 if (member_tb.Rows.Count > 0)
                 {

                     memberName = member_tb.Rows[0][0].ToString();
                     bonus= member_tb.Rows[0][1].ToString();
                 }
             }

            StringFormat sfCent = new StringFormat();
           
            // The vertical cursor moves 20 per text line and 30 at section breaks. For example,
            // the column header lands at 153, each item adds 40, and the trailing mark sits at 373
            // + 40n, which is 453 for two items.
            int line = 3;
            e.Graphics.DrawString(Func.PrintCenter(BRITEVEX.Common.SysInfo.CompanyName), new Font(new FontFamily("黑体"), 10), Brushes.Black, 0, line, sfCent);
            line += 20;
            e.Graphics.DrawString("================================", new Font(new FontFamily("黑体"), 10), Brushes.Black, new PointF(0, line));

            line += 20;
            e.Graphics.DrawString("兑换时间：" + opertime, new Font(new FontFamily("黑体"), 9), Brushes.Black, 0, line);

            line += 20;
            e.Graphics.DrawString("会员卡号：" + memberno, new Font(new FontFamily("黑体"), 9), Brushes.Black, 0, line);
            line += 20;
            e.Graphics.DrawString("会员姓名：" + memberName, new Font(new FontFamily("黑体"), 9), Brushes.Black, 0, line);
            line += 20;
            e.Graphics.DrawString("操作员：" + addperson, new Font(new FontFamily("黑体"), 9), Brushes.Black, 0, line);
            line += 20;
            e.Graphics.DrawString("联系方式：" + BRITEVEX.Common.SysInfo.ReportTel, new Font(new FontFamily("黑体"), 9), Brushes.Black, 0, line);

            line += 30;
            e.Graphics.DrawString("商品   兑换积分 兑换数量 小计", new Font(new FontFamily("黑体"), 9), Brushes.Black, 0, line);

            // Each item uses two lines: the 1-based row number with points, quantity and subtotal,
            // then the product name underneath.
            foreach (DataRow dr in dt1.Rows)
            {
                line += 20;

                string productName = dr["productname"].ToString();
                string num = dr["num"].ToString();
                string score = dr["score"].ToString();
                string subscore = dr["subscore"].ToString();
                
                e.Graphics.DrawString(( dt1.Rows.IndexOf(dr) + 1).ToString() + "--     " + score + "   " + num + "   " + subscore, new Font(new FontFamily("黑体"), 9), Brushes.Black, 0, line);

                line += 20;
                e.Graphics.DrawString(productName, new Font(new FontFamily("黑体"), 9), Brushes.Black, 0, line);

            }
            line += 30;
            // The filter "1=1" matches every row, so these totals cover the whole snapshot. With
            // no rows, the sums come back empty.
            e.Graphics.DrawString("兑换总数量：" + dt1.Compute("sum(num)", "1=1").ToString(), new Font(new FontFamily("黑体"), 9), Brushes.Black, 0, line);
            line += 20;
            e.Graphics.DrawString("兑换总积分：" + dt1.Compute("sum(subscore)", "1=1").ToString(), new Font(new FontFamily("黑体"), 9), Brushes.Black, 0, line);
            line += 20;
            // The balance is read from the member table when the page renders, not when the object
            // is constructed.
            e.Graphics.DrawString("剩余积分：" + bonus, new Font(new FontFamily("黑体"), 9), Brushes.Black, 0, line);

            line += 30;
            e.Graphics.DrawString("确认签字：", new Font(new FontFamily("黑体"), 10), Brushes.Black, 0, line);

            line += 30;
            e.Graphics.DrawString("================================", new Font(new FontFamily("黑体"), 10), Brushes.Black, new PointF(0, line));

            line += 20;
            e.Graphics.DrawString(Func.PrintCenter("欢迎再次光临！"), new Font(new FontFamily("黑体"), 10), Brushes.Black, new PointF(0, line), sfCent);
            line += 20;
            e.Graphics.DrawString(Func.PrintCenter("多谢惠顾！"), new Font(new FontFamily("黑体"), 10), Brushes.Black, new PointF(0, line), sfCent);

            line += 50;
            // HasMorePages is never set, so printing stops after this page. This last small mark
            // adds a bit of feed past the closing lines.
            e.Graphics.DrawString("-    ", new Font(new FontFamily("黑体"), 10), Brushes.Black, new PointF(0, line));
        }
        /// <summary>
        /// 转换长度
        /// </summary>
        int getYc(double mm)
        {
            // Converts millimetres to hundredths of an inch and truncates, for example 58 / 25.4 ×
            // 100 = 228.3, which becomes 228.
            return (int)(mm / 25.4 * 100);
        }
        /// <summary>
        /// 获取打印字符串
        /// </summary>
        /// <returns></returns>
        public string GetPrintStr()
        {
            StringBuilder s = new StringBuilder();
            // 加公司名称
            s.Append("    " + BRITEVEX.Common.SysInfo.CompanyName + "\n");
            // The separators use full-width equals signs, and each block is followed by five
            // spaces and a newline from the format string.
            string s1 = "＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝\n";
            string s2 = string.Format("{0}     \n", s1);
            s.Append(s2);
            s.Append("项目    数量 单价 折扣 金额\n");
            string s3 = "＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝\n";
            // The welcome line is appended after the second separator inside the same block, so it
            // ends the returned text.
            s3 = s3 + "      欢迎您再次光临        ";
            string s4 = string.Format("{0}     \n", s3);
            s.Append(s4);
            return s.ToString();

        }
    }
}
