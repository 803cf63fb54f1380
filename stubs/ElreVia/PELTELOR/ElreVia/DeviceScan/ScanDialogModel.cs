// Stand-in of the host (IDE core) type ScanDialogModel: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceScan
{
    /// <summary>What the scan dialog's buttons act on: the devices of the rows selected in the tree of the project's devices.</summary>
    public class ScanDialogModel
    {
        /// <summary>The devices of the selected rows of the project's devices, in the order selected.</summary>
        public LList<ScannedDevice> SelectedConfiguredDevices { get; } = new LList<ScannedDevice>();

        /// <summary>Takes the devices of the rows now selected in the tree (of the project's devices).</summary>
        public void UpdateSelectedConfiguredNodes(TreeTableView configuredDevices)
        {
            SelectedConfiguredDevices.Clear();
            if (configuredDevices == null)
                return;
            foreach (TreeTableViewNode node in configuredDevices.SelectedNodes)
            {
                var modelNode = configuredDevices.GetModelNode(node) as DeviceScanNode;
                if (modelNode != null)
                    SelectedConfiguredDevices.Add(modelNode.ItemData);
            }
        }
    }
}
