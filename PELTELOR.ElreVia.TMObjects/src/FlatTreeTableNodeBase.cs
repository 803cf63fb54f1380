// Written for this build: the base of the older object driver's list nodes (not shipped with 266): a node without
// children, read-only unless a node overrides it (as 252's ObjectFactoriesModel declares its own).
using System;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.TMObjects
{
    internal abstract class FlatTreeTableNodeBase : ITreeTableNode
    {
        public abstract object GetValue(int nColumnIndex);

        public int ChildCount
        {
            get { return 0; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }

        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        public bool HasChildren
        {
            get { return false; }
        }

        public virtual bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public ITreeTableNode Parent
        {
            get { return null; }
        }

        public virtual void SetValue(int nColumnIndex, object value)
        {
            throw new InvalidOperationException("This node is read-only.");
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new InvalidOperationException("This node has no children.");
        }
    }
}
