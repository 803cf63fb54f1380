// Plain replacement of TD.SandBar's ButtonItem (commercial toolbar suite, not served by any registry): not the real library.
using System;
using System.Drawing;

namespace TD.SandBar
{
    /// <summary>A button of a toolbar; Activate is raised when it is pressed while enabled.</summary>
    public class ButtonItem : ToolbarItemBase
    {
        Icon _icon;
        bool _bChecked;

        public Icon Icon
        {
            get { return _icon; }
            set { ChangeShownState(ref _icon, value); }
        }

        public event EventHandler Activate;

        /// <summary>The button shows as pressed.</summary>
        public bool Checked
        {
            get { return _bChecked; }
            set { ChangeShownState(ref _bChecked, value); }
        }

        /// <summary>With Toggle, pressing the button flips Checked before Activate is raised.</summary>
        public AutoToggleType AutoToggle { get; set; }

        /// <summary>Presses the button: nothing happens while it is disabled.</summary>
        public void PerformActivate()
        {
            if (!Enabled)
                return;
            if (AutoToggle == AutoToggleType.Toggle)
                Checked = !Checked;
            Activate?.Invoke(this, EventArgs.Empty);
        }
    }
}
