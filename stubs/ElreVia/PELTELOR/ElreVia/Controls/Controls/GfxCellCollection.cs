// Stand-in of the host (IDE core) type GfxCellCollection: a plain replacement so the parts compile and run; not the real host.
using System.Collections.ObjectModel;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>
    /// The cells of a graphic editor control or of a cell (its sub-cells). A cell added to the collection of a cell
    /// gets that cell as its parent; one added to the collection of a control lies at the control's top.
    /// </summary>
    public class GfxCellCollection : Collection<GfxCell>
    {
        readonly GfxCell _owner;
        readonly GfxControl _control;

        /// <summary>A collection that belongs to no cell or control (e.g. a selection).</summary>
        public GfxCellCollection()
        {
        }

        internal GfxCellCollection(GfxCell owner)
        {
            _owner = owner;
        }

        internal GfxCellCollection(GfxControl control)
        {
            _control = control;
        }

        protected override void InsertItem(int index, GfxCell item)
        {
            base.InsertItem(index, item);
            Attach(item);
        }

        protected override void SetItem(int index, GfxCell item)
        {
            base.SetItem(index, item);
            Attach(item);
        }

        void Attach(GfxCell item)
        {
            if (item == null)
                return;
            if (_owner != null)
                item.ParentCell = _owner;
            else if (_control != null)
            {
                item.ParentCell = null;
                item.OwnerControl = _control;
            }
            _control?.Invalidate();
        }

        protected override void RemoveItem(int index)
        {
            GfxCell item = this[index];
            base.RemoveItem(index);
            if (_control != null && item != null)
                _control.Unselect(item);
            _control?.Invalidate();
        }

        protected override void ClearItems()
        {
            if (_control != null)
                _control.DeselectAll();
            base.ClearItems();
            _control?.Invalidate();
        }
    }
}
