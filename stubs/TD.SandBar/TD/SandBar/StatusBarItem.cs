// Plain replacement of TD.SandBar's StatusBarItem (commercial toolbar suite, not served by any registry): not the real library.
using System.Drawing;

namespace TD.SandBar
{
    /// <summary>A text field of a status bar, in its colour, at least MinimumSize pixels wide.</summary>
    public class StatusBarItem : ToolbarItemBase
    {
        public Color ForeColor { get; set; } = SystemColors.ControlText;

        public int MinimumSize { get; set; }
    }
}
