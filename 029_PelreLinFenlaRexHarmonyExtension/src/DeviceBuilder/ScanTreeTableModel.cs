/*
 * Wraps an ITreeTableModel and forwards node creation and view lookup to it. Inserted raises the
 * model's insert notification while the view is inside a BeginUpdate/EndUpdate pair.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceScan;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Common;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Interfaces;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.DeviceBuilder
{
    public class ScanTreeTableModel : IScanTreeTableModel
    {
        public ScanTreeTableModel(ITreeTableModel model)
        {
            Model = model;
        }

        public ITreeTableModel Model { get; }

        public ITreeTableNode AddChild(IScannedDevice scannedDevice, ITreeTableNode parentNode)
        {
            return Model.AddChild(scannedDevice, parentNode);
        }

        public ITreeTableNode AddRootNode(IScannedDevice scannedDevice)
        {
            return Model.AddRootNode(scannedDevice);
        }

        public TreeTableView GetView()
        {
            return Model.GetView();
        }

        /// <summary>
        /// The child must already belong to parentNode, because its event index comes from
        /// parentNode.GetIndex(childNode).
        /// </summary>
        public void Inserted(ITreeTableNode parentNode, ITreeTableNode childNode)
        {
            var view = Model.GetView();

            try
            {
                view.BeginUpdate();

                Model.RaiseInserted(new TreeTableModelEventArgs(parentNode, parentNode.GetIndex(childNode), childNode));
            }
            finally
            {
                // Kept in finally so the view is not left in update mode if raising the event
                // throws.
                view.EndUpdate();
            }
        }
    }
}
