// Plain replacement of TD.SandBar's ButtonItem (commercial toolbar suite, not served by any registry): not the real library.
using System;
using System.Drawing;

namespace TD.SandBar
{
    /// <summary>A button of a toolbar; Activate is raised when it is pressed while enabled.</summary>
    public class ButtonItem : ToolbarItemBase
    {
        public Icon Icon { get; set; }

        public event EventHandler Activate;

        /// <summary>Presses the button: nothing happens while it is disabled.</summary>
        public void PerformActivate()
        {
            if (Enabled)
                Activate?.Invoke(this, EventArgs.Empty);
        }
    }
}
