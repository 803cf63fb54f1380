/*
 * A leaf row that reads and writes one ScanItem's name (column 0) and address (column 1) directly
 * on that item, so cell edits change the scan data the list model holds. It reports no children
 * and no parent, which makes it a root row. After each successful edit it asks its owning model to
 * raise a change event for its own row.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.TestDriverDeviceObject.EditorPages
{
    public class DeviceNode : ITreeTableNode
    {
        ScanItem _device;
        DeviceListModel _model;
        public DeviceNode(ScanItem device, DeviceListModel model)
        {
            _device = device;
            _model = model;
        }

        #region ITreeTableNode Members

        public int ChildCount
        {
            get { return 0; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            // ChildCount is always 0, so callers must check ChildCount or HasChildren before
            // asking for a child.
            throw new InvalidOperationException("This node doesn't have any children");
        }

        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0: return _device.Name;
                case 1: return _device.Address;
                default: throw new IndexOutOfRangeException();
            }


        }

        public bool HasChildren
        {
            get { return false; }
        }

        public bool IsEditable(int nColumnIndex)
        {
            return true;
        }

        public ITreeTableNode Parent
        {
            get { return null; }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            switch (nColumnIndex)
            {
                // The value must be a string or null; any other type throws an
                // InvalidCastException before the item changes or the model is notified.
                case 0: _device.Name = (string)value; break;
                case 1: _device.Address = (string)value; break;
                default: throw new IndexOutOfRangeException();
            }

            // The row index is looked up on the sentinel at each edit rather than stored, so it
            // stays correct after Add or RemoveAt shifts rows; the null parent matches this node's
            // Parent.
            _model.RaiseChanged(new TreeTableModelEventArgs(null, _model.Sentinel.GetIndex(this), this));
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new InvalidOperationException("This node doesn't have any children");
        }

        #endregion
    }
}
