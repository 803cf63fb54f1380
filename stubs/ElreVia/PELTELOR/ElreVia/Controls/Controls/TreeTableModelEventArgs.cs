// Stand-in of the host (IDE core) type TreeTableModelEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>A row of a tree table model that changed, was added or taken away, with its parent (null or the sentinel for a root row) and its index there.</summary>
    public class TreeTableModelEventArgs : EventArgs
    {
        public TreeTableModelEventArgs(ITreeTableNode parentNode, int nIndex, ITreeTableNode node)
        {
            ParentNode = parentNode;
            Index = nIndex;
            Node = node;
        }

        public ITreeTableNode ParentNode { get; }

        public int Index { get; }

        public ITreeTableNode Node { get; }

        /// <summary>The row (another name of <see cref="Node"/>).</summary>
        public ITreeTableNode Child
        {
            get { return Node; }
        }

        /// <summary>The parent of the node (null: a root node).</summary>
        public ITreeTableNode Parent
        {
            get { return ParentNode; }
        }
    }
}
