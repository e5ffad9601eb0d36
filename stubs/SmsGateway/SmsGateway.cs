// Stand-in for the two SMS gateways the program sends through: LinkWS (通道 sdk512688, BatchSend) and the
// sdk105 WebService (mt). One HttpListener on 127.0.0.1:<port> answers both SOAP services
// (document/literal, namespace http://tempuri.org/, method taken from SOAPAction). It checks the account and
// password (LinkWS) or the MD5 key of account+password (sdk105, 32 uppercase hex digits as SMS2.getMD5 makes
// it) and every phone number (11 digits starting with 1), and appends each accepted message to sent.txt
// beside this program, one line per number: time, number, content (tab-separated).
// Codes: LinkWS 1 sent, -1 account not registered, -3 wrong password, -4 bad number, -6 bad send time;
// sdk105 mt echoes the rrid, -2 wrong account or key, -6 bad number or send time.
// Usage: mono SmsGateway.exe <port> <account:password> [<account:password> ...]
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

static class SmsGateway
{
    static readonly Dictionary<string, string> accounts = new Dictionary<string, string>();
    static readonly string record = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sent.txt");

    static void Main(string[] args)
    {
        for (int i = 1; i < args.Length; i++)
        {
            int c = args[i].IndexOf(':');
            accounts[args[i].Substring(0, c)] = args[i].Substring(c + 1);
        }
        HttpListener http = new HttpListener();
        http.Prefixes.Add("http://127.0.0.1:" + args[0] + "/");
        http.Start();
        Console.WriteLine("SmsGateway listening on http://127.0.0.1:" + args[0] + "/ (LinkWS.asmx, webservice.asmx), record " + record);
        while (true)
        {
            HttpListenerContext ctx = http.GetContext();
            try { Serve(ctx); }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                ctx.Response.StatusCode = 500;
                ctx.Response.Close();
            }
        }
    }

    static void Serve(HttpListenerContext ctx)
    {
        XmlDocument doc = new XmlDocument();
        doc.Load(ctx.Request.InputStream);
        string method = (ctx.Request.Headers["SOAPAction"] ?? "").Trim('"');
        method = method.Substring(method.LastIndexOf('/') + 1);
        Dictionary<string, string> p = new Dictionary<string, string>();
        XmlNode call = doc.GetElementsByTagName("Body", "http://schemas.xmlsoap.org/soap/envelope/")[0].FirstChild;
        foreach (XmlNode n in call.ChildNodes)
            p[n.LocalName] = n.InnerText;
        string result;
        if (method == "BatchSend")
            result = BatchSend(Arg(p, "CorpID"), Arg(p, "Pwd"), Arg(p, "Mobile"), Arg(p, "Content"), Arg(p, "SendTime")).ToString();
        else if (method == "mt")
            result = Mt(Arg(p, "sn"), Arg(p, "pwd"), Arg(p, "mobile"), Arg(p, "content"), Arg(p, "stime"), Arg(p, "rrid"));
        else
        {
            ctx.Response.StatusCode = 404;
            ctx.Response.Close();
            return;
        }
        Console.WriteLine(method + " -> " + result);
        string xml = "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
            + "<" + method + "Response xmlns=\"http://tempuri.org/\"><" + method + "Result>" + SecurityElement.Escape(result) + "</" + method + "Result></"
            + method + "Response></soap:Body></soap:Envelope>";
        byte[] body = Encoding.UTF8.GetBytes(xml);
        ctx.Response.ContentType = "text/xml; charset=utf-8";
        ctx.Response.ContentLength64 = body.Length;
        ctx.Response.OutputStream.Write(body, 0, body.Length);
        ctx.Response.Close();
    }

    static string Arg(Dictionary<string, string> p, string name)
    {
        string v;
        return p.TryGetValue(name, out v) ? v : "";
    }

    static int BatchSend(string corp, string pwd, string mobile, string content, string sendTime)
    {
        if (!accounts.ContainsKey(corp))
            return -1;
        if (accounts[corp] != pwd)
            return -3;
        DateTime t;
        if (sendTime != "" && !DateTime.TryParse(sendTime, out t))
            return -6;
        string[] numbers = Numbers(mobile);
        if (numbers == null)
            return -4;
        Record(numbers, new[] { content });
        return 1;
    }

    static string Mt(string sn, string key, string mobile, string content, string stime, string rrid)
    {
        if (!KeyOk(sn, key))
            return "-2";
        DateTime t;
        string[] numbers = Numbers(mobile);
        if (numbers == null || stime != "" && !DateTime.TryParse(stime, out t))
            return "-6";
        // 多条内容以逗号分隔，与号码一一对应；条数不符时整段内容发给每个号码
        string[] contents = content.Split(',');
        Record(numbers, contents.Length == numbers.Length ? contents : new[] { content });
        return rrid == "" ? DateTime.Now.Ticks.ToString() : rrid;
    }

    static bool KeyOk(string sn, string key)
    {
        if (!accounts.ContainsKey(sn))
            return false;
        byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(sn + accounts[sn]));
        return key == BitConverter.ToString(hash).Replace("-", "");
    }

    // null when a number is not a mainland mobile number, or there is none
    static string[] Numbers(string mobile)
    {
        string[] numbers = mobile.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
        foreach (string n in numbers)
            if (!Regex.IsMatch(n, @"^1\d{10}$"))
                return null;
        return numbers.Length == 0 ? null : numbers;
    }

    static void Record(string[] numbers, string[] contents)
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < numbers.Length; i++)
            sb.Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\t" + numbers[i] + "\t"
                + contents[contents.Length == 1 ? 0 : i].Replace("\r", " ").Replace("\n", " ") + "\n");
        File.AppendAllText(record, sb.ToString(), new UTF8Encoding(false));
    }
}
