// Stand-in of the host (IDE core) type IconListboxItem: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>An entry of an icon list box: an object with its icon; the list box shows TextToDisplay.</summary>
    public class IconListboxItem
    {
        public IconListboxItem(object obj, Icon icon)
        {
            Object = obj;
            Icon = icon;
        }

        public object Object { get; private set; }

        public Icon Icon { get; private set; }

        public virtual string TextToDisplay
        {
            get { return Object == null ? string.Empty : Object.ToString(); }
        }

        public override string ToString()
        {
            return TextToDisplay;
        }
    }
}
