// Written for this build (not shipped): the licence manager's button that opens a menu of further functions.
using System.Windows.Forms;

namespace LicenseManager
{
    /// <summary>A button that opens its menu below itself when clicked.</summary>
    public class DropDownButton : Button
    {
        /// <summary>The menu the button opens.</summary>
        public ContextMenuStrip Menu { get; set; }

        /// <summary>Width of the arrow part of the button (drawn as part of the text here).</summary>
        public int SplitWidth { get; set; }

        protected override void OnClick(System.EventArgs e)
        {
            base.OnClick(e);
            Menu?.Show(this, 0, Height);
        }
    }
}
