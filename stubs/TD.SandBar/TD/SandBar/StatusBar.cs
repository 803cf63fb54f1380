// Plain replacement of TD.SandBar's StatusBar (commercial toolbar suite, not served by any registry): not the real library.
using System.Windows.Forms;

namespace TD.SandBar
{
    /// <summary>A status bar: a toolbar docked at the bottom of its parent, holding status bar items.</summary>
    public class StatusBar : ToolBar
    {
        public StatusBar()
        {
            Dock = DockStyle.Bottom;
            Height = 22;
        }

        /// <summary>The form whose state the bar shows (none: the bar shows only its items).</summary>
        public Form OwnerForm { get; set; }
    }
}
