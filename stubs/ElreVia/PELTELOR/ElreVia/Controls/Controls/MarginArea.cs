// Stand-in of the host (IDE core) type MarginArea: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>The margin left of the text: its background and the extensions that paint markers per line.</summary>
    public class MarginArea : Control
    {
        readonly SynEdControl _owner;
        readonly List<TextAreaExtension> _extensions = new List<TextAreaExtension>();

        internal MarginArea(SynEdControl owner)
        {
            _owner = owner;
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true);
            Width = 20;
        }

        public void AddExtension(TextAreaExtension extension)
        {
            _extensions.Add(extension);
            Invalidate();
        }

        internal IList<TextAreaExtension> Extensions
        {
            get { return _extensions.AsReadOnly(); }
        }

        /// <summary>Paints the margin again.</summary>
        public void Repaint()
        {
            Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Right)
                _owner.OnMarginContextMenu(new ContextMenuEventArgs(false));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (Brush brush = new SolidBrush(_owner.Properties.MarginBackgroundColor))
                e.Graphics.FillRectangle(brush, ClientRectangle);
            foreach (TextAreaExtension extension in _extensions)
                _owner.PaintExtension(e.Graphics, extension, 0, Width);
        }
    }
}
