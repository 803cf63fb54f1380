// Stand-in of the host (IDE core), type TreeTableViewEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Event data naming a row of a tree table view.</summary>
    public class TreeTableViewEventArgs : System.ComponentModel.CancelEventArgs
    {
        public TreeTableViewEventArgs(TreeTableViewNode node)
        {
            Node = node;
        }

        public TreeTableViewEventArgs(TreeTableViewNode node, TreeTableViewAction action)
            : this(node)
        {
            Action = action;
        }

        public TreeTableViewNode Node { get; }

        /// <summary>What happened to the node (Unknown when the event says nothing of it).</summary>
        public TreeTableViewAction Action { get; }
    }
}
