// Stand-in of the host (IDE core) type TreeTableModel: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>The columns and root rows of a tree table.</summary>
    public class TreeTableModel
    {
        readonly List<TreeTableColumn> _columns = new List<TreeTableColumn>();
        readonly List<ITreeTableNode> _rootNodes = new List<ITreeTableNode>();

        public void AddColumn(string stText, HorizontalAlignment alignment, ITreeTableViewRenderer renderer, ITreeTableViewEditor editor, bool bResizable)
        {
            _columns.Add(new TreeTableColumn(stText, alignment, renderer, editor, bResizable));
        }

        public void AddRootNode(ITreeTableNode node)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            _rootNodes.Add(node);
        }
    }
}
