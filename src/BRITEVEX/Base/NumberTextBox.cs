/*
 * Filters keystrokes so the box accepts digits, control keys, one decimal point, and a minus sign
 * only at the start when there is no minus sign yet.
 */
using System.Windows.Forms;

namespace BRITEVEX.Base
{
    /// <summary>
    /// 只能输入数字的文本框(数字、一个小数点、开头的负号)
    /// </summary>
    public class NumberTextBox : TextBox
    {
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            char c = e.KeyChar;
            if (c == '.')
                e.Handled = Text.Contains(".");
            else if (c == '-')
                e.Handled = SelectionStart != 0 || Text.Contains("-");
            else
                e.Handled = !(c >= '0' && c <= '9') && !char.IsControl(c);
            base.OnKeyPress(e);
        }
    }
}
