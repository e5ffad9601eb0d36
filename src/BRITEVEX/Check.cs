/*
 * Static input checks: a phone-number pattern, stripping of SQL separators and comment markers,
 * and a per-button permission lookup for the logged-in user.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;

namespace BRITEVEX
{
    /// <summary>
    /// 输入检查
    /// </summary>
    public static class Check
    {
        /// <summary>
        /// 是否手机号码(11位数字,以1开头)
        /// </summary>
        public static bool IsHandset(string str)
        {
            return str != null && Regex.IsMatch(str, @"^1\d{10}$");
        }

        /// <summary>
        /// 清理用于 SQL 的文字：去掉语句分隔符和注释符(单引号由调用方处理)
        /// </summary>
        public static string CleanSql(string str)
        {
            // Null gives an empty string; e.g. "a;b--c" becomes "abc".
            return str == null ? "" : Regex.Replace(str, @";|--|/\*|\*/", "");
        }

        /// <summary>
        /// 操作员角色是否有该按钮的权限：b_role.btnfunc 为逗号分隔的按钮文字；admin 拥有全部权限
        /// </summary>
        public static bool BtnFunc(string buttonText)
        {
            if (Global.userno == "admin")
                return true;
            DataTable dt = DB.GetSql("select b.btnfunc from sys_admin a inner join b_role b on a.role=b.roleid where a.admin_id=?", Global.userno);
            // The admin user skips the query. Otherwise the button text must equal one
            // comma-separated entry exactly, e.g. "新增,修改" allows 修改 but not " 修改", and no role row
            // gives false.
            return dt.Rows.Count > 0 && Array.IndexOf(dt.Rows[0][0].ToString().Split(','), buttonText) >= 0;
        }
    }
}
