/*
 * Static helpers for a WinForms client. They read settings and member rows through DB.GetSql and
 * write through DB.ExecuteNonQueryList, building SQL text by concatenation with SqlEscape doubling
 * single quotes. Other helpers size and format files, move files over HTTP with WebClient or
 * HttpWebRequest, read the first sheet of an Excel workbook through OLE DB, and export
 * DataGridView contents to Excel through Office interop. UploadFile and DgvToExcel pass their
 * arguments to a BackgroundWorker through static fields, so each call replaces the values the
 * previous call left. Both then block on a modal ProcessForm built around that worker.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Data;
using System.Collections;
using System.IO;
using System.Web.Mail;
using Microsoft.Office.Interop.Excel;
using System.Reflection;
using System.ComponentModel;
using System.Net;
using System.Data.OleDb;  

namespace BRITEVEX
{
    class Func
    {
        //组合框默认读取登陆卡
        public static void LoadDefaultCard(System.Windows.Forms.ComboBox cmb)
        {
            // Only the first sys_info row is read. An empty value selects the first combo item, so
            // the combo must already hold at least one item or setting SelectedIndex to 0 throws.
            DataTable dt = DB.GetSql("select defaultcard from sys_info");
            if (dt.Rows.Count > 0 && dt.Rows[0][0].ToString() != "")
                cmb.Text = dt.Rows[0][0].ToString();
            else
                cmb.SelectedIndex = 0;
        }

        /// <summary>
        /// 大小转化公式
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static string GetLocalFileLength(string filePath)
        {
            // fileSize stays 0 when opening fails, so after the message box the method still
            // returns "0.00".
            long fileSize = 0;
            try
            {
                // FileShare.ReadWrite lets the length be read while another process holds the file
                // open for writing.
                FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                fileSize = fs.Length;
                fs.Close();
            }
            catch (Exception e1)
            {
                MessageBox.Show("FileLib类中获取本地文件大小异常：" + e1.Message);
            }
            // The size is given in KB to two decimals: 1536 bytes gives 1.5, formatted as "1.50".
            float fileLength = (float)fileSize / 1024;
            return fileLength.ToString("f2");

        }

        /// <summary>
        /// Excel sheet1资料
        /// </summary>
        /// <param name="filepath"></param>
        /// <returns></returns>
        public static DataTable ExcelDataSource(string filepath)
        {

            // The Jet 4.0 provider with Excel 8.0 handles .xls files. Any exception from it sends
            // the same query to the ACE 12.0 provider with Excel 12.0, which also reads .xlsx. An
            // exception from that second attempt propagates to the caller.
            try
            {
                // HDR=Yes takes row 1 as column names, and IMEX=1 makes columns with mixed types
                // come back as text.
                String strExtend = "Excel 8.0;HDR=Yes;IMEX=1;";

                String strConnection = "Provider=Microsoft.Jet.OLEDB.4.0;" +
                                        "Data Source=" + filepath + ";" +
                                        "Extended Properties='" + strExtend + "'";
                OleDbConnection objConn = new OleDbConnection(strConnection);

                // The adapter gets the connection string rather than a connection, so it opens and
                // closes its own connection inside Fill. The workbook must contain a sheet named
                // sheet1.
                OleDbDataAdapter myAdapter = new OleDbDataAdapter("select * from [sheet1$]", strConnection);
                DataSet ds = new DataSet();
                myAdapter.Fill(ds);

                // Fill puts the query result in the first table of the new DataSet.
                return ds.Tables[0];
            }
            catch
            {
                String strExtend = "Excel 12.0;HDR=Yes;IMEX=1;";

                String strConnection = "Provider=Microsoft.ACE.OLEDB.12.0;" +
                                        "Data Source=" + filepath + ";" +
                                        "Extended Properties='" + strExtend + "'";
                OleDbConnection objConn = new OleDbConnection(strConnection);

                OleDbDataAdapter myAdapter = new OleDbDataAdapter("select * from [sheet1$]", strConnection);
                DataSet ds = new DataSet();
                myAdapter.Fill(ds);

                return ds.Tables[0];
            }
        }

        //微信同步-----------------------------------------------------------------------------------------

        //获取微信同步情况
        public static void GetWeiXin()
        {
            // All local members are loaded once, so each remote row is matched in memory instead
            // of with a query per row.
            string sql = "select * from member";
            DataTable dt = DB.GetSql(sql);
            ArrayList list = new ArrayList();
            string urlwx;
            // The service URL comes from the first s_oem row. Having no row or an empty url ends
            // the sync before any remote call.
            DataTable dtoem = DB.GetSql("select * from s_oem");
            if (dtoem.Rows.Count == 0)
                urlwx = "";
            else
                urlwx = dtoem.Rows[0]["url"].ToString();

            if (urlwx == "")
                return;


            string parastr = "select * from member where wxno<>'' and wxno is not null";
            // The remote GetDS method runs this SQL text and returns a DataSet, so only members
            // with a non-empty wxno come back. A null result ends the sync with no local changes.
            object reobj = WebServiceHelper.InvokeWebService(urlwx, "GetDS", new string[] { parastr });
            if (reobj == null)
                return;
            DataTable dt2 = ((DataSet)reobj).Tables[0];
            string strold = "";
            for (int i = 0; i < dt2.Rows.Count; i++)
            {
                string sjh = dt2.Rows[i]["mobile"].ToString();
                // Members are matched on mobile only. The escaped value keeps a quote inside the
                // number from breaking the DataTable filter expression.
                DataRow[] dr1 = dt.Select("mobile='" + SqlEscape(sjh) + "'");
                if (dr1.Length == 0)
                {
                    // A member missing locally is inserted with its mobile number used as
                    // member_no as well.
                    strold = "insert into member(member_no,mobile,member_name,reg_date,wxno,qrc) values(";
                    strold += "'" + SqlEscape(sjh) + "',";
                    strold += "'" + SqlEscape(sjh) + "',";
                    strold += "'" + SqlEscape(dt2.Rows[i]["member_name"].ToString()) + "',";
                    strold += "'" + SqlEscape(dt2.Rows[i]["reg_date"].ToString()) + "',";
                    strold += "'" + SqlEscape(dt2.Rows[i]["wxno"].ToString()) + "',";
                    strold += "'" + SqlEscape(dt2.Rows[i]["qrc"].ToString()) + "')";
                    list.Add(strold);
                }
                else
                {
                    // An existing member gets wxno and qrc overwritten. member_name is replaced
                    // only when the remote name is non-empty, so a blank remote name keeps the
                    // local one.
                    strold = "update member set ";
                    strold += "wxno='" + SqlEscape(dt2.Rows[i]["wxno"].ToString()) + "',";
                    if (dt2.Rows[i]["member_name"].ToString() != "")
                        strold += "member_name='" + SqlEscape(dt2.Rows[i]["member_name"].ToString()) + "',";
                    strold += "qrc='" + SqlEscape(dt2.Rows[i]["qrc"].ToString()) + "' where mobile='" + SqlEscape(sjh) + "'";
                    list.Add(strold);
                }
            }
            // All statements are sent in one call after the loop; with no remote rows the list is
            // empty.
            DB.ExecuteNonQueryList(list);
        }


        //Logo名称获取
        public static string GetLogoName2()
        {
            // The else branch runs GetLogoName again, so a non-empty name costs two reads of
            // s_oem.
            if (GetLogoName() == "")
                return "商脉";
            else

                return GetLogoName();
        }

        //Logo名称获取
        public static string GetLogoName()
        {
            // Only the first s_oem row counts; an empty table gives an empty string, which
            // GetLogoName2 replaces with its default.
            DataTable dt = DB.GetSql("select logoname from s_oem");
            if (dt.Rows.Count == 0)
                return "";
            else
                return dt.Rows[0][0].ToString();
        }

        //小票头部居中
        public static string PrintCenter(string title)
        {
            // Titles under 8 characters are centred in 18 columns, others in 16, by prefixing half
            // the spare width as spaces. Example: a 3-character title leaves 15 spare, 15 / 2 = 7
            // spaces. A title of 16 or more characters gets no padding.
            int width = 16;
            if (title.Length < 8)
                width = 18;
            int len2 = width - title.Length;
            string space = "";
            if (len2 > 0)
            {
                int i = len2 / 2;
                for (int j = 1; j <= i; j++)
                    space += " ";
            }
            return space + title;
        }

        //检查是否开启自动打印功能
        public static DataTable CheckPrint(string menuName)
        {
            // Returns the matching s_print rows as they are; the caller reads them to decide
            // whether printing is on.
            return DB.GetSql("select * from s_print where menuname='" + SqlEscape(menuName) + "'");
        }


        //检查菜单节点是否存在
        public static bool CheckMenu(string menuName)
        {
            // Any number of matching b_menu rows counts as present.
            DataTable dt = DB.GetSql("select * from b_menu where menuname='" + SqlEscape(menuName) + "'");
            if (dt.Rows.Count == 0)
                return false;
            else
                return true;
        }

        //检查是否其他客户端是否连接
        public static int CheckOnline()
        {
            // Lists other admins flagged online=1; the current user is left out by Global.userno.
            DataTable dt = DB.GetSql("select * from sys_admin where online=1 and admin_id<>'" + SqlEscape(Global.userno) + "'");

            if (dt.Rows.Count == 0)
                return 0;
            else
            {
                int flag = 0;
                int i = 0;
                while (i < dt.Rows.Count)
                {
                    if (dt.Rows[i]["servertime"].ToString() != "")
                    {
                        // servertime acts as a heartbeat. A row counts as connected when it is
                        // under 12 minutes older than the database server's time. Example: 11
                        // minutes 59 seconds gives 1, 12 minutes gives 0. A time less than an hour
                        // ahead also passes, since Hours stays 0 and Minutes is negative. Text
                        // that does not parse as a date throws.
                        DateTime dt_server = DateTime.Parse(dt.Rows[i]["servertime"].ToString());
                        DateTime dt_local = DateTime.Parse(DB.GetServerTime());
                        TimeSpan sp = dt_local - dt_server;
                        if (sp.Days == 0 && sp.Hours == 0 && sp.Minutes < 12)
                        {
                            flag = 1;
                            break;
                        }
                    }
                    i++;
                }
                return flag;
            }
        }//CheckOnline

        public static bool DownLoadFile2(string strUrlFilePath, string strLocalDirPath) //下载网络文件到客户端指定文件夹
        {
            WebClient webClient = new WebClient();
            // The extracted name keeps its leading slash, so it joins a directory given without a
            // trailing separator. A URL ending in "/b.zip" with directory "C:\dl" gives
            // "C:\dl/b.zip". A URL with no slash makes Substring throw.
            string strFileName = strUrlFilePath.Substring(strUrlFilePath.LastIndexOf("/"));
            string strLocalFilePath = strLocalDirPath + strFileName;
            try
            {
                // Creating the request only parses the URL and sends nothing. A failure is shown,
                // but the download is still attempted.
                WebRequest.Create(strUrlFilePath);
            }
            catch (Exception ex)
            {
                MessageBox.Show("文件下载失败：" + ex.Message, "系统提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
           

            try
            {
                // An existing local file of the same name is overwritten. After a failure the
                // error is shown and false is returned.
                webClient.DownloadFile(strUrlFilePath, strLocalFilePath); //下载到本地文件夹目录下的同名文件
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("文件下载失败：" + ex.Message, "系统提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
        }

        /// <summary>
        /// Copies the response to a new file in 1 KB reads and calls DoEvents so the form keeps
        /// repainting on the UI thread. CreateNew makes it throw if filename already exists, and
        /// exceptions are rethrown to the caller.
        /// </summary>
        public static void DownloadFile(string URL, string filename, ProgressBar prog, System.Windows.Forms.Label label1)
        {
            
            float percent = 0;
            try
            {
                HttpWebRequest Myrq = (HttpWebRequest)HttpWebRequest.Create(URL);
                HttpWebResponse myrp = (HttpWebResponse)Myrq.GetResponse();
                long totalBytes = myrp.ContentLength;
                // ContentLength is -1 when the response has no length (chunked); the bar is then left alone.
                if (prog != null && totalBytes >= 0)
                {
                    // Maximum is an int, so this cast only holds for responses under 2 GB.
                    prog.Maximum = (int)totalBytes;
                }
                Stream st = myrp.GetResponseStream();
                Stream so = new FileStream(filename, FileMode.CreateNew);
                long totalDownloadedByte = 0;
                byte[] by = new byte[1024];

                int osize = st.Read(by, 0, by.Length);


                while (osize > 0)
                {
                    totalDownloadedByte = osize + totalDownloadedByte;
                    System.Windows.Forms.Application.DoEvents();
                    so.Write(by, 0, osize);
                    if (prog != null && totalBytes >= 0)
                    {
                        prog.Value = (int)totalDownloadedByte;
                    }
                    osize = st.Read(by, 0, by.Length);

                    // Percent of the announced length read so far. Example: 512 of 2048 bytes
                    // gives 25.
                    percent = (float)totalDownloadedByte / totalBytes * 100;
                    label1.Text = "当前下载进度" + percent.ToString() + "%";
                    System.Windows.Forms.Application.DoEvents();
                }
                so.Close();
                st.Close();
            }
            catch (System.Exception)
            {
                throw;
            }

        }

        //方法2
        private static BackgroundWorker worker2 = null;
        /// <summary>
        /// These fields are shared between UploadFile and worker2_DoWork; the worker reads them
        /// after RunWorkerAsync starts it.
        /// </summary>
        private static ProcessForm form;
        private static string URL2;
        private static string Path2;
        // 压缩文件本地路径，如:"E:/bfiles/0.jpg"

        
        public static void UploadFile(string url, string path, ProgressBar prog, System.Windows.Forms.Label label1, BRITEVEX.Sys.BackUp parent)
        {

            // An empty path returns before any shared field is changed.
            if (path == "")
                return;
            // The fields are set before RunWorkerAsync, so the worker sees this call's values.
            URL2 = url; Path2 = path;
            worker2 = new BackgroundWorker();
            worker2.WorkerReportsProgress = true;
            worker2.WorkerSupportsCancellation = true;
            worker2.DoWork += new DoWorkEventHandler(worker2_DoWork);
            worker2.RunWorkerAsync();
            // The form is given the worker, and ShowDialog blocks this method until the form
            // closes.
            form = new ProcessForm(worker2);
            form.ShowDialog();
        }

        private static void worker2_DoWork(object sender, DoWorkEventArgs e)
        {
            WebClient client = new WebClient();
            client.Credentials = CredentialCache.DefaultCredentials;
            // The whole file is read into memory and sent with one PUT through the stream from
            // OpenWrite. Errors are shown in a message box, so DoWork ends normally instead of
            // passing the exception on.
            FileStream file = new FileStream(Path2, FileMode.Open, FileAccess.Read);
            BinaryReader reader = new BinaryReader(file);
            byte[] bytesToSend;
            try
            {
                // 压缩文件不能超过30M，否则会抛出异常！
                bytesToSend = reader.ReadBytes((int)file.Length);
                using (Stream ostream = client.OpenWrite(URL2, "PUT"))
                {
                    if (ostream.CanWrite)
                    {
                        ostream.Write(bytesToSend, 0, bytesToSend.Length);
                    }
                    else
                    {
                        MessageBox.Show("文件目前不可写！", "提示");
                    }
                    ostream.Close();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), "提示");
            }
            file.Close();
        }
        /// <summary>
        /// In 单机版 mode the target is a path under Photo beside the executable; in 网络版 mode it is a
        /// URL under Global.ServerUrl. Any other flag leaves url empty.
        /// </summary>
        public static void UploadPhoto(string filename, string path)
        {
            if (path == "")
                return;
            string url ="" ;
            if (Global.flag == "单机版")
                url = System.Windows.Forms.Application.StartupPath + "\\Photo\\" + filename;
            if (Global.flag == "网络版")
                url = Global.ServerUrl + "Photo/" + filename;
            WebClient client = new WebClient();
            client.Credentials = CredentialCache.DefaultCredentials;
            FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read);
            BinaryReader reader = new BinaryReader(file);
            byte[] bytesToSend;

            // The file is closed before the upload, so it is released even if UploadData throws.
            bytesToSend = reader.ReadBytes((int)file.Length);
            file.Close();
            //UploadData 先关请求流再取响应；OpenWrite 的流在 Mono 下关闭时对文件路径等到超时
            client.UploadData(url, "PUT", bytesToSend);
        }

        //2014.3.11
        //上传抬位至更新服务器
        public static void UploadTW(string path, string url)
        {

            if (path == "")
                return;
            // Uses the same PUT as worker2_DoWork, but runs on the caller's thread, so exceptions
            // from OpenWrite or Write reach the caller.
            WebClient client = new WebClient();
            client.Credentials = CredentialCache.DefaultCredentials;
            FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read);
            BinaryReader reader = new BinaryReader(file);
            byte[] bytesToSend;

            bytesToSend = reader.ReadBytes((int)file.Length);
            file.Close();
            using (Stream ostream = client.OpenWrite(url, "PUT"))
            {
                if (ostream.CanWrite)
                {
                    ostream.Write(bytesToSend, 0, bytesToSend.Length);
                }
                else
                {
                    MessageBox.Show("文件目前不可写！", "提示");
                }
                ostream.Close();
            }
        }

        /// <summary>
        /// Picks the largest unit the size reaches, dividing by 1024 per step. 1023 gives "1023
        /// bytes", 1536 gives "1.50 KB" and 1048576 gives "1.00 MB". Negative sizes throw.
        /// </summary>
        public static string FormatFileSize(long fileSize) //返回对应的文件大小用KB,MB,GB为单位的字符串
        {
            if (fileSize < 0)
            {
                throw new ArgumentOutOfRangeException("fileSize");
            }
            else if (fileSize >= 1024 * 1024 * 1024) //文件大小大于或等于1024MB
            {
                return string.Format("{0:########0.00} GB", ((Double)fileSize) / (1024 * 1024 * 1024));
            }
            else if (fileSize >= 1024 * 1024)   //文件大小大于或等于1024KB
            {
                return string.Format("{0:####0.00} MB", ((Double)fileSize) / (1024 * 1024));
            }
            else if (fileSize >= 1024)  //文件大小大于等于1024bytes
            {
                return string.Format("{0:####0.00} KB", ((Double)fileSize) / 1024);
            }
            else
            {
                return string.Format("{0} bytes", fileSize);
            }
        }

        public static void ToExcel(DataGridView dgv, string header, string footer)
        {
            //导出dgv中的数据至Excel中

            if (dgv.DataSource == null) //没有数据源不导
                return;
            //先与数据源同步
            ((DataTable)dgv.DataSource).AcceptChanges();
            // AcceptChanges first commits pending edits on the bound table, so the copy carries
            // them. The bound table itself is not altered after that.
            DataTable dt = ((DataTable)dgv.DataSource).Copy();
            //删除dgv中不显示的列
            for (int i = 0; i < dgv.Columns.Count; i++)
            {
                // Hidden grid columns are removed from the copy by name, so each grid column Name
                // must match a column of the table.
                if (!dgv.Columns[i].Visible)
                    dt.Columns.Remove(dgv.Columns[i].Name);
            }

            int colnum = dt.Columns.Count;
            int rownum = dt.Rows.Count;

            // Excel is shown at once and left open for the user. The sheet used is the first in
            // the application's Sheets after adding a one-sheet workbook.
            Microsoft.Office.Interop.Excel.Application xlApp = new Microsoft.Office.Interop.Excel.Application();
            if (xlApp == null)
            {
                throw new Exception("Excel无法启动");
            }
            xlApp.Visible = true;
            Microsoft.Office.Interop.Excel.Workbooks wbs = xlApp.Workbooks;
            Microsoft.Office.Interop.Excel._Workbook wb = wbs.Add(XlWBATemplate.xlWBATWorksheet);
            Microsoft.Office.Interop.Excel.Sheets wss = xlApp.Sheets;
            Microsoft.Office.Interop.Excel._Worksheet ws = (Microsoft.Office.Interop.Excel._Worksheet)wss[1];
            if (ws == null)
                throw new Exception("Worksheet error");
            // The footer text doubles as the sheet name; an empty footer becomes a single space.
            if (footer == "")
                ws.Name = " ";
            else
                ws.Name = footer;
            Microsoft.Office.Interop.Excel.Range rng = ws.get_Range("A1", System.Reflection.Missing.Value);
            if (rng == null)
            {
                MessageBox.Show("Range无法启动");
                throw new Exception("Range error");
            }

            //导出dgv中列名
            int j = 1;
            // Headers go in row 1 in the grid's column collection order, skipping hidden ones.
            // They line up with the data only while that order matches the copied table's column
            // order.
            foreach (DataGridViewColumn column in dgv.Columns)
            {
                if (column.Visible)
                    ws.Cells[1, j++] = column.HeaderText;
            }

            //导出DataTable中的每行数据
            object[,] objData = new object[rownum + 1, dt.Columns.Count];
            for (int i = 0; i < rownum; i++)
            {

                for (int j2 = 0; j2 < dt.Columns.Count; j2++)
                {
                    if (dt.Rows[i][j2].GetType() == System.Type.GetType("System.DateTime") && dt.Rows[i][j2].ToString() != "")
                    {
                        // Dates are written as yyyy-MM-dd. Strings get a leading apostrophe and
                        // other values a leading space so Excel keeps them as typed text.
                        objData[i, j2] = Convert.ToDateTime(dt.Rows[i][j2].ToString()).ToString("yyyy-MM-dd");
                    }
                    else if (dt.Rows[i][j2].GetType() == System.Type.GetType("System.String"))
                        objData[i, j2] = "'" + dt.Rows[i][j2].ToString();
                    else
                        objData[i, j2] = " " + dt.Rows[i][j2].ToString();


                }
            }

            // The whole block is written with one Value2 assignment starting at A2. The range
            // holds rownum rows, so the spare last row of objData is never written.
            rng = ws.get_Range(ws.Cells[2, 1], ws.Cells[rownum + 1, colnum]);
            rng.Value2 = objData;

            //格式化
            ws.PageSetup.CenterHeader = "&\"Arial\"&14 " + header;
            // Excel page-setup codes set the font to Arial, size 14 for the header and size 10 for
            // the footer.
            ws.PageSetup.CenterFooter = "&\"Arial\"&10 " + footer;
        }//end func


        //将DataGridView导出
        private static DataGridView dgv=new DataGridView();
        /// <summary>
        /// dgv and caption are set by DgvToExcel for worker3_DoWork to read; each call replaces
        /// them.
        /// </summary>
        private static string caption = "";
        //通知form，制造一个
        private static BackgroundWorker worker3 = null;
        private static ProcessForm form3;
        /// <summary>
        /// Exports the grid on worker3 while the modal ProcessForm is shown, and returns once that
        /// form closes.
        /// </summary>
        public static void DgvToExcel(DataGridView dgv3, string caption3)
        {
            dgv = dgv3; caption = caption3;
            worker3 = new BackgroundWorker();
            worker3.WorkerReportsProgress = true;
            worker3.WorkerSupportsCancellation = true;
            worker3.DoWork += new DoWorkEventHandler(worker3_DoWork);
            worker3.RunWorkerAsync();
            form3 = new ProcessForm(worker3);
            form3.ShowDialog();
        }

        private static void worker3_DoWork(object sender, DoWorkEventArgs e)
        {

            Microsoft.Office.Interop.Excel.ApplicationClass excel = new Microsoft.Office.Interop.Excel.ApplicationClass();
            Microsoft.Office.Interop.Excel.Workbooks wbooks = excel.Workbooks;
            Microsoft.Office.Interop.Excel.Workbook wbook = wbooks.Add(XlWBATemplate.xlWBATWorksheet);
            Microsoft.Office.Interop.Excel.Worksheet sht = (Microsoft.Office.Interop.Excel.Worksheet)wbook.Worksheets[1];

            // S is indexed by DisplayIndex, so columns come out in the order the user sees. Each
            // entry is the header and column name joined by '|'. Hidden columns leave null slots,
            // and the loop skips them when ToString throws.
            string[] S = new string[dgv.Columns.Count];
            foreach (DataGridViewColumn col in dgv.Columns)
            {
                if (col.Visible == true)
                {
                    S[col.DisplayIndex] = col.HeaderText + '|' + col.Name;
                }
            }
            int RL = dgv.Rows.Count;
            int count = S.Length;
            // Excel_Col advances only for exported columns, so skipped ones leave no gap in the
            // sheet.
            int Excel_Col = 1;
            for (int Col = 0; Col < count; Col++)
            {
                string[] TS;
                string HC;
                try
                {
                    TS = S.GetValue(Col).ToString().Split('|');
                    HC = TS[0];
                }
                catch
                {
                    continue;
                }
                sht.Cells[1, Excel_Col] = HC;
                for (int Row = 0; Row < RL; Row++)
                {
                    try
                    {

                        // Each cell is set to text format before it is written, so the grid's
                        // FormattedValue text stays as shown, including leading zeros. Any failure
                        // on a cell is ignored and that cell stays empty.
                        Range r = excel.get_Range(sht.Cells[Row + 2, Excel_Col],
                        sht.Cells[Row + 2, Excel_Col]);
                        //设置单元格格式为文本格式
                        r.NumberFormatLocal = "@";
                        sht.Cells[Row + 2, Excel_Col] = dgv.Rows[Row].Cells[TS[1]].FormattedValue.ToString();
                    }
                    catch
                    {
                    }
                }
                Excel_Col++;
            }
             
            // Columns are sized to their contents, and Excel is shown only after every cell has
            // been filled.
            sht.Columns.EntireColumn.AutoFit();
            excel.Visible = true;
        }

        //SQL字符串转义单引号
        private static string SqlEscape(string value)
        {
            // Doubles single quotes for SQL literals and DataTable filters: a'b becomes a''b, and
            // null becomes an empty string.
            return value == null ? "" : value.Replace("'", "''");
        }
    }
}
