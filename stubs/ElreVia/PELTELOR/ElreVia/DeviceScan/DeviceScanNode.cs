// Stand-in of the host (IDE core) type DeviceScanNode: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceScan
{
    /// <summary>
    /// A row of the scan dialog's trees: one device (<see cref="ItemData"/>). Column 0 is its name, column 1 its device type,
    /// the further columns the values of its additional parameters of the column's name.
    /// </summary>
    public class DeviceScanNode : ITreeTableNode
    {
        readonly List<DeviceScanNode> _children = new List<DeviceScanNode>();
        readonly ITreeTableModel _model;

        public DeviceScanNode(ITreeTableModel model, DeviceScanNode parent, ScannedDevice device)
        {
            _model = model;
            Parent = parent;
            ItemData = device;
        }

        /// <summary>The device the row shows.</summary>
        public ScannedDevice ItemData { get; }

        public ITreeTableNode Parent { get; }

        /// <summary>The model the row belongs to.</summary>
        public ITreeTableModel GetModel()
        {
            return _model;
        }

        internal void AddChild(DeviceScanNode node)
        {
            _children.Add(node);
        }

        public bool HasChildren
        {
            get { return _children.Count > 0; }
        }

        public int ChildCount
        {
            get { return _children.Count; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return _children[nIndex];
        }

        public int GetIndex(ITreeTableNode node)
        {
            return _children.IndexOf(node as DeviceScanNode);
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            DeviceScanNode node = _children[nIndex1];
            _children[nIndex1] = _children[nIndex2];
            _children[nIndex2] = node;
        }

        /// <summary>The value of the device shown in the column (the one of the column's name); null when it has none.</summary>
        DeviceScanAdditionalParameters GetParameter(int nColumnIndex)
        {
            if (_model == null || nColumnIndex < 0 || nColumnIndex >= _model.ColumnCount)
                return null;
            string stColumnName = _model.GetColumn(nColumnIndex).Text;
            return ItemData.AdditionalParams?.Find(p => !p.bHidden && string.Equals(p.stColumnName, stColumnName, StringComparison.OrdinalIgnoreCase));
        }

        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0:
                    return ItemData.DeviceName;
                case 1:
                    return ItemData.DeviceType;
                default:
                    // A device without a value in the column shows nothing there.
                    return GetParameter(nColumnIndex)?.stValue;
            }
        }

        /// <summary>Sets the name (column 0) or the value of a further column, and marks a changed value as edited.</summary>
        public void SetValue(int nColumnIndex, object value)
        {
            if (nColumnIndex == 0)
            {
                ItemData.DeviceName = Convert.ToString(value);
                if (ItemData.OriginDevices != null)
                    ItemData.OriginDevices.DeviceName = ItemData.DeviceName;
            }
            else if (nColumnIndex > 1)
            {
                DeviceScanAdditionalParameters parameter = GetParameter(nColumnIndex);
                if (parameter == null)
                    return;
                string stValue = Convert.ToString(value);
                if (parameter.stValue != stValue)
                {
                    DeviceScanAdditionalInfo info;
                    if (!ItemData.AdditionalInfo.TryGetValue(parameter, out info))
                        ItemData.AdditionalInfo[parameter] = info = new DeviceScanAdditionalInfo();
                    info.bEdited = true;
                }
                parameter.stValue = stValue;
            }
            _model?.RaiseChanged(new TreeTableModelEventArgs(Parent, nColumnIndex, this));
        }

        /// <summary>The name is editable for a device that is not in the project yet; a further value when its parameter says so.</summary>
        public bool IsEditable(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0:
                    return !ItemData.bDeviceError && ItemData.guidConfig == Guid.Empty;
                case 1:
                    return false;
                default:
                    DeviceScanAdditionalParameters parameter = GetParameter(nColumnIndex);
                    return parameter != null && parameter.bEditable;
            }
        }
    }
}
