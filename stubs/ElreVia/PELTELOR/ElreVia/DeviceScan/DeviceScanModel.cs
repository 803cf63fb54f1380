// Stand-in of the host (IDE core) type DeviceScanModel: a plain replacement so the parts compile and run; not the real host.
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceScan
{
    /// <summary>
    /// The model of one of the scan dialog's trees: a row (<see cref="DeviceScanNode"/>) for each device and the devices below it,
    /// with the columns name, device type and the further columns the dialog adds.
    /// </summary>
    public class DeviceScanModel : AbstractTreeTableModel
    {
        public DeviceScanModel()
        {
            GetUnderlyingModel().AddColumn("Name", HorizontalAlignment.Left, MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
            GetUnderlyingModel().AddColumn("Device", HorizontalAlignment.Left, MyLabelTreeTableViewRenderer.NormalString, null, true);
        }

        /// <summary>Shows the devices (and those below them) as the model's rows, instead of the rows it had.</summary>
        public void Fill(LList<ScannedDevice> devices)
        {
            GetUnderlyingModel().ClearRootNodes();
            foreach (ScannedDevice device in devices)
                AddRootNode(device);
        }

        /// <summary>Adds a row for the device (and rows for the devices below it) at the end of the root rows.</summary>
        public DeviceScanNode AddRootNode(ScannedDevice device)
        {
            DeviceScanNode node = CreateNode(null, device);
            GetUnderlyingModel().AddRootNode(node);
            return node;
        }

        /// <summary>Adds a row for the device (and rows for the devices below it) below the row.</summary>
        public DeviceScanNode AddChild(DeviceScanNode parent, ScannedDevice device)
        {
            DeviceScanNode node = CreateNode(parent, device);
            parent.AddChild(node);
            RaiseInserted(new TreeTableModelEventArgs(parent, parent.ChildCount - 1, node));
            return node;
        }

        DeviceScanNode CreateNode(DeviceScanNode parent, ScannedDevice device)
        {
            var node = new DeviceScanNode(this, parent, device);
            foreach (ScannedDevice subDevice in device.subDevices)
                node.AddChild(CreateNode(node, subDevice));
            return node;
        }
    }
}
