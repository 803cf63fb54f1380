// Plain replacement of TD.SandBar's ToolBar (commercial toolbar suite, not served by any registry): not the real library.
using System;
using System.Windows.Forms;

namespace TD.SandBar
{
    /// <summary>A toolbar docked at the top of its parent, holding button and label items.</summary>
    public class ToolBar : Control
    {
        readonly ToolbarItemBaseCollection _items = new ToolbarItemBaseCollection();

        public ToolBar()
        {
            Dock = DockStyle.Top;
            Height = 25;
        }

        /// <summary>Identifies the toolbar in a saved layout.</summary>
        public Guid Guid { get; set; }

        public ToolbarItemBaseCollection Items
        {
            get { return _items; }
        }

        public ToolBarRenderer Renderer { get; set; }
    }
}
