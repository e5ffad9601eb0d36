/*
 * Routes database work through Global.flag. When it equals "单机版", SQL runs over OleDb against a
 * Jet file in the application folder. When it equals "网络版", the same SQL text goes to the SMWS web
 * service. Any other value makes the query methods return null and the write methods do nothing.
 * The parameterized overloads bind '?' values as OleDb parameters locally but splice them into the
 * text for the service. The existence probes and the WeChat helpers reuse these paths or call a
 * service by URL.
 */
using System;
using System.Data;
using System.Data.OleDb;

using System.Windows.Forms;
using System.Web;

using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace BRITEVEX
{
   internal class DB
    {
       public static string GetUrl()
       {
           // A fresh SMWS proxy is built on each call here and in the other service helpers, so no
           // proxy state is carried between calls.
           BRITEVEX.SMWS.SMWS WS = new BRITEVEX.SMWS.SMWS();
           // Keeps everything up to and including the last '/', so "a/b/SMWS.asmx" becomes "a/b/",
           // the folder the service lives in.
           return WS.Url.Substring(0, WS.Url.LastIndexOf("/") + 1);
       }
       public static void DelFile(string filename) {
           BRITEVEX.SMWS.SMWS WS = new BRITEVEX.SMWS.SMWS();
            WS.DelFile(filename);
       }
       public static void DelFile2(string filename)
       {
           BRITEVEX.SMWS.SMWS WS = new BRITEVEX.SMWS.SMWS();
           WS.DelFile2(filename);
       }
       
       public static OleDbConnection GetConn()
       {
           // Returns a new, unopened connection; each caller opens it and must close it.
           string conn = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Application.StartupPath + "\\FENBETO.dat;Persist Security Info=False;Jet OLEDB:Database Password=YOUR_DB_PASSWORD";
           return new OleDbConnection(conn);
       }

       public static DataTable GetSql(string sql)
       {
           // The flag must equal one of the two edition strings exactly; any other value falls
           // through to return null.
           if (Global.flag == "单机版")
           {
               OleDbConnection conn = GetConn();
               try
               {
                   conn.Open();
               }
               catch
               {
                   MessageBox.Show("系统故障--数据访问失败:001", "提示");
                   // A failed open ends the process after the message, so callers never see an
                   // exception from the local open.
                   System.Environment.Exit(0);
               }

               OleDbDataAdapter da = new OleDbDataAdapter(sql, conn);
               DataTable dtbl = new DataTable();
               try
               {
                   da.Fill(dtbl);
               }
               finally
               {
                   // Closed in finally so a failed Fill still releases the database file before
                   // the exception propagates.
                   conn.Close();
               }

               return dtbl;

           }
           else if (Global.flag == "网络版")
           {
               BRITEVEX.SMWS.SMWS WS = new BRITEVEX.SMWS.SMWS();
               DataTable dt = WS.GetSql(sql);
               return dt;
           }
           else
               return null;
       }
       public static void ExecuteNonQuery(string sql)
       {
           if (Global.flag == "网络版")
           {
               BRITEVEX.SMWS.SMWS WS = new BRITEVEX.SMWS.SMWS();
               WS.ExecuteNonQuery(sql);
           }

           if (Global.flag == "单机版") {

           OleDbConnection conn = GetConn();
           // Open sits outside the try, so an open failure here throws straight to the caller with
           // no message, unlike GetSql.
           conn.Open();
           OleDbCommand cmd = new OleDbCommand(sql, conn);
           try
           {
               cmd.ExecuteNonQuery();
           }
           finally
           {
               conn.Close();
           }
           }
       
       }

       public static void ExecuteNonQueryList(ArrayList a1)
       {
       

           if (Global.flag == "网络版")
           {
               // The service takes a string array, so every element of a1 must be a string or
               // ToArray throws InvalidCastException.
               string[] b1 = (string[])a1.ToArray(typeof(string));
               BRITEVEX.SMWS.SMWS WS = new BRITEVEX.SMWS.SMWS();
               WS.ExecuteNonQueryList(b1);
           }
           if (Global.flag == "单机版")
           {
               OleDbConnection conn = GetConn();
               int myc = a1.Count;
               OleDbCommand[] myOleCmd = new OleDbCommand[myc];

               for (int i = 0; i < myc; i++)
                   myOleCmd[i] = new OleDbCommand(a1[i].ToString(), conn);
               try
               {
                   conn.Open();
                   OleDbTransaction tran = conn.BeginTransaction();
                   for (int i = 0; i < myc; i++)
                       myOleCmd[i].Transaction = tran;

                   for (int i = 0; i < myc; i++)
                   {
                       myOleCmd[i].ExecuteNonQuery();
                   }                       
                   // Commit runs only after every statement succeeded; on any failure the error is
                   // shown, the connection is closed without committing, and the exception is
                   // rethrown.
                   tran.Commit();
                   conn.Close();
               }
               catch (Exception er)
               {
                   conn.Close();
                   MessageBox.Show(er.Message, "提示");
                   throw;
               }
           }
       }

       //带参数（?）的查询：单机版用 OleDb 参数，网络版把参数值写成 SQL 文字后交给服务
       public static DataTable GetSql(string sql, params object[] args)
       {
           // Every flag other than "单机版" takes the text path; with an unknown flag that path ends
           // in the plain GetSql returning null.
           if (Global.flag != "单机版")
               return GetSql(Literal(sql, args));
           OleDbConnection conn = GetConn();
           // The connection is handed over closed, so the adapter opens it for Fill and closes it
           // again afterwards.
           OleDbDataAdapter da = new OleDbDataAdapter(Command(sql, args, conn));
           DataTable dtbl = new DataTable();
           da.Fill(dtbl);
           return dtbl;
       }

       public static void ExecuteNonQuery(string sql, params object[] args)
       {
           List<object[]> list = new List<object[]>();
           // A single statement becomes a one-entry batch so it shares the transaction and
           // rollback handling of ExecuteNonQueryList.
           list.Add(new object[] { sql, args });
           ExecuteNonQueryList(list);
       }

       //带参数的多条语句在一个事务中执行，每条为 { sql, object[] 参数 }
       public static void ExecuteNonQueryList(List<object[]> list)
       {
           if (Global.flag != "单机版")
           {
               ArrayList a1 = new ArrayList();
               foreach (object[] s in list)
                   a1.Add(Literal((string)s[0], (object[])s[1]));
               ExecuteNonQueryList(a1);
               return;
           }
           OleDbConnection conn = GetConn();
           // Opened before the try, so an open failure reaches the caller without a rollback
           // attempt.
           conn.Open();
           OleDbTransaction tran = conn.BeginTransaction();
           try
           {
               foreach (object[] s in list)
               {
                   OleDbCommand cmd = Command((string)s[0], (object[])s[1], conn);
                   cmd.Transaction = tran;
                   cmd.ExecuteNonQuery();
               }
               tran.Commit();
           }
           catch
           {
               // A failure in any statement undoes the earlier ones of the batch before
               // rethrowing, so the local batch commits completely or not at all.
               tran.Rollback();
               throw;
           }
           finally
           {
               conn.Close();
           }
       }

       private static OleDbCommand Command(string sql, object[] args, OleDbConnection conn)
       {
           OleDbCommand cmd = new OleDbCommand(sql, conn);
           foreach (object a in args)
               cmd.Parameters.AddWithValue("?", a ?? DBNull.Value);
           return cmd;
       }

       //网络版的服务只收 SQL 文本：参数值按类型写成文字
       private static string Literal(string sql, object[] args)
       {
           StringBuilder sb = new StringBuilder();
           int k = 0;
           // Each '?' consumes the next argument. For example, "where id=? and s=?" with {5,
           // "it's"} becomes "where id=5 and s='it''s'". Strings and dates are quoted with
           // embedded quotes doubled, and numbers use the invariant culture, so 1.5 is written
           // with a dot.
           foreach (char c in sql)
           {
               if (c != '?')
                   sb.Append(c);
               else if (args[k] == null || args[k] is DBNull)
                   sb.Append("null");
               else if (args[k] is string || args[k] is DateTime)
                   sb.Append("'" + args[k].ToString().Replace("'", "''") + "'");
               else
                   sb.Append(Convert.ToString(args[k], CultureInfo.InvariantCulture));
               // k advances only after a placeholder, so other characters leave the argument index
               // unchanged.
               if (c == '?')
                   k++;
           }
           return sb.ToString();
       }

       public static string GetServerTime()
       {
           try
           {
               BRITEVEX.SMWS.SMWS WS = new BRITEVEX.SMWS.SMWS();
               return WS.GetServerTime();
           }
           catch
           {
               // Any failure to reach the service returns an empty string instead of throwing, so
               // callers must check for it.
               return "";
           }
       }

       public static bool GetVIEW(string viewName)
       {
           if (Global.flag == "网络版")
           {
               try
               {
                   // The network branch has no schema access, so existence is tested by running a
                   // one-row select and treating an exception as "absent".
                   GetSql("select top 1 * from " + viewName);
                   return true;
               }
               catch
               {
                   GetSql("select  top 1 * from b_menu");
                   return false;
               }
           }
           else if (Global.flag == "单机版")
           {
               OleDbConnection conn = GetConn();
               conn.Open();
               // Schema restrictions are catalog, schema, name and type; "VIEW" matches only a
               // view with this exact name, and zero rows means it is missing.
               DataTable dt = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new Object[] { null, null, viewName, "VIEW" });
               conn.Close();
               if (dt.Rows.Count == 0)
                   return false;
               else
                   return true;
           }
           return false;
       }

       public static bool GetTables(string tableName)
       {
           if (Global.flag == "网络版")
           {
               try
               {
                   GetSql("select * from " + tableName);
                   return true;
               }
               catch
               {
                   GetSql("select * from b_menu");
                   return false;
               }
           }
           else if (Global.flag == "单机版")
           {
               OleDbConnection conn = GetConn();
               conn.Open();
               // The type restriction "TABLE" excludes views, so a view name returns false here
               // even though GetVIEW finds it.
               DataTable dt = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new Object[] { null, null, tableName, "TABLE" });
               conn.Close();
               if (dt.Rows.Count == 0)
                   return false;
               else
                   return true;
           }
           return false;
       }





       public static bool checkField(string sTblName, string sFldName)
       {
           if (Global.flag == "网络版")
           {
               try
               {
                   // Succeeds only if the column name resolves in that table; any error, including
                   // a missing table, is reported as false.
                   GetSql("select " + sFldName + " from " + sTblName);
                   return true;
               }
               catch
               {
                   GetSql("select * from b_menu");
                   return false;
               }
           }
           else if (Global.flag == "单机版")
           {
               bool bFind = false;
               try
               {
                   DataTable dt;
                   // Column restrictions are catalog, schema, table and column, so a row comes
                   // back only when this table has this column.
                   object[] r = new object[] { null, null, sTblName, sFldName };

           OleDbConnection conn = GetConn();
           conn.Open();
           dt = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, r);

                   if (dt.Rows.Count == 0)
                   {
                       bFind = false;
                   }
                   else
           {
                       bFind = true;
                   }

                   conn.Close();
               }
               catch (Exception exp)
               {
                   // Errors are shown to the user and the method still returns false.
                   MessageBox.Show(exp.Message);
           }
               return bFind;
           }
           return false;
           }

       public static void addColumnToTable(string tableName, string fieldName, string dataType)
           {

           if (Global.flag == "网络版")
           {
               // The statement is built from the raw arguments; for example ("t", "memo",
               // "text(50)") gives "alter table t add column memo text(50);".
               string strTmp = "alter table " + tableName + " add column " + fieldName + " " + dataType + ";";
               // Errors from the service call propagate to the caller, while local errors below
               // are shown in two messages and swallowed.
               ExecuteNonQuery(strTmp);
           }

           if (Global.flag == "单机版")
           {

               OleDbConnection conn = GetConn();

               string strTmp = "alter table " + tableName + " add column " + fieldName + " " + dataType + ";";
               OleDbCommand cmd = new OleDbCommand(strTmp, conn);
               try
               {
           conn.Open();
                   cmd.ExecuteNonQuery();
              conn.Close();
       }
               catch (Exception exp)
               {
                   conn.Close();
                   MessageBox.Show(exp.Message);
                   MessageBox.Show("向数据库中的" + tableName + "表添加字段" + fieldName + "失败");
               }
           }

        }


       /// <summary>
       /// 微信
       /// </summary>
       /// <param name="url"></param>
       /// <param name="sql"></param>
       /// <returns></returns>
       public static DataTable GetWXdt(string url, string sql)
       {

           object[] args = new object[1];
           args[0] = sql;

           // The service method receives the SQL text as its single argument through a dynamic
           // call at the given URL.
           object result = WebServiceHelper.InvokeWebService(url, "GetDS", args);


           if (result == null)
               return null;
           // Only the first table of the returned DataSet is used; a null result gives null.
           return ((DataSet)result).Tables[0];
       }

       /// <summary>
       /// 微信
       /// </summary>
       /// <param name="sql"></param>
       public static void ExeWXsql(string url, string sql)
       {

           object[] args = new object[1];
           args[0] = sql;
           try
           {
               WebServiceHelper.InvokeWebService(url, "ExecuteNonQuery", args);

           }
           catch
           {
               // The failure is shown in a message box and not rethrown, so the caller cannot tell
               // the remote update failed.
               MessageBox.Show("微信远程更新失败", "提示");
           }


       }

       public static void Del2WX(string url, string filename)
       {

           object[] args = new object[1];
           // The service receives the file name prefixed with the folder "twimg/", not the bare
           // name.
           args[0] = "twimg/" + filename;

           try
           {
               WebServiceHelper.InvokeWebService(url, "DelFile2", args);
           }
           catch
           {
               MessageBox.Show("微信远程更新失败", "提示");
           }

       }

    }
}
