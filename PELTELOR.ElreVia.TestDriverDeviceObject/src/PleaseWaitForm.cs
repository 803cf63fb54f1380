// Missing code of part 261 (not shipped with it), written for this build: the dialog shown while a gateway scans its network;
// the scan closes it (by setting its DialogResult) when it ends.
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TestDriverDeviceObject
{
    internal class PleaseWaitForm : Form
    {
        internal PleaseWaitForm()
        {
            Text = "Scanning";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(240, 60);
            Controls.Add(new Label { Text = "Please wait...", Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
        }
    }
}
