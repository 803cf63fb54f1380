// Stand-in of the host (IDE core) type TextArea: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>
    /// The text part of a text editor: paints the visible lines with the colours of their tokens,
    /// the selection and the caret, then the extensions (ordered by priority); takes the keyboard and
    /// mouse input of the editor.
    /// </summary>
    public class TextArea : Control
    {
        readonly SynEdControl _owner;
        readonly List<KeyValuePair<int, TextAreaExtension>> _extensions = new List<KeyValuePair<int, TextAreaExtension>>();

        internal TextArea(SynEdControl owner)
        {
            _owner = owner;
            SetStyle(ControlStyles.Selectable | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true);
            BackColor = SystemColors.Window;
            Cursor = Cursors.IBeam;
        }

        /// <summary>The height of a line in pixels.</summary>
        public int LineHeight
        {
            get { return Math.Max(1, Font.Height); }
        }

        /// <summary>The width of a character in pixels (the editor uses a fixed-pitch layout).</summary>
        internal int CharWidth
        {
            get
            {
                try
                {
                    return Math.Max(1, TextRenderer.MeasureText("0000000000", Font, Size.Empty, TextFormatFlags.NoPadding).Width / 10);
                }
                catch
                {
                    return Math.Max(1, Font.Height / 2);
                }
            }
        }

        /// <summary>Adds an extension; lower priorities paint first.</summary>
        public void AddExtension(int nPriority, TextAreaExtension extension)
        {
            _extensions.Add(new KeyValuePair<int, TextAreaExtension>(nPriority, extension));
            Invalidate();
        }

        /// <summary>Adds an extension that paints after those added with a priority.</summary>
        public void AddExtension(TextAreaExtension extension)
        {
            AddExtension(int.MaxValue, extension);
        }

        public void RemoveExtension(TextAreaExtension extension)
        {
            _extensions.RemoveAll(p => p.Value == extension);
            Invalidate();
        }

        public IEnumerable<TextAreaExtension> Extensions
        {
            get { return _extensions.OrderBy(p => p.Key).Select(p => p.Value).ToList(); }
        }

        protected override bool IsInputKey(Keys keyData)
        {
            return true;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (!e.Handled)
                _owner.HandleKeyDown(e);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (!e.Handled && !char.IsControl(e.KeyChar))
            {
                _owner.TypeCharacter(e.KeyChar);
                e.Handled = true;
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            if (e.Button == MouseButtons.Left)
            {
                int nOffset = _owner.XYToOffset(e.X, e.Y);
                if (nOffset >= 0)
                {
                    _owner.Selection = new Selection[0];
                    _owner.MoveCaretPosition(nOffset);
                }
            }
            else if (e.Button == MouseButtons.Right)
                _owner.OnTextAreaContextMenu(new ContextMenuEventArgs(false));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            _owner.PaintText(e.Graphics, this);
            foreach (TextAreaExtension extension in Extensions)
                _owner.PaintExtension(e.Graphics, extension, 0, Width);
        }
    }
}
