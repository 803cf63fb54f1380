// Missing vendor code (ALDARIO.Combivis.Controls), written for part 091: a button that opens a menu.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ALDARIO.Combivis.Controls
{
    /// <summary>A button with a menu (<see cref="SplitMenuStrip"/>): a click opens the menu when <see cref="OpenOnClick"/> is set, else it clicks.</summary>
    public class SplitButton : Button
    {
        public ContextMenuStrip SplitMenuStrip { get; set; }

        public bool OpenOnClick { get; set; }

        protected override void OnClick(EventArgs e)
        {
            if (OpenOnClick && SplitMenuStrip != null)
            {
                SplitMenuStrip.Show(this, new Point(0, Height));
                return;
            }
            base.OnClick(e);
        }
    }
}
