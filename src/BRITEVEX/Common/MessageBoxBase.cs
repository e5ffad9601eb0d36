/*
 * Static helpers that wrap DotNetBar's MessageBoxEx so callers can show an info, yes/no, plain or
 * warning dialog with one call. Each helper pairs its text with a fixed Chinese caption, a button
 * set and an icon.
 */
using System.Windows.Forms;
using DevComponents.DotNetBar;

namespace BRITEVEX.Common
{
    class MessageBoxBase
    {
        #region private const

        private const string c_strErrorTitle = "错误";
        private const string c_strInfoTitle = "信息";
        private const string c_strWarnTitle = "确认";

        #endregion

        #region public static

        public static void ShowInfoMsgBox(string strMsgText)
        {
            // The caption here is a literal string, not c_strInfoTitle, so this dialog's title
            // differs from the one in ShowInfoMsgBox2Btn.
            MessageBoxEx.Show(strMsgText, "信息提示", 
                MessageBoxButtons.OK ,MessageBoxIcon.Asterisk);
        }
        /// <summary>
        /// Returns the dialog result so the caller can branch on DialogResult.Yes or
        /// DialogResult.No.
        /// </summary>
        public static DialogResult ShowInfoMsgBox2Btn(string strMsgText)
        {
           return MessageBoxEx.Show(strMsgText, c_strInfoTitle,
                MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
        }
        public static void ShowMsgBox(string strMsgText)
        {
            MessageBoxEx.Show(strMsgText);
        }

        public static void ShowWarnMsgBox(string strMsgText)
        {
            MessageBoxEx.Show(strMsgText,
                c_strWarnTitle ,MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        #endregion
    }
}
