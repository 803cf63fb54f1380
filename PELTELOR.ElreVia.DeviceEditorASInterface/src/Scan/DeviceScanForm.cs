// Written for this build: the AS-Interface plug-in's own scan dialog (not shipped): the scan table with its copy button.
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorASInterface.Scan
{
    internal class DeviceScanForm : Form
    {
        readonly Button _copy = new Button { Text = "Copy to project", Dock = DockStyle.Bottom, Enabled = false };

        public DeviceScanForm(ScanControl scanControl)
        {
            scanControl.Dock = DockStyle.Fill;
            Controls.Add(scanControl);
            Controls.Add(_copy);
        }

        /// <summary>The copy button (a single slave chosen).</summary>
        public Button CopyButton { get { return _copy; } }

        public void EnableCopy(bool bEnabled)
        {
            _copy.Enabled = bEnabled;
        }
    }
}
