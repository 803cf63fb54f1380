// Stand-in of the host (IDE core) type NodeExpansionHelper: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Controls.Controls.Utilities
{
    /// <summary>
    /// Keeps which nodes of a tree table view are expanded over a refill: an expanded node is
    /// described by the labels (IExpansionPreservableTreeTableNode.NodeLabel) of the nodes from its
    /// root down to it, joined by a separator.
    /// </summary>
    public class NodeExpansionHelper
    {
        const char SEPARATOR = '\u001F';

        public static NodeExpansionHelper Instance { get; } = new NodeExpansionHelper();

        NodeExpansionHelper()
        {
        }

        /// <summary>The descriptions of the expanded nodes whose label path is known.</summary>
        public IEnumerable<string> GetExpandedNodes(TreeTableView view)
        {
            var result = new List<string>();
            Collect(view, view.Nodes, new List<string>(), result);
            return result;
        }

        public ICollection<ExpandedModelNodeDescription> CreateExpandedModelNodeDescriptionInstances(IEnumerable<string> expandedNodes)
        {
            return expandedNodes.Select(d => new ExpandedModelNodeDescription(d.Split(SEPARATOR))).ToList();
        }

        /// <summary>Expands the nodes that the descriptions name; others are left as they are.</summary>
        public void ExpandNodes(TreeTableView view, ICollection<ExpandedModelNodeDescription> expandedNodes)
        {
            foreach (ExpandedModelNodeDescription description in expandedNodes)
            {
                TreeTableViewNodeCollection nodes = view.Nodes;
                TreeTableViewNode node = null;
                foreach (string stLabel in description.LabelPath)
                {
                    node = nodes.Cast<TreeTableViewNode>().FirstOrDefault(n => Label(view, n) == stLabel);
                    if (node == null)
                        break;
                    nodes = node.Nodes;
                }
                if (node != null)
                    node.Expanded = true;
            }
        }

        static string Label(TreeTableView view, TreeTableViewNode node)
        {
            var preservable = view.GetModelNode(node) as IExpansionPreservableTreeTableNode;
            return preservable != null && preservable.Ready ? preservable.NodeLabel : null;
        }

        static void Collect(TreeTableView view, TreeTableViewNodeCollection nodes, List<string> path, List<string> result)
        {
            foreach (TreeTableViewNode node in nodes)
            {
                string stLabel = Label(view, node);
                if (stLabel == null)
                    continue;
                path.Add(stLabel);
                if (node.Expanded)
                    result.Add(string.Join(SEPARATOR.ToString(), path));
                Collect(view, node.Nodes, path, result);
                path.RemoveAt(path.Count - 1);
            }
        }
    }
}
