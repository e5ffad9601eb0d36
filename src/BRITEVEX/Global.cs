/*
 * Holds process-wide state: the edition read from App.config (default 单机版), the version string,
 * the operator and organisation that Login fills in, and the main window.
 */
using System;
using System.Configuration;

namespace BRITEVEX
{
    /// <summary>
    /// 全局变量：版本、登录操作员与机构、主窗体
    /// </summary>
    public static class Global
    {
        //单机版 / 网络版，取自 App.config
        public static string flag = ConfigurationManager.AppSettings["flag"] ?? "单机版";
        //程序版本，启动时与 s_version 比较
        public static string version = "20140311";
        public static string userno = "";
        public static string orgid = "0";
        public static string orgname = "";
        //网络版的服务器地址，照片等文件放在其下
        public static string ServerUrl = flag == "网络版" ? DB.GetUrl() : "";
        public static MainForm mainform;
    }
}
