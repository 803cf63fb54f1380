/*
 * Wraps one gateway as a flat, read-only leaf row of a tree table. Every column shows the
 * gateway's name, and the row reports no children and no parent. Any attempt to edit, reorder or
 * fetch a child throws InvalidOperationException. SelectGatewayForm reads the Gateway property
 * back from the selected row.
 */
using System;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.TestDriverDevices.ConfigPages
{
    class GatewayNode : ITreeTableNode
    {
        IGateway _gateway;

        public GatewayNode(IGateway gateway)
        {
            _gateway = gateway;
        }

        public IGateway Gateway
        {
            get { return _gateway; }
        }

        #region ITreeTableNode Member

        public int ChildCount
        {
            get { return 0; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            // ChildCount is 0, so no index is valid here and every call throws.
            throw new InvalidOperationException();
        }

        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        public object GetValue(int nColumnIndex)
        {
            // The column index is ignored, so a view with several columns would repeat the name in
            // each of them.
            return _gateway.Name;
        }

        public bool HasChildren
        {
            get { return false; }
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public ITreeTableNode Parent
        {
            get { return null; }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            throw new InvalidOperationException();
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new InvalidOperationException();
        }

        #endregion
    }
}
