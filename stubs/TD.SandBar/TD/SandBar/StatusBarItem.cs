// Plain replacement of TD.SandBar's StatusBarItem (commercial toolbar suite, not served by any registry): not the real library.
using System.Drawing;

namespace TD.SandBar
{
    /// <summary>A text field of a status bar, in its colour, at least MinimumSize pixels wide.</summary>
    public class StatusBarItem : ToolbarItemBase
    {
        Color _foreColor = SystemColors.ControlText;

        public Color ForeColor
        {
            get { return _foreColor; }
            set { ChangeShownState(ref _foreColor, value); }
        }

        public int MinimumSize { get; set; }
    }
}
