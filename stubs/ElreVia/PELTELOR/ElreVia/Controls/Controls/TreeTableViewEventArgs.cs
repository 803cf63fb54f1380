// Stand-in of the host (IDE core), type TreeTableViewEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Event data naming a row of a tree table view.</summary>
    public class TreeTableViewEventArgs : EventArgs
    {
        public TreeTableViewEventArgs(TreeTableViewNode node)
        {
            Node = node;
        }

        public TreeTableViewNode Node { get; }
    }
}
