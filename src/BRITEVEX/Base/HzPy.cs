/*
 * Replaces each character in a string whose GB2312 area-position code is in the table's range with
 * the capital letter of the last start code not above it; every other character is kept.
 */
using System.Text;

namespace BRITEVEX.Base
{
    /// <summary>
    /// 汉字转拼音首字母(GB2312 一级汉字按区位码查表)
    /// </summary>
    public static class HzPy
    {
        //各首字母在 GB2312 中的起始区位码，5590 为一级汉字的结束
        static readonly int[] codes = { 1601, 1637, 1833, 2078, 2274, 2302, 2433, 2594, 2787, 3106, 3212, 3472, 3635, 3722, 3730, 3858, 4027, 4086, 4390, 4558, 4684, 4925, 5249, 5590 };
        const string letters = "ABCDEFGHJKLMNOPQRSTWXYZ";

        /// <summary>
        /// 返回汉字的大写拼音首字母，其他字符原样保留
        /// </summary>
        public static string Convert(string str)
        {
            Encoding gb = Encoding.GetEncoding("gb2312");
            StringBuilder sb = new StringBuilder();
            foreach (char c in str)
            {
                byte[] b = gb.GetBytes(c.ToString());
                // Each byte minus 160 gives the area and the position, e.g. bytes 176 and 161 give
                // 16*100+1 = 1601; one-byte results get 0, which is below every start code.
                int code = b.Length == 2 ? (b[0] - 160) * 100 + b[1] - 160 : 0;
                int i = letters.Length - 1;
                while (i >= 0 && code < codes[i]) i--;
                // If i fell below 0, or the code is 5590 or more, the character is kept.
                sb.Append(i >= 0 && code < codes[letters.Length] ? letters[i] : c);
            }
            return sb.ToString();
        }
    }
}
