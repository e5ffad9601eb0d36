/*
 * Prints a sales receipt for a member system on roll paper about 58 mm wide. The constructor
 * copies the sale's item table and stores the sale values as strings, then links a preview dialog
 * and a print document. print() sets margins and paper size and sends the document to the printer.
 * The PrintPage handler looks up the member's name, balance and bonus, then draws the receipt line
 * by line. GetPrintStr builds a short text header on its own and does not touch the stored sale
 * data.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;

namespace BRITEVEX.Print
{
    class P1Sale
    {
        /// <summary>
        /// Item rows for the receipt; the handler reads columns productname, num, price, discount
        /// and amount from them.
        /// </summary>
        DataTable dt1;
        /// <summary>
        /// Sale values are kept as ready-made strings and printed exactly as passed in; only
        /// balance math parses numbers.
        /// </summary>
        string saleno;
        string memberno;
        string cashpay;
        string cardpay;
        string saletime;
        string addperson;
        string addbonus;
        
        PrintPreviewDialog printv_pos = null;
        PrintDocument printd_pos = null;
        public P1Sale(DataTable p1, string p2, string p3, string p4, string p5, string p6, string p7, string p8)
        {
            // The table is copied so later changes to the caller's table do not change what gets
            // printed.
            dt1 = p1.Copy();
            saleno = p2;
            memberno = p3;
            cashpay = p4;
            cardpay = p5;
            saletime = p6;
            addperson = p7;
            addbonus = p8;
            
            
            printv_pos = new PrintPreviewDialog();
            printd_pos     = new PrintDocument();

            this.printv_pos.AutoScrollMargin = new System.Drawing.Size(0,0);
            this.printv_pos.AutoScrollMinSize = new System.Drawing.Size(0,0);
            this.printv_pos.ClientSize = new System.Drawing.Size(400,300);
            this.printv_pos.Document = this.printd_pos;
            this.printv_pos.Enabled = true;
            this.printv_pos.Name = "printPreviewDialog1";
            this.printv_pos.Visible = false;

            this.printd_pos.DocumentName = "会员系统小票";
            // With OriginAtMargins, drawing coordinate (0,0) sits at the page margin corner, not
            // at the paper edge.
            this.printd_pos.OriginAtMargins = true;
            this.printd_pos.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printd_pos_PrintPage);
        }

        public void print()
        {
            // StandardPrintController prints without the progress dialog that the default
            // controller shows.
            this.printd_pos.PrintController = new StandardPrintController();
            // Removing the handler before adding it keeps exactly one subscription, even across
            // repeated print() calls, so each page is drawn once.
            this.printd_pos.PrintPage -= new System.Drawing.Printing.PrintPageEventHandler(this.printd_pos_PrintPage);
            this.printd_pos.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printd_pos_PrintPage);

            System.Drawing.Printing.Margins page_margin = new System.Drawing.Printing.Margins(2,2,2,2);
            this.printd_pos.DefaultPageSettings.Margins = page_margin;
            // PaperSize takes hundredths of an inch: getYc(58) gives 228 for the width, and 6000
            // makes the page 60 inches long so a long receipt fits on one page.
            this.printd_pos.DefaultPageSettings.PaperSize = new System.Drawing.Printing.PaperSize("First custom size", getYc(58),6000);     //纸张大小
            

            // Turning off AutoZoom lets the fixed zoom of 1.0 below take effect in the preview
            // control.
            this.printv_pos.PrintPreviewControl.AutoZoom = false;
            //在预览控件Ctrl进行设置
            this.printv_pos.PrintPreviewControl.Zoom = 1.0;  //预览控件的画图比例

            try
            {
                this.printd_pos.Print();
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, "销售收银小票打印提示");
                // After the error message, OnEndPrint is called on the controller to end the print
                // job it started.
                this.printd_pos.PrintController.OnEndPrint(printd_pos, new PrintEventArgs());
            }
        }
        private void printd_pos_PrintPage(object sender, PrintPageEventArgs e)
        {
            string membername = "";
            string balance = "";
            string bonus = "";
            DataTable dtm;
            // A null member number also passes this check, and the query then looks up an empty
            // member_no.
            if (memberno != "")
            {
                // Single quotes in the member number are doubled before the value is put into the
                // SQL text.
                dtm = DB.GetSql("select member_name,balance,bonus from member where  member_no='" + (memberno == null ? null : memberno.Replace("'", "''")) + "'");
                // If no member row matches, name, balance and bonus stay empty, so the balance
                // lines print blank.
                if (dtm.Rows.Count > 0)
                {
                    membername = dtm.Rows[0]["member_name"].ToString();
                    balance = dtm.Rows[0]["balance"].ToString();
                    bonus = dtm.Rows[0]["bonus"].ToString();
                }
            }

            string preBalance = "";
            // Adds the card payment back onto the stored balance, e.g. balance "80" and cardpay
            // "20" give "100". Both must parse as numbers, or double.Parse throws.
            if(balance!=""&&cardpay!="")
            {
                preBalance = (double.Parse(balance)+double.Parse(cardpay)).ToString();
            }

            StringFormat f = new StringFormat();
            // pos_y is the running vertical position: it grows by 20 per line and by 30 or 50
            // before a new section.
            int pos_y = 3;
            e.Graphics.DrawString(Func.PrintCenter(BRITEVEX.Common.SysInfo.CompanyName), new Font(new FontFamily("黑体"), 10), Brushes.Black, 0, pos_y, f);
            pos_y = pos_y + 20;
            e.Graphics.DrawString("================================", new Font(new FontFamily("黑体"), 10), Brushes.Black, new PointF(0, pos_y));
            pos_y = pos_y + 20;
            e.Graphics.DrawString("消费时间：" + saletime, new Font(new FontFamily("黑体"), 9), Brushes.Black, 0, pos_y);
            pos_y = pos_y + 20;
            e.Graphics.DrawString("单号：" + saleno, new Font(new FontFamily("黑体"), 9), Brushes.Black, 0, pos_y);
            pos_y = pos_y + 20;
            e.Graphics.DrawString("会员卡号：" + memberno, new Font(new FontFamily("黑体"), 9), Brushes.Black, 0, pos_y);
            pos_y = pos_y + 20;
            e.Graphics.DrawString("会员姓名：" + membername, new Font(new FontFamily("黑体"), 9), Brushes.Black, 0, pos_y);
            pos_y = pos_y + 20;
            e.Graphics.DrawString("操作员：" + addperson, new Font(new FontFamily("黑体"), 9), Brushes.Black, 0, pos_y);
            pos_y = pos_y + 20;
            e.Graphics.DrawString("联系方式：" + BRITEVEX.Common.SysInfo.ReportTel, new Font(new FontFamily("黑体"), 9), Brushes.Black, 0, pos_y);
            pos_y = pos_y + 30;
            e.Graphics.DrawString("商品   数量 单价 折扣 金额", new Font(new FontFamily("黑体"), 9), Brushes.Black, 0, pos_y);
            string p_item = "";
            string p_num = "";
            string p_price = "";
            string p_discount = ""; 
            string p_amount = "";
            // Each item takes two lines: the numbered figures line, then the product name on the
            // line below.
            for (int i = 0; i < dt1.Rows.Count; i++)
            {
                pos_y = pos_y + 20;
                p_item      = dt1.Rows[i]["productname"].ToString();
                p_num       = dt1.Rows[i]["num"].ToString();
                p_price     = dt1.Rows[i]["price"].ToString();
                p_discount  = dt1.Rows[i]["discount"].ToString();
                p_amount    = dt1.Rows[i]["amount"].ToString();
                // Each figure is padded by GetSpaces to five characters plus two spaces, so the
                // columns line up under the heading.
                e.Graphics.DrawString((i + 1) + "--    " + p_num + this.GetSpaces(p_num) + "  " + p_price + this.GetSpaces(p_price) + "  " + p_discount + this.GetSpaces(p_discount) + "  " + p_amount, new Font(new FontFamily("黑体"), 9), Brushes.Black, 0, pos_y);
                pos_y = pos_y + 20;
                e.Graphics.DrawString(p_item, new Font(new FontFamily("黑体"), 9), Brushes.Black, 0, pos_y);
            }
            pos_y = pos_y + 30;
            // The filter "1=1" matches every row, so these totals sum num and amount over the
            // whole table.
            e.Graphics.DrawString("商品数量："+dt1.Compute("sum(num)","1=1").ToString(), new Font(new FontFamily("黑体"), 9), Brushes.Black, 0, pos_y);
            pos_y = pos_y + 20;
            e.Graphics.DrawString("合计金额：" + dt1.Compute("sum(amount)", "1=1").ToString(), new Font(new FontFamily("黑体"), 9), Brushes.Black, 0, pos_y);
            pos_y = pos_y + 20;
            e.Graphics.DrawString("卡内金额：" + preBalance, new Font(new FontFamily("黑体"), 9), Brushes.Black, 0, pos_y);
            pos_y = pos_y + 20;
            e.Graphics.DrawString("现金支付：" + cashpay, new Font(new FontFamily("黑体"), 9), Brushes.Black, 0, pos_y);
            pos_y = pos_y + 20;
            e.Graphics.DrawString("卡内支付：" + cardpay, new Font(new FontFamily("黑体"), 9), Brushes.Black, 0, pos_y);
            pos_y = pos_y + 20;
            e.Graphics.DrawString("卡内余额：" + balance, new Font(new FontFamily("黑体"), 9), Brushes.Black, 0, pos_y);
            pos_y = pos_y + 20;
            e.Graphics.DrawString("本次积分：" + addbonus, new Font(new FontFamily("黑体"), 9), Brushes.Black, 0, pos_y);
            pos_y = pos_y + 20;
            e.Graphics.DrawString("积分余额：" + bonus, new Font(new FontFamily("黑体"), 9), Brushes.Black, 0, pos_y);
            pos_y = pos_y + 30;
            e.Graphics.DrawString("确认签字：", new Font(new FontFamily("黑体"), 10), Brushes.Black, 0, pos_y);
            pos_y = pos_y + 30;
            e.Graphics.DrawString("================================", new Font(new FontFamily("黑体"), 10), Brushes.Black, new PointF(0, pos_y));
            pos_y = pos_y + 20;
            e.Graphics.DrawString(Func.PrintCenter("欢迎再次光临！"), new Font(new FontFamily("黑体"), 10), Brushes.Black, new PointF(0, pos_y),f);
            pos_y = pos_y + 20;
            e.Graphics.DrawString(Func.PrintCenter("多谢惠顾！"), new Font(new FontFamily("黑体"), 10), Brushes.Black, new PointF(0, pos_y), f);
            pos_y = pos_y + 50;
            // A final mark 50 units below the last text sets where the drawn content ends.
            e.Graphics.DrawString("-    ", new Font(new FontFamily("黑体"), 10), Brushes.Black, new PointF(0, pos_y));
        }

        /// <summary>
        /// Pads text out to five characters, e.g. "12.5" (4 chars) gets one space. Text of five or
        /// more characters gets a single space, so "123456" returns " ".
        /// </summary>
        private string GetSpaces(string pText)
        {
            int maxPos = 5;
            int cPos = pText.Length;
            int dPos = maxPos - cPos;
            if (dPos > 0)
            {
                string spaces = "";
                for (int i = 0; i < dPos; i++)
                {
                    spaces = spaces + " ";
                }
                return spaces;
            }
            else
            {
                return " " ;
            }
        }
        //纸张大小设定
        private int getYc(double p_size_mm)
        {
            // Converts millimetres to hundredths of an inch: 58 / 25.4 × 100 = 228.3, which
            // truncates to 228.
            return (int)((p_size_mm / 25.4) * 100);
        }

        /// <summary>
        /// Returns the company name indented four spaces, a full-width separator, the column
        /// heading, a second separator and a welcome line, each ending in a newline except the
        /// last.
        /// </summary>
        public string GetPrintStr()
        {
            StringBuilder savesb = new StringBuilder();
            savesb.Append("    " + BRITEVEX.Common.SysInfo.CompanyName + "\n");
            string splitStr = "＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝\n";
            string savesplit = string.Format("{0}     \n", splitStr);
            savesb.Append(savesplit);
            savesb.Append("项目    数量 单价 折扣 金额\n");
            string order = "＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝\n";
            order += "      欢迎您再次光临        ";
            string s_order = string.Format("{0}     \n", order);
            savesb.Append(s_order);
            return savesb.ToString();

        }
    }
}
