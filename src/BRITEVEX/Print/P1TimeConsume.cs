/*
 * Prints a small receipt for one consumption record, either straight to the printer or through a
 * preview window. The constructor stores six strings and wires one PrintDocument to a preview
 * dialog and to the page handler. print and print_view each reset the handler, margins and paper
 * size before output. When a page is rendered, the handler looks up the member name and the
 * remaining count in the database, then draws fixed text lines from top to bottom.
 */
using System;

namespace BRITEVEX.Print
{
	internal class P1TimeConsume
	{
		/// <summary>
		/// Also the lookup key for both queries; an empty value skips the member-name query but not
		/// the count query.
		/// </summary>
		private string memberno;

		private string product;

		private string num;

		private string worker;

		private string opertime;

		private string addperson;

		/// <summary>
		/// Shares printd_pos as its Document, so the preview renders through the same PrintPage
		/// handler as a real print.
		/// </summary>
		private System.Windows.Forms.PrintPreviewDialog printv_pos = null;

		private System.Drawing.Printing.PrintDocument printd_pos = null;

		/// <summary>
		/// Arguments map by position: p1 member number, p2 product, p3 quantity, p4 worker, p5 time
		/// text, p6 operator.
		/// </summary>
		public P1TimeConsume(string p1, string p2, string p3, string p4, string p5, string p6)
		{
			this.memberno = p1;
			this.product = p2;
			this.num = p3;
			this.worker = p4;
			this.opertime = p5;
			this.addperson = p6;
			this.printv_pos = new System.Windows.Forms.PrintPreviewDialog();
			this.printd_pos = new System.Drawing.Printing.PrintDocument();
			this.printv_pos.AutoScrollMargin = new System.Drawing.Size(0, 0);
			this.printv_pos.AutoScrollMinSize = new System.Drawing.Size(0, 0);
			this.printv_pos.ClientSize = new System.Drawing.Size(400, 300);
			this.printv_pos.Document = this.printd_pos;
			this.printv_pos.Enabled = true;
			this.printv_pos.Name = "printPreviewDialog1";
			this.printv_pos.Visible = false;
			this.printd_pos.DocumentName = "会员系统小票";
			this.printd_pos.OriginAtMargins = true;
			// The print methods remove and re-add this handler, so repeated calls keep exactly one
			// subscription; adding it again without the removal would draw every page once per
			// extra subscription.
			this.printd_pos.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printd_pos_PrintPage);
		}

		public void print()
		{
			// Unlike the WinForms default controller, StandardPrintController shows no progress
			// dialog while the job is sent.
			this.printd_pos.PrintController = new System.Drawing.Printing.StandardPrintController();
			this.printd_pos.PrintPage -= new System.Drawing.Printing.PrintPageEventHandler(this.printd_pos_PrintPage);
			this.printd_pos.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printd_pos_PrintPage);
			this.printd_pos.DefaultPageSettings.Margins = new System.Drawing.Printing.Margins(2, 2, 2, 2);
			// The width is getYc(58.0) = 228 hundredths of an inch, and the height is 6000 (60
			// inches), so the receipt never spills onto a second page.
			this.printd_pos.DefaultPageSettings.PaperSize = new System.Drawing.Printing.PaperSize("First custom size",this.getYc(58.0), 6000);
			this.printv_pos.PrintPreviewControl.AutoZoom = false;
			this.printv_pos.PrintPreviewControl.Zoom = 1.0;
			try
			{
				this.printd_pos.Print();
			}
			catch (System.Exception ex)
			{
				System.Windows.Forms.MessageBox.Show(ex.Message);
				// After showing the error, this ends the job through the same controller.
				this.printd_pos.PrintController.OnEndPrint(this.printd_pos, new System.Drawing.Printing.PrintEventArgs());
			}
		}

		public void print_view(System.Windows.Forms.IWin32Window win)
		{
			this.printd_pos.PrintController = new System.Drawing.Printing.StandardPrintController();
			this.printd_pos.PrintPage -= new System.Drawing.Printing.PrintPageEventHandler(this.printd_pos_PrintPage);
			this.printd_pos.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printd_pos_PrintPage);
			this.printd_pos.DefaultPageSettings.Margins = new System.Drawing.Printing.Margins(2, 2, 2, 2);
			// The preview page is only 600 high (6 inches); the receipt's last line sits at y =
			// 353, so it still fits.
			this.printd_pos.DefaultPageSettings.PaperSize = new System.Drawing.Printing.PaperSize("First custom size", this.getYc(58.0), 600);
			this.printv_pos.PrintPreviewControl.AutoZoom = false;
			this.printv_pos.PrintPreviewControl.Zoom = 1.0;
			// The dialog is modal with win as its owner and calls printd_pos_PrintPage to render
			// the page.
			this.printv_pos.ShowDialog(win);
		}

		/// <summary>
		/// Runs once per page. Everything is laid out top-down with line as the running y offset in
		/// hundredths of an inch.
		/// </summary>
		private void printd_pos_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
		{
			string member_name = "";
			System.Data.DataTable dataTable;
			// When the member number is empty, member_name stays "" and the name line prints its
			// label alone.
			if (this.memberno != "")
			{
				dataTable = DB.GetSql("select member_name,balance from member where  member_no='" + SqlText(this.memberno) + "'");
				if (dataTable.Rows.Count > 0)
				{
					member_name = dataTable.Rows[0][0].ToString();
				}
			}
			string times = "";
			// Only the first row's first column is read; with no matching row, the count line
			// prints its label with nothing after it.
			dataTable = DB.GetSql("select times from v_timesum where memberno='" + SqlText(this.memberno) + "' and productname='" + SqlText(this.product) + "'");
			if (dataTable.Rows.Count > 0)
			{
				times = dataTable.Rows[0][0].ToString();
			}
			System.Drawing.StringFormat stringFormat = new System.Drawing.StringFormat();
			// Because OriginAtMargins is true, y = 0 lies at the 2-hundredths top margin rather
			// than at the paper edge.
			int line = 3;
			e.Graphics.DrawString(Func.PrintCenter(BRITEVEX.Common.SysInfo.CompanyName), new System.Drawing.Font(new System.Drawing.FontFamily("黑体"), 10f), System.Drawing.Brushes.Black, 0, line, stringFormat);
			line += 20;
			e.Graphics.DrawString("================================", new System.Drawing.Font(new System.Drawing.FontFamily("黑体"), 10f), System.Drawing.Brushes.Black, new System.Drawing.PointF(0, line));
			line += 20;
			e.Graphics.DrawString("消费时间：" + this.opertime, new System.Drawing.Font(new System.Drawing.FontFamily("黑体"), 9f), System.Drawing.Brushes.Black, 0, line);
			line += 20;
			e.Graphics.DrawString("会员卡号：" + this.memberno, new System.Drawing.Font(new System.Drawing.FontFamily("黑体"), 9f), System.Drawing.Brushes.Black, 0, line);
			line += 20;
			e.Graphics.DrawString("会员姓名：" + member_name, new System.Drawing.Font(new System.Drawing.FontFamily("黑体"), 9f), System.Drawing.Brushes.Black, 0, line);
			line += 20;
			e.Graphics.DrawString("消费商品：" + this.product, new System.Drawing.Font(new System.Drawing.FontFamily("黑体"), 9f), System.Drawing.Brushes.Black, 0, line);
			line += 20;
			e.Graphics.DrawString("消费数量：" + this.num, new System.Drawing.Font(new System.Drawing.FontFamily("黑体"), 9f), System.Drawing.Brushes.Black, 0, line);
			line += 20;
			e.Graphics.DrawString("服务员工：" + this.worker, new System.Drawing.Font(new System.Drawing.FontFamily("黑体"), 9f), System.Drawing.Brushes.Black, 0, line);
			line += 20;
			e.Graphics.DrawString("剩余次数：" + times, new System.Drawing.Font(new System.Drawing.FontFamily("黑体"), 9f), System.Drawing.Brushes.Black, 0, line);
			line += 20;
			e.Graphics.DrawString("操作员：" + this.addperson, new System.Drawing.Font(new System.Drawing.FontFamily("黑体"), 9f), System.Drawing.Brushes.Black, 0, line);
			line += 20;
			e.Graphics.DrawString("联系方式：" + BRITEVEX.Common.SysInfo.ReportTel, new System.Drawing.Font(new System.Drawing.FontFamily("黑体"), 9f), System.Drawing.Brushes.Black, 0, line);
			// The 30-unit gaps around the signature line leave blank space to sign in.
			line += 30;
			e.Graphics.DrawString("确认签字：", new System.Drawing.Font(new System.Drawing.FontFamily("黑体"), 10f), System.Drawing.Brushes.Black, 0, line);
			line += 30;
			e.Graphics.DrawString("================================", new System.Drawing.Font(new System.Drawing.FontFamily("黑体"), 10f), System.Drawing.Brushes.Black, new System.Drawing.PointF(0, line));
			line += 20;
			e.Graphics.DrawString(Func.PrintCenter("欢迎再次光临！"), new System.Drawing.Font(new System.Drawing.FontFamily("黑体"), 10f), System.Drawing.Brushes.Black, new System.Drawing.PointF(0, line), stringFormat);
			line += 20;
			e.Graphics.DrawString(Func.PrintCenter("多谢惠顾！"), new System.Drawing.Font(new System.Drawing.FontFamily("黑体"), 10f), System.Drawing.Brushes.Black, new System.Drawing.PointF(0, line), stringFormat);
			// The 50-unit gap puts the final dash at y = 353, which pushes blank paper past the
			// last text.
			line += 50;
			e.Graphics.DrawString("-    ", new System.Drawing.Font(new System.Drawing.FontFamily("黑体"), 10f), System.Drawing.Brushes.Black, new System.Drawing.PointF(0, line));
		}

		/// <summary>
		/// Doubles each single quote so the value stays inside a quoted SQL literal, e.g. O'Neil
		/// becomes O''Neil; null is returned unchanged.
		/// </summary>
		private static string SqlText(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}

		/// <summary>
		/// Converts millimetres to hundredths of an inch and truncates the result, e.g. 58 / 25.4 *
		/// 100 = 228.3, which becomes 228.
		/// </summary>
		private int getYc(double mm)
		{
			return (int)(mm / 25.4 * 100);
		}
	}
}
