// Stands in for the WeChat member web service (s_oem.url): serves its WSDL at ?WSDL and answers GetDS,
// ExecuteNonQuery and DelFile2 (SOAP 1.1, document/literal) on its own member database, wechat.db in its folder.
// Start: mono WeChatService.exe <port> [<folder>]
using System;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using Mono.Data.Sqlite;

static class WeChatService
{
    const string Ns = "http://tempuri.org/";
    static string folder;

    static void Main(string[] args)
    {
        folder = Path.GetFullPath(args.Length > 1 ? args[1] : AppDomain.CurrentDomain.BaseDirectory);
        Directory.CreateDirectory(Path.Combine(folder, "twimg"));
        using (SqliteConnection conn = Open())
            new SqliteCommand("create table if not exists member(mobile text, member_name text, reg_date text, wxno text, qrc text)", conn).ExecuteNonQuery();
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/");
        listener.Start();
        Console.WriteLine("WeChat member service on http://127.0.0.1:" + args[0] + "/Service");
        while (true)
        {
            HttpListenerContext ctx = listener.GetContext();
            string url = ctx.Request.Url.GetLeftPart(UriPartial.Path), text;
            try
            {
                text = ctx.Request.HttpMethod == "GET" ? Wsdl(url) : Answer(ctx.Request.InputStream);
            }
            catch (Exception e)
            {
                ctx.Response.StatusCode = 500;
                text = Envelope("<soap:Fault><faultcode>soap:Server</faultcode><faultstring>" + Esc(e.Message) + "</faultstring></soap:Fault>");
            }
            byte[] b = Encoding.UTF8.GetBytes(text);
            ctx.Response.ContentType = "text/xml; charset=utf-8";
            ctx.Response.OutputStream.Write(b, 0, b.Length);
            ctx.Response.Close();
        }
    }

    static SqliteConnection Open()
    {
        SqliteConnection conn = new SqliteConnection("Data Source=" + Path.Combine(folder, "wechat.db"));
        conn.Open();
        return conn;
    }

    static string Esc(string s) { return System.Security.SecurityElement.Escape(s); }

    static string Envelope(string body)
    {
        return "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
            + body + "</soap:Body></soap:Envelope>";
    }

    static string Answer(Stream input)
    {
        XmlDocument doc = new XmlDocument();
        doc.Load(input);
        XmlNode op = doc.GetElementsByTagName("Body", "http://schemas.xmlsoap.org/soap/envelope/")[0].SelectSingleNode("*");
        XmlNode arg = op.SelectSingleNode("*");
        string value = arg == null ? "" : arg.InnerText, result = "";
        if (op.LocalName == "GetDS")
        {
            DataSet ds = new DataSet();
            using (SqliteConnection conn = Open())
                new SqliteDataAdapter(value, conn).Fill(ds);
            // The proxy reads a DataSet as its schema followed by its diffgram.
            StringWriter sw = new StringWriter();
            XmlWriterSettings set = new XmlWriterSettings { OmitXmlDeclaration = true };
            using (XmlWriter w = XmlWriter.Create(sw, set))
                ds.WriteXmlSchema(w);
            using (XmlWriter w = XmlWriter.Create(sw, set))
                ds.WriteXml(w, XmlWriteMode.DiffGram);
            result = "<m:GetDSResult>" + sw + "</m:GetDSResult>";
        }
        else if (op.LocalName == "ExecuteNonQuery")
        {
            using (SqliteConnection conn = Open())
                result = "<m:ExecuteNonQueryResult>" + new SqliteCommand(value, conn).ExecuteNonQuery() + "</m:ExecuteNonQueryResult>";
        }
        else if (op.LocalName == "DelFile2")
        {
            string path = Path.GetFullPath(Path.Combine(folder, value));
            if (!path.StartsWith(Path.Combine(folder, "twimg") + Path.DirectorySeparatorChar))
                throw new ArgumentException("not under twimg/: " + value);
            File.Delete(path);
        }
        else
            throw new ArgumentException("no method " + op.LocalName);
        // A prefix, not a default namespace, so that the DataSet's own elements stay in no namespace.
        return Envelope("<m:" + op.LocalName + "Response xmlns:m=\"" + Ns + "\">" + result + "</m:" + op.LocalName + "Response>");
    }

    static string Wsdl(string url)
    {
        StringBuilder types = new StringBuilder(), msgs = new StringBuilder(), ports = new StringBuilder(), binds = new StringBuilder();
        string[,] ops = {
            { "GetDS", "sql", "<s:element minOccurs=\"0\" maxOccurs=\"1\" name=\"GetDSResult\"><s:complexType><s:sequence><s:element ref=\"s:schema\"/><s:any/></s:sequence></s:complexType></s:element>" },
            { "ExecuteNonQuery", "sql", "<s:element minOccurs=\"1\" maxOccurs=\"1\" name=\"ExecuteNonQueryResult\" type=\"s:int\"/>" },
            { "DelFile2", "filename", "" } };
        for (int i = 0; i < ops.GetLength(0); i++)
        {
            string m = ops[i, 0];
            types.AppendFormat("<s:element name=\"{0}\"><s:complexType><s:sequence><s:element minOccurs=\"0\" maxOccurs=\"1\" name=\"{1}\" type=\"s:string\"/></s:sequence></s:complexType></s:element>"
                + "<s:element name=\"{0}Response\"><s:complexType><s:sequence>{2}</s:sequence></s:complexType></s:element>", m, ops[i, 1], ops[i, 2]);
            msgs.AppendFormat("<wsdl:message name=\"{0}SoapIn\"><wsdl:part name=\"parameters\" element=\"tns:{0}\"/></wsdl:message>"
                + "<wsdl:message name=\"{0}SoapOut\"><wsdl:part name=\"parameters\" element=\"tns:{0}Response\"/></wsdl:message>", m);
            ports.AppendFormat("<wsdl:operation name=\"{0}\"><wsdl:input message=\"tns:{0}SoapIn\"/><wsdl:output message=\"tns:{0}SoapOut\"/></wsdl:operation>", m);
            binds.AppendFormat("<wsdl:operation name=\"{0}\"><soap:operation soapAction=\"{1}{0}\" style=\"document\"/>"
                + "<wsdl:input><soap:body use=\"literal\"/></wsdl:input><wsdl:output><soap:body use=\"literal\"/></wsdl:output></wsdl:operation>", m, Ns);
        }
        return "<?xml version=\"1.0\" encoding=\"utf-8\"?><wsdl:definitions xmlns:soap=\"http://schemas.xmlsoap.org/wsdl/soap/\" xmlns:s=\"http://www.w3.org/2001/XMLSchema\""
            + " xmlns:tns=\"" + Ns + "\" xmlns:wsdl=\"http://schemas.xmlsoap.org/wsdl/\" targetNamespace=\"" + Ns + "\">"
            + "<wsdl:types><s:schema elementFormDefault=\"qualified\" targetNamespace=\"" + Ns + "\">" + types + "</s:schema></wsdl:types>" + msgs
            + "<wsdl:portType name=\"ServiceSoap\">" + ports + "</wsdl:portType>"
            + "<wsdl:binding name=\"ServiceSoap\" type=\"tns:ServiceSoap\"><soap:binding transport=\"http://schemas.xmlsoap.org/soap/http\"/>" + binds + "</wsdl:binding>"
            + "<wsdl:service name=\"Service\"><wsdl:port name=\"ServiceSoap\" binding=\"tns:ServiceSoap\"><soap:address location=\"" + Esc(url) + "\"/></wsdl:port></wsdl:service>"
            + "</wsdl:definitions>";
    }
}
