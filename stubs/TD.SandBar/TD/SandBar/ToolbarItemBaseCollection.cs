// Plain replacement of TD.SandBar's ToolbarItemBaseCollection (commercial toolbar suite, not served by any registry): not the real library.
using System;
using System.Collections.ObjectModel;

namespace TD.SandBar
{
    /// <summary>The items of a toolbar, in order; adding or removing one raises Changed.</summary>
    public class ToolbarItemBaseCollection : Collection<ToolbarItemBase>
    {
        internal event EventHandler Changed;

        public void AddRange(ToolbarItemBase[] items)
        {
            foreach (ToolbarItemBase item in items)
                Add(item);
        }

        protected override void InsertItem(int index, ToolbarItemBase item)
        {
            base.InsertItem(index, item);
            Changed?.Invoke(this, EventArgs.Empty);
        }

        protected override void SetItem(int index, ToolbarItemBase item)
        {
            base.SetItem(index, item);
            Changed?.Invoke(this, EventArgs.Empty);
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            Changed?.Invoke(this, EventArgs.Empty);
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }
}
