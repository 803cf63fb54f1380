// Stand-in of the host (IDE core) type GfxControl: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>
    /// The host's graphic editor control: a scrolling drawing area of cells (<see cref="GfxCell"/>) that paints them,
    /// tells a cell when the mouse enters or leaves it, and selects the cells the user clicks (those that can be selected).
    /// </summary>
    public class GfxControl : ScrollableControl
    {
        readonly GfxCellCollection _cells;
        readonly GfxCellCollection _selected = new GfxCellCollection();
        GfxCell _hovered;

        /// <summary>The cell under the mouse; null when none.</summary>
        public GfxCell HoveredCell
        {
            get { return _hovered; }
        }

        public GfxControl()
        {
            _cells = new GfxCellCollection(this);
            AutoScroll = true;
            DoubleBuffered = true;
            BackColor = Color.White;
        }

        /// <summary>The top cells.</summary>
        public GfxCellCollection Cells
        {
            get { return _cells; }
        }

        public GfxCellCollection SelectedCells
        {
            get { return _selected; }
        }

        /// <summary>The cell the user pressed a mouse button on last; null when on none.</summary>
        public GfxCell ClickedCell { get; private set; }

        public event EventHandler SelectionChanged;

        /// <summary>A mouse button was pressed on a cell (or on no cell: then the cell is null).</summary>
        public event EventHandler<GfxCellMouseEventArgs> CellMouseDown;

        /// <summary>Selects the cell (and keeps the others selected when <paramref name="bAdd"/>).</summary>
        public void SelectCell(GfxCell cell, bool bAdd)
        {
            if (!bAdd)
                _selected.Clear();
            if (cell != null && !_selected.Contains(cell))
                _selected.Add(cell);
            Invalidate();
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        public void DeselectAll()
        {
            if (_selected.Count == 0)
                return;
            _selected.Clear();
            Invalidate();
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        internal void Unselect(GfxCell cell)
        {
            _selected.Remove(cell);
        }

        /// <summary>The point of the drawing area as a point of the control (scrolled).</summary>
        public Point PointToControl(Point p)
        {
            return new Point(p.X + AutoScrollPosition.X, p.Y + AutoScrollPosition.Y);
        }

        public Rectangle RectangleToControl(Rectangle r)
        {
            return new Rectangle(PointToControl(r.Location), r.Size);
        }

        /// <summary>The point of the control as a point of the drawing area.</summary>
        public Point PointToDrawingArea(Point p)
        {
            return new Point(p.X - AutoScrollPosition.X, p.Y - AutoScrollPosition.Y);
        }

        /// <summary>Paints all cells again.</summary>
        public void Repaint()
        {
            Invalidate();
        }

        /// <summary>The innermost cell at the point of the drawing area; null when none.</summary>
        public GfxCell HitTest(Point p)
        {
            for (int i = _cells.Count - 1; i >= 0; i--)
            {
                GfxCell hit = _cells[i].HitTest(p);
                if (hit != null)
                    return hit;
            }
            return null;
        }

        /// <summary>The size of the drawing area that the cells take (their bounds' union from the origin).</summary>
        public Size ContentSize
        {
            get
            {
                var r = Rectangle.Empty;
                foreach (GfxCell cell in _cells)
                    r = Rectangle.Union(r, cell.AbsoluteBounds);
                return new Size(r.Right, r.Bottom);
            }
        }

        /// <summary>Paints the cells into the graphics, whose origin is the drawing area's.</summary>
        public void PaintCells(Graphics g, Rectangle clip)
        {
            var e = new PaintEventArgs(g, clip);
            foreach (GfxCell cell in _cells)
                cell.Paint(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            AutoScrollMinSize = ContentSize;
            var state = e.Graphics.Save();
            e.Graphics.TranslateTransform(AutoScrollPosition.X, AutoScrollPosition.Y);
            PaintCells(e.Graphics, new Rectangle(PointToDrawingArea(e.ClipRectangle.Location), e.ClipRectangle.Size));
            e.Graphics.Restore(state);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            GfxCell hit = HitTest(PointToDrawingArea(e.Location));
            if (hit == _hovered)
                return;
            _hovered?.RaiseMouseLeave();
            _hovered = hit;
            _hovered?.RaiseMouseEnter();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            _hovered?.RaiseMouseLeave();
            _hovered = null;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            GfxCell hit = HitTest(PointToDrawingArea(e.Location));
            ClickedCell = hit;
            if (hit != null)
                hit.RaiseMouseDown(e);
            if (e.Button == MouseButtons.Left)
            {
                GfxCell selectable = hit;
                while (selectable != null && !selectable.UserCanSelect)
                    selectable = selectable.ParentCell;
                if (selectable != null)
                    SelectCell(selectable, (ModifierKeys & Keys.Control) != 0);
                else
                    DeselectAll();
            }
            CellMouseDown?.Invoke(this, new GfxCellMouseEventArgs(hit, e));
        }
    }
}
