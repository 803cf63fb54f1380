// Stand-in of the host (IDE core) type GfxCell: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>
    /// A cell of a graphic editor control (<see cref="GfxControl"/>): a rectangle at a location relative to its parent
    /// cell (or to the control's drawing area at the top) that paints itself in three layers and holds sub-cells.
    /// </summary>
    public abstract class GfxCell
    {
        GfxCellCollection _cells;
        Point _location;
        Size _size;

        protected GfxCell()
        {
            Visible = true;
        }

        /// <summary>The sub-cells (their locations are relative to this cell).</summary>
        public GfxCellCollection Cells
        {
            get { return _cells ?? (_cells = new GfxCellCollection(this)); }
        }

        /// <summary>The cell this one is a sub-cell of; null at the top of the control.</summary>
        public GfxCell ParentCell { get; internal set; }

        internal GfxControl OwnerControl { get; set; }

        /// <summary>The topmost cell this one is (a sub-cell of); itself at the top.</summary>
        public GfxCell TopLevelParent
        {
            get
            {
                GfxCell cell = this;
                while (cell.ParentCell != null)
                    cell = cell.ParentCell;
                return cell;
            }
        }

        /// <summary>Data the editor keeps with the cell.</summary>
        public object Tag { get; set; }

        /// <summary>The control that shows the cell (the one its topmost parent was added to); null when none.</summary>
        public GfxControl Control
        {
            get
            {
                GfxCell top = this;
                while (top.ParentCell != null)
                    top = top.ParentCell;
                return top.OwnerControl;
            }
        }

        public GfxCellAttributes Attributes { get; set; }

        public Point Location
        {
            get { return _location; }
            set { _location = value; Control?.Invalidate(); }
        }

        public Size Size
        {
            get { return _size; }
            set { _size = value; Control?.Invalidate(); }
        }

        public Rectangle Bounds
        {
            get { return new Rectangle(_location, _size); }
            set { _location = value.Location; _size = value.Size; Control?.Invalidate(); }
        }

        /// <summary>The area the cell draws on, in its own coordinates.</summary>
        public virtual Rectangle DisplayRectangle
        {
            get { return new Rectangle(Point.Empty, _size); }
        }

        public virtual Size PreferredSize
        {
            get { return _size; }
        }

        public virtual bool UserCanMove
        {
            get { return false; }
        }

        public virtual bool UserCanResize
        {
            get { return false; }
        }

        public virtual bool UserCanSelect
        {
            get { return false; }
        }

        public bool Visible { get; set; }

        /// <summary>Whether the control has the cell selected.</summary>
        public bool Selected
        {
            get { GfxControl control = Control; return control != null && control.SelectedCells.Contains(this); }
        }

        /// <summary>The location in the control's drawing area (the parents' locations added).</summary>
        public Point AbsoluteLocation
        {
            get
            {
                Point p = _location;
                for (GfxCell parent = ParentCell; parent != null; parent = parent.ParentCell)
                    p.Offset(parent._location);
                return p;
            }
        }

        public Rectangle AbsoluteBounds
        {
            get { return new Rectangle(AbsoluteLocation, _size); }
        }

        /// <summary>Paints the cell again (its control redraws).</summary>
        public void Refresh()
        {
            Control?.Invalidate();
        }

        /// <summary>Paints the cell's layers, its sub-cells between its cell and its top layer (the graphics are the drawing area's).</summary>
        internal void Paint(PaintEventArgs e)
        {
            if (!Visible)
                return;
            OnPaintBelowCellLayer(e);
            OnPaintCellLayer(e);
            if (_cells != null)
                foreach (GfxCell cell in _cells)
                    cell.Paint(e);
            OnPaintAboveCellLayer(e);
        }

        /// <summary>The innermost visible cell (this or a sub-cell) at the point of the drawing area; null when none.</summary>
        internal GfxCell HitTest(Point p)
        {
            if (!Visible)
                return null;
            if (_cells != null)
                for (int i = _cells.Count - 1; i >= 0; i--)
                {
                    GfxCell hit = _cells[i].HitTest(p);
                    if (hit != null)
                        return hit;
                }
            return AbsoluteBounds.Contains(p) ? this : null;
        }

        internal void RaiseMouseEnter() { OnMouseEnter(EventArgs.Empty); }

        internal void RaiseMouseLeave() { OnMouseLeave(EventArgs.Empty); }

        internal void RaiseMouseDown(MouseEventArgs e) { OnMouseDown(e); }

        protected virtual void OnPaintBelowCellLayer(PaintEventArgs e)
        {
        }

        protected virtual void OnPaintCellLayer(PaintEventArgs e)
        {
        }

        protected virtual void OnPaintAboveCellLayer(PaintEventArgs e)
        {
        }

        protected virtual void OnMouseEnter(EventArgs e)
        {
        }

        protected virtual void OnMouseLeave(EventArgs e)
        {
        }

        protected virtual void OnMouseDown(MouseEventArgs e)
        {
        }
    }
}
