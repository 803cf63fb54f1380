/*
 * Shows the scan model's device list as an editable two-column tree table (name, address), with
 * one root row per device plus a trailing empty row used to type in new devices. Add appends to
 * the device list and inserts the row just before that empty row, so the empty row stays last.
 * RemoveAt deletes from the list and from the rows at the same index, which relies on row order
 * matching list order.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.TestDriverDeviceObject.EditorPages
{
    public class DeviceListModel : AbstractTreeTableModel
    {
        ScanNetworkModel _datamodel;
        public DeviceListModel(ScanNetworkModel datamodel)
        {
            _datamodel = datamodel;

            //add columns
            base.UnderlyingModel.AddColumn("Node Name", System.Windows.Forms.HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
            base.UnderlyingModel.AddColumn("Address", System.Windows.Forms.HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);

            foreach (ScanItem dev in datamodel.Devices)
            {
                DeviceNode newnode = new DeviceNode(dev, this);
                base.UnderlyingModel.AddRootNode(newnode);
            }

            //add empty row, for inserting new device via cell editing
            base.UnderlyingModel.AddRootNode(new EmptyNode(this));
        }

        internal void Add(ScanItem device)
        {
            _datamodel.Devices.Add(device);
            DeviceNode newNode = new DeviceNode(device, this);
            // ChildCount - 1 is the empty row's position, so with 3 devices there are 4 rows and
            // the new row goes in at index 3.
            base.UnderlyingModel.InsertRootNode(base.UnderlyingModel.Sentinel.ChildCount - 1, newNode);
        }

        internal void RemoveAt(int nIndex)
        {
            // An index at or past the device count, such as the empty row's, is ignored and leaves
            // both list and rows unchanged.
            if (nIndex < _datamodel.Devices.Count)
            {
                _datamodel.Devices.RemoveAt(nIndex);
                base.UnderlyingModel.RemoveRootNode(nIndex);
            }
        }
    }

}
