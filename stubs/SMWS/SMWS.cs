// 代替 SMWS 网络服务（SMWS.asmx）：在 127.0.0.1:<端口> 上以 SOAP 1.1 应答 BRITEVEX.SMWS.SMWS 代理调用的方法，
// SQL 经 Jet 替身（stubs/OleDb）在服务目录的 FENBETO.dat 上执行；Photo/ 下的文件可 PUT 上传、GET 取回、DelFile 删除。
using System;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Mono.Data.Sqlite;

namespace SMWS
{
    static class Program
    {
        const string Soap = "http://schemas.xmlsoap.org/soap/envelope/", Tempuri = "http://tempuri.org/";
        static string folder, conn;

        //用法：mono SMWS.exe <端口> [<目录>]，目录缺省为程序所在目录；其中没有 FENBETO.dat 时由 FENBETO.sql 建立
        static void Main(string[] args)
        {
            string exeDir = AppDomain.CurrentDomain.BaseDirectory;
            folder = Path.GetFullPath(args.Length > 1 ? args[1] : exeDir).TrimEnd('/');
            string dat = Path.Combine(folder, "FENBETO.dat");
            Directory.CreateDirectory(Path.Combine(folder, "Photo"));
            if (!File.Exists(dat))
            {
                using (SqliteConnection c = new SqliteConnection("Data Source=" + dat + ".tmp"))
                {
                    c.Open();
                    new SqliteCommand(File.ReadAllText(Path.Combine(exeDir, "FENBETO.sql")), c).ExecuteNonQuery();
                }
                File.Move(dat + ".tmp", dat);
            }
            conn = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + dat + ";Persist Security Info=False";

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/");
            listener.Start();
            Console.WriteLine("SMWS: http://127.0.0.1:" + args[0] + "/SMWS.asmx  " + folder);
            while (true)
            {
                HttpListenerContext ctx = listener.GetContext();
                try
                {
                    Handle(ctx.Request, ctx.Response);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                    ctx.Response.StatusCode = 500;
                }
                ctx.Response.Close();
            }
        }

        static void Handle(HttpListenerRequest req, HttpListenerResponse res)
        {
            if (req.HttpMethod == "POST")
            {
                Answer(req, res);
                return;
            }
            //Func.UploadPhoto 以 PUT 上传到 Photo/<文件名>，照片由 GET 取回
            string path = Uri.UnescapeDataString(req.Url.AbsolutePath);
            string file = path.StartsWith("/Photo/") ? Local(path) : null;
            if (file != null && req.HttpMethod == "PUT")
                using (FileStream f = File.Create(file))
                    req.InputStream.CopyTo(f);
            else if (file != null && req.HttpMethod == "GET" && File.Exists(file))
                using (FileStream f = File.OpenRead(file))
                    f.CopyTo(res.OutputStream);
            else
                res.StatusCode = 404;
        }

        //相对服务目录的文件名（Photo/a.jpg）→ 本地路径；出了服务目录的不认
        static string Local(string name)
        {
            string p = Path.GetFullPath(Path.Combine(folder, name.Replace('\\', '/').TrimStart('/')));
            if (!p.StartsWith(folder + "/"))
                throw new Exception("文件不在服务目录下：" + name);
            return p;
        }

        //SOAP 1.1（document/literal wrapped）：方法名是 Body 下的元素名，参数是其子元素；出错时回 soap:Fault（HTTP 500）
        static void Answer(HttpListenerRequest req, HttpListenerResponse res)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(req.InputStream);
            // The method comes from the first element under soap:Body and the SOAPAction header is
            // never read, while an ASP.NET .asmx service routes by SOAPAction by default.
            XmlElement call = (XmlElement)doc.GetElementsByTagName("Body", Soap)[0].FirstChild;
            string method = call.LocalName;
            object result = null;
            Exception error = null;
            try
            {
                result = Call(method, call);
            }
            catch (Exception ex)
            {
                error = ex;
                Console.WriteLine(method + ": " + ex.Message);
            }

            MemoryStream ms = new MemoryStream();
            using (XmlWriter w = XmlWriter.Create(ms, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
            {
                w.WriteStartElement("soap", "Envelope", Soap);
                w.WriteStartElement("soap", "Body", Soap);
                if (error != null)
                {
                    w.WriteStartElement("soap", "Fault", Soap);
                    w.WriteElementString("faultcode", "soap:Server");
                    w.WriteElementString("faultstring", error.Message);
                    w.WriteEndElement();
                }
                else
                {
                    w.WriteStartElement(method + "Response", Tempuri);
                    if (result != null)
                    {
                        w.WriteStartElement(method + "Result", Tempuri);
                        if (result is DataTable)
                            ((IXmlSerializable)result).WriteXml(w);
                        else
                            w.WriteString(result.ToString());
                        w.WriteEndElement();
                    }
                    w.WriteEndElement();
                }
                w.WriteEndElement();
                w.WriteEndElement();
            }
            res.StatusCode = error == null ? 200 : 500;
            res.ContentType = "text/xml; charset=utf-8";
            res.ContentLength64 = ms.Length;
            ms.WriteTo(res.OutputStream);
        }

        static object Call(string method, XmlElement call)
        {
            // The first child element is taken as the argument whatever its name, where an .asmx
            // service binds each parameter by its element name.
            string arg = call.FirstChild == null ? null : call.FirstChild.InnerText;
            switch (method)
            {
                case "GetSql":
                    //DataTable 要有表名才能序列化
                    DataTable dt = new DataTable("Table");
                    new OleDbDataAdapter(arg, new OleDbConnection(conn)).Fill(dt);
                    return dt;
                case "ExecuteNonQuery":
                    return Execute(new[] { arg });
                case "ExecuteNonQueryList":
                    Execute(call.FirstChild.ChildNodes.Cast<XmlNode>().Select(n => n.InnerText).ToArray());
                    return null;
                case "GetServerTime":
                    return DateTime.Now.ToString();
                case "DelFile":
                    File.Delete(Local(arg));
                    return null;
            }
            throw new Exception("SMWS 没有方法 " + method);
        }

        //一个事务执行全部语句，有一条失败即全部回滚；返回最后一条影响的行数
        static int Execute(string[] sqls)
        {
            OleDbConnection c = new OleDbConnection(conn);
            c.Open();
            OleDbTransaction tran = c.BeginTransaction();
            try
            {
                int n = 0;
                foreach (string sql in sqls)
                {
                    OleDbCommand cmd = new OleDbCommand(sql, c);
                    cmd.Transaction = tran;
                    n = cmd.ExecuteNonQuery();
                }
                tran.Commit();
                return n;
            }
            catch
            {
                tran.Rollback();
                throw;
            }
            finally
            {
                c.Close();
            }
        }
    }
}
