// Written for this build: part of 116's own code that was not shipped: the base of the rows of its tables (flat tables: a row has no children).
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Common
{
    public abstract class AlarmObjectTreeTableNode
    {
        public ITreeTableNode Parent
        {
            get { return null; }
        }

        public bool HasChildren
        {
            get { return false; }
        }

        public int ChildCount
        {
            get { return 0; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            throw new System.ArgumentOutOfRangeException("nIndex", "A row of this table has no children.");
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new System.InvalidOperationException("A row of this table has no children.");
        }
    }
}
