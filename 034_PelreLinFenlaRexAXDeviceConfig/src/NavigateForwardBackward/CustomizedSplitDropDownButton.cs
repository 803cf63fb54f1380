/*
 * Split button that stands in for an existing drop-down button and forwards its clicks to private
 * handlers of the tool strip that hosts it. The constructor copies the original's image, tag,
 * tooltip and owner, and fetches the strip's private ToolbarHandler object once by reflection.
 * Pressing the main button later invokes that handler's OnActivate, and opening the list invokes
 * its OnBeforePopupListCommand, each with this button and the event args. When a lookup finds no
 * method, only the base behaviour runs.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PelreLin.FenlaRex.CommonUtilities;

namespace PelreLin.FenlaRex.AXDeviceConfig.NavigateForwardBackward
{
    internal class CustomizedSplitDropDownButton : ToolStripSplitButton
    {
        /// <summary>
        /// Taken from the strip the original button sits on when this object is built, so it stays
        /// tied to that strip.
        /// </summary>
        private readonly object toolstriphandler;
        public CustomizedSplitDropDownButton(ToolStripDropDownButton originalbutton)
        {
            Image = originalbutton.Image;
            Tag = originalbutton.Tag;
            ToolTipText = originalbutton.ToolTipText;
            var toolstrip = originalbutton.GetCurrentParent();
            toolstriphandler = Reflection.GetPrivateProperty(toolstrip, "ToolbarHandler");
            Owner = originalbutton.Owner;
        }

        protected override void OnButtonClick(EventArgs e)
        {
            var methodInfo = Reflection.GetPrivateMethodInfo(toolstriphandler, "OnActivate");
            if (methodInfo != null)
            {
                var arguments = new object[] { this, e };
                methodInfo.Invoke(toolstriphandler, arguments);
            }
            base.OnClick(e);
        }

        protected override void OnDropDownShow(EventArgs e)
        {
            var methodInfo = Reflection.GetPrivateMethodInfo(toolstriphandler, "OnBeforePopupListCommand");
            if (methodInfo != null)
            {
                var arguments = new object[] { this, e };
                methodInfo.Invoke(toolstriphandler, arguments);
            }
            base.OnDropDownShow(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // A left press on the arrow while the list is open closes the list instead of passing
            // the press to the base class, so the arrow works as a toggle.
            if (DropDownButtonBounds.Contains(e.Location) && e.Button == MouseButtons.Left && DropDown.Visible)
            {
                HideDropDown();
            }
            else
            {
                base.OnMouseDown(e);
            }
        }
    }
}
