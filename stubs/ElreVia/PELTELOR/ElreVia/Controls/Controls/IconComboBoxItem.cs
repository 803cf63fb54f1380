// Stand-in of the host (IDE core) type IconComboBoxItem: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>An item of an icon combo box: its text, icon and the object it stands for.</summary>
    public class IconComboBoxItem
    {
        public IconComboBoxItem(string stText, Icon icon, object tag)
        {
            Text = stText;
            Icon = icon;
            Tag = tag;
        }

        public string Text { get; }

        public Icon Icon { get; }

        public object Tag { get; }

        public override string ToString()
        {
            return Text;
        }
    }
}
