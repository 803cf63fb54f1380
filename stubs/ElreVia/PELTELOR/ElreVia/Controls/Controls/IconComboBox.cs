// Stand-in of the host (IDE core) type IconComboBox: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>A combo box that draws its items (IconComboBoxItem: the icon before the text).</summary>
    public class IconComboBox : ComboBox
    {
        public IconComboBox()
        {
            DrawMode = DrawMode.OwnerDrawFixed;
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index >= 0 && e.Index < Items.Count)
            {
                IconComboBoxItem item = Items[e.Index] as IconComboBoxItem;
                int x = e.Bounds.Left;
                if (item != null && item.Icon != null)
                {
                    e.Graphics.DrawIcon(item.Icon, new Rectangle(x, e.Bounds.Top, e.Bounds.Height, e.Bounds.Height));
                    x += e.Bounds.Height;
                }
                using (Brush brush = new SolidBrush(e.ForeColor))
                    e.Graphics.DrawString(Items[e.Index].ToString(), e.Font, brush, x, e.Bounds.Top);
            }
            e.DrawFocusRectangle();
        }
    }
}
