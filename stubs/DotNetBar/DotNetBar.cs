// Stand-in for the commercial DevComponents DotNetBar control library, which is not served:
// only the members the program's build uses.
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public enum eButtonColor { BlueWithBackground }

    public class ButtonX : Button
    {
        public eButtonColor ColorTable { get; set; }
    }
}
