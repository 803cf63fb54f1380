// Missing vendor code (ALDARIO.Combivis.Utilities), written for part 091's parameter-list editor: the dialog that asks for a device reference.
using System;
using System.Windows.Forms;

namespace ALDARIO.Combivis.Utilities
{
    /// <summary>Asks for a device reference (0..65535), proposing the one given (none when negative).</summary>
    public class DeviceRefSelectionDialog : Form
    {
        readonly NumericUpDown _reference = new NumericUpDown { Minimum = 0, Maximum = ushort.MaxValue, Dock = DockStyle.Top };

        public DeviceRefSelectionDialog()
        {
            Text = "Device reference";
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
            Controls.Add(_reference);
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>Shows the dialog; on OK the reference chosen, else 0.</summary>
        public DialogResult SelectDeviceReference(out ushort selectedDeviceRef, int proposedDeviceRef)
        {
            if (proposedDeviceRef >= 0)
                _reference.Value = proposedDeviceRef;
            DialogResult result = ShowDialog();
            selectedDeviceRef = result == DialogResult.OK ? (ushort)_reference.Value : (ushort)0;
            return result;
        }
    }
}
