// Stand-in of the host (IDE core) type CustomToolStrip of the main window: a plain replacement so the parts compile and run; not the real host.
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Frame
{
    /// <summary>
    /// The main window's toolbar. As a message filter it brings itself up to the active view when the left mouse button
    /// is pressed on it (before the click runs a command); it filters no message.
    /// </summary>
    public class CustomToolStrip : ToolStrip, IMessageFilter
    {
        const int WM_LBUTTONDOWN = 0x0201;

        public CustomToolStrip()
        {
            ToolbarHandler = new ToolbarHandler();
        }

        ToolbarHandler ToolbarHandler { get; }

        public bool PreFilterMessage(ref Message m)
        {
            if (m.Msg == WM_LBUTTONDOWN && IsHandleCreated && Control.FromChildHandle(m.HWnd) == this)
                ToolbarHandler.Update();
            return false;
        }
    }
}
