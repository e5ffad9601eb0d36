/*
 * Wraps a web-service client for reading an account balance and sending messages. Each call builds
 * a key by hashing the serial number joined to the password with getMD5, then passes that key to
 * the service.
 */
using System;
using System.Text;
using System.Net.Mail;
using System.Net.Sockets;


namespace BRITEVEX.SMS
{
    class SMS2
    {
        public static string getMD5(string source)
        {
            try
            {
                System.Security.Cryptography.MD5 securityMD5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
                byte[] hashValue = securityMD5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(source));
                // Gives the hash bytes as uppercase hex with the dashes removed, so the key is
                // always 32 characters.
                return System.BitConverter.ToString(hashValue).Replace("-", "");
            }
            catch (Exception)
            {
                // On any failure "0" is returned, and callers send it as the key.
                return "0";
            }
        }

        public static int GetBalance(string sn, string pwd)
        {
            BRITEVEX.sdk105.WebService ws = new BRITEVEX.sdk105.WebService();

            string pwd_md5;

            pwd_md5 = getMD5(sn + pwd);

            string val = ws.balance(sn, pwd_md5);

            // Any reply starting with "-" becomes -1; any other non-integer reply makes int.Parse
            // throw.
            if (val.StartsWith("-"))
                return -1;

            return int.Parse(val);
        }

        public static string SendBatch(string sn, string password, string mobile, string cont, string stime)
        {
            BRITEVEX.sdk105.WebService ws = new BRITEVEX.sdk105.WebService();

            string key;

            key = getMD5(sn + password);

            // Ticks are 100-nanosecond units, so the elapsed time covers only the mt call.
            long beginTime = DateTime.Now.Ticks;
            long endTime;

            string code = ws.mt(sn, key, mobile, cont, "", stime, "123456");

            endTime = DateTime.Now.Ticks;
            TimeSpan TS = new TimeSpan(endTime - beginTime);
            // A send counts as successful only when the service returns the same value passed as
            // the last argument. The result is then the elapsed TimeSpan text, such as
            // "00:00:01.2500000".
            if (code == "123456")
            {
                return TS.ToString();
            }
            return "error";
        }

        public static string SendBatch2(string sn, string password, string mobile, string cont, string stime)
        {
            BRITEVEX.sdk105.WebService ws = new BRITEVEX.sdk105.WebService();

            string key;

            key = getMD5(sn + password);

            long beginTime = DateTime.Now.Ticks;
            long endTime;

            string code = ws.mt(sn, key, mobile, cont, "", stime, "123456");

            endTime = DateTime.Now.Ticks;
            TimeSpan TS = new TimeSpan(endTime - beginTime);
            if (code == "123456")
            {
                return TS.ToString();
            }
            return "error";
        }

    }
}
