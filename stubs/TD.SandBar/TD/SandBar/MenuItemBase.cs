// Plain replacement of TD.SandBar's MenuItemBase (commercial toolbar suite, not served by any registry): not the real library.
using System;

namespace TD.SandBar
{
    /// <summary>A menu entry that may hold sub-entries; before its sub-entries pop up it raises BeforePopup.</summary>
    public abstract class MenuItemBase : ToolbarItemBase
    {
        public delegate void BeforePopupEventHandler(object sender, MenuPopupEventArgs e);

        readonly ToolbarItemBaseCollection _items = new ToolbarItemBaseCollection();

        public ToolbarItemBaseCollection Items
        {
            get { return _items; }
        }

        public event BeforePopupEventHandler BeforePopup;

        public event EventHandler Activate;

        /// <summary>Raises BeforePopup (the sub-entries are about to show).</summary>
        public void PerformBeforePopup()
        {
            BeforePopup?.Invoke(this, new MenuPopupEventArgs());
        }

        /// <summary>Runs the entry as if it were clicked (an entry that is not enabled does nothing).</summary>
        public void PerformActivate()
        {
            if (Enabled)
                Activate?.Invoke(this, EventArgs.Empty);
        }
    }
}
