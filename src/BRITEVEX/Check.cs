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
    }
}
