/*
 * Holds two status bar settings with plain get and set: a text color that starts as white (255,
 * 255, 255) and a background image path that starts null.
 */
using System.Windows.Forms;
using DevComponents.DotNetBar;
using System.Drawing;
namespace BRITEVEX
{
    //状态栏属性
    public class StatusBarProperty
    {
        private Color _customforecolor = Color.FromArgb(255, 255, 255);
        private string _statusbgimage;

        public StatusBarProperty()
        {
        }

        public Color CustomForeColor
        {
            get
            {
                return _customforecolor;
            }
            set
            {
                _customforecolor = value;
            }
        }
        public string StatusBGImage
        {
            get
            {
                return _statusbgimage;
            }
            set
            {
                _statusbgimage = value;
            }
        }
    }
}
