// Stand-in of the host (IDE core) type TreeTableViewNodeCollection: a plain replacement so the parts compile and run; not the real host.
using System.Collections;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>The rows of a tree table view below one row (or the root rows).</summary>
    public class TreeTableViewNodeCollection : IEnumerable<TreeTableViewNode>
    {
        readonly List<TreeTableViewNode> _nodes = new List<TreeTableViewNode>();

        internal TreeTableViewNodeCollection()
        {
        }

        public int Count
        {
            get { return _nodes.Count; }
        }

        public TreeTableViewNode this[int nIndex]
        {
            get { return _nodes[nIndex]; }
        }

        internal void Add(TreeTableViewNode node)
        {
            _nodes.Add(node);
        }

        internal void Clear()
        {
            _nodes.Clear();
        }

        public IEnumerator<TreeTableViewNode> GetEnumerator()
        {
            return _nodes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
