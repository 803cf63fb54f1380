/*
 * The blank last row of the device table. It shows an empty string in every column. An edit to
 * either cell creates a new ScanItem with just that value and hands it to the model, which inserts
 * it above this row, so the blank row itself never changes.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.TestDriverDeviceObject.EditorPages
{
    public class EmptyNode : ITreeTableNode
    {
        DeviceListModel _model;
        internal EmptyNode(DeviceListModel model)
        {
            _model = model;
        }

        #region ITreeTableNode Members

        public int ChildCount
        {
            get { return 0; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            throw new InvalidOperationException();
        }

        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        public object GetValue(int nColumnIndex)
        {
            return "";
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
            // A fresh item is made on each edit, so typing a name gives a device with no address
            // set yet; the address is then edited on the new row.
            ScanItem newDevice = new ScanItem();
            switch (nColumnIndex)
            {
                case 0: newDevice.Name = (string)value; break;
                case 1: newDevice.Address = (string)value; break;
                // A column past 1 throws here, before Add, so nothing is added to the list.
                default: throw new IndexOutOfRangeException();
            }
            _model.Add(newDevice);

        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion
    }
}
