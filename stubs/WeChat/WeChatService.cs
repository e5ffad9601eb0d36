// Stands in for the WeChat member web service (s_oem.url): serves its WSDL at ?WSDL and answers GetDS
// (SOAP 1.1, document/literal) on its own member database, wechat.db in its folder.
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
        if (op.LocalName != "GetDS")
            throw new ArgumentException("no method " + op.LocalName);
        XmlNode arg = op.SelectSingleNode("*");
        DataSet ds = new DataSet();
        using (SqliteConnection conn = Open())
            new SqliteDataAdapter(arg == null ? "" : arg.InnerText, conn).Fill(ds);
        // The proxy reads a DataSet as its schema followed by its diffgram.
        StringWriter sw = new StringWriter();
        XmlWriterSettings set = new XmlWriterSettings { OmitXmlDeclaration = true };
        using (XmlWriter w = XmlWriter.Create(sw, set))
            ds.WriteXmlSchema(w);
        using (XmlWriter w = XmlWriter.Create(sw, set))
            ds.WriteXml(w, XmlWriteMode.DiffGram);
        // A prefix, not a default namespace, so that the DataSet's own elements stay in no namespace.
        return Envelope("<m:GetDSResponse xmlns:m=\"" + Ns + "\"><m:GetDSResult>" + sw + "</m:GetDSResult></m:GetDSResponse>");
    }

    // One operation, GetDS(string sql) returning a DataSet (schema and diffgram), as WebServiceHelper imports it.
    static string Wsdl(string url)
    {
        return "<?xml version=\"1.0\" encoding=\"utf-8\"?><wsdl:definitions xmlns:soap=\"http://schemas.xmlsoap.org/wsdl/soap/\" xmlns:s=\"http://www.w3.org/2001/XMLSchema\""
            + " xmlns:tns=\"" + Ns + "\" xmlns:wsdl=\"http://schemas.xmlsoap.org/wsdl/\" targetNamespace=\"" + Ns + "\">"
            + "<wsdl:types><s:schema elementFormDefault=\"qualified\" targetNamespace=\"" + Ns + "\">"
            + "<s:element name=\"GetDS\"><s:complexType><s:sequence><s:element minOccurs=\"0\" maxOccurs=\"1\" name=\"sql\" type=\"s:string\"/></s:sequence></s:complexType></s:element>"
            + "<s:element name=\"GetDSResponse\"><s:complexType><s:sequence><s:element minOccurs=\"0\" maxOccurs=\"1\" name=\"GetDSResult\"><s:complexType><s:sequence>"
            + "<s:element ref=\"s:schema\"/><s:any/></s:sequence></s:complexType></s:element></s:sequence></s:complexType></s:element>"
            + "</s:schema></wsdl:types>"
            + "<wsdl:message name=\"GetDSSoapIn\"><wsdl:part name=\"parameters\" element=\"tns:GetDS\"/></wsdl:message>"
            + "<wsdl:message name=\"GetDSSoapOut\"><wsdl:part name=\"parameters\" element=\"tns:GetDSResponse\"/></wsdl:message>"
            + "<wsdl:portType name=\"ServiceSoap\"><wsdl:operation name=\"GetDS\"><wsdl:input message=\"tns:GetDSSoapIn\"/><wsdl:output message=\"tns:GetDSSoapOut\"/></wsdl:operation></wsdl:portType>"
            + "<wsdl:binding name=\"ServiceSoap\" type=\"tns:ServiceSoap\"><soap:binding transport=\"http://schemas.xmlsoap.org/soap/http\"/>"
            + "<wsdl:operation name=\"GetDS\"><soap:operation soapAction=\"" + Ns + "GetDS\" style=\"document\"/>"
            + "<wsdl:input><soap:body use=\"literal\"/></wsdl:input><wsdl:output><soap:body use=\"literal\"/></wsdl:output></wsdl:operation></wsdl:binding>"
            + "<wsdl:service name=\"Service\"><wsdl:port name=\"ServiceSoap\" binding=\"tns:ServiceSoap\"><soap:address location=\"" + Esc(url) + "\"/></wsdl:port></wsdl:service>"
            + "</wsdl:definitions>";
    }
}
