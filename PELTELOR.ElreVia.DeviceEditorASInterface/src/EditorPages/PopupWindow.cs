// Written for this build: the AS-Interface plug-in's own popup (not shipped): shows a control below a button, closes on a pick or a click outside.
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorASInterface.EditorPages
{
    internal class PopupWindow : ToolStripDropDown
    {
        public PopupWindow(Control content)
        {
            AutoSize = true;
            Padding = Padding.Empty;
            Margin = Padding.Empty;
            var host = new ToolStripControlHost(content) { AutoSize = true, Padding = Padding.Empty, Margin = Padding.Empty };
            Items.Add(host);
        }
    }
}
