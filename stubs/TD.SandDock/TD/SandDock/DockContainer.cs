// Stand-in of a commercial docking library's type DockContainer (not served): a plain replacement; not the real library.
using System.Drawing;
using System.Windows.Forms;

namespace TD.SandDock
{
    /// <summary>A container of docked windows: it draws its background and a splitter line along its inner edge.</summary>
    public class DockContainer : ContainerControl
    {
        /// <summary>The width of the splitter line.</summary>
        public int SplitterWidth { get; set; } = 4;

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (var brush = new SolidBrush(SystemColors.ControlDark))
                e.Graphics.FillRectangle(brush, new Rectangle(0, ClientSize.Height - SplitterWidth, ClientSize.Width, SplitterWidth));
        }
    }
}
