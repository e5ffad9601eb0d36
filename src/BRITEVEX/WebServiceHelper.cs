/*
 * Calls a SOAP web service chosen at run time. The service's WSDL is downloaded and read, and a
 * proxy class is generated from it into a CodeDOM unit. That unit is compiled in memory with the
 * C# compiler against the four listed framework assemblies. The proxy is then instantiated and the
 * method invoked through reflection. Every call repeats the download and the compilation.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.IO;
using System.Net;
using System.Reflection;
using System.Web.Services.Description;
using Microsoft.CSharp;

namespace BRITEVEX
{
    /// <summary>
    /// 动态调用 WebService：取 url?WSDL 生成代理类后按方法名调用
    /// </summary>
    public static class WebServiceHelper
    {
        //调用失败（服务不通、方法出错）返回 null
        public static object InvokeWebService(string url, string methodname, object[] args)
        {
            try
            {
                WebClient wc = new WebClient();
                ServiceDescription sd;
                using (Stream stream = wc.OpenRead(url + "?WSDL"))
                    sd = ServiceDescription.Read(stream);
                // Only the first service in the WSDL is used, and its name becomes the proxy class
                // name that is looked up after compiling.
                string classname = sd.Services[0].Name;

                ServiceDescriptionImporter sdi = new ServiceDescriptionImporter();
                sdi.AddServiceDescription(sd, "", "");
                CodeNamespace cn = new CodeNamespace("BRITEVEX.WebServiceProxy");
                CodeCompileUnit ccu = new CodeCompileUnit();
                ccu.Namespaces.Add(cn);
                sdi.Import(cn, ccu);

                CompilerParameters cplist = new CompilerParameters();
                cplist.GenerateExecutable = false;
                cplist.GenerateInMemory = true;
                cplist.ReferencedAssemblies.Add("System.dll");
                cplist.ReferencedAssemblies.Add("System.Xml.dll");
                cplist.ReferencedAssemblies.Add("System.Web.Services.dll");
                cplist.ReferencedAssemblies.Add("System.Data.dll");
                CompilerResults cr = new CSharpCodeProvider().CompileAssemblyFromDom(cplist, ccu);
                // Compile errors do not throw, so they are turned into null here, like the
                // failures the catch takes.
                if (cr.Errors.HasErrors)
                    return null;

                Type t = cr.CompiledAssembly.GetType("BRITEVEX.WebServiceProxy." + classname, true, true);
                object obj = Activator.CreateInstance(t);
                // An unknown method name gives a null MethodInfo, and an overloaded name makes
                // GetMethod throw. Either one ends in the catch and returns null.
                MethodInfo mi = t.GetMethod(methodname);
                return mi.Invoke(obj, args);
            }
            catch
            {
                return null;
            }
        }
    }
}
