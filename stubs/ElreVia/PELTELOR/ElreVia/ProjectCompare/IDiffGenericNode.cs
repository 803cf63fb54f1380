// Stand-in of the host (IDE core) type IDiffGenericNode: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>A node of the tree a generic diff content provider makes of one side of a comparison.</summary>
    public interface IDiffGenericNode
    {
        /// <summary>The node itself (not its children) equals the other.</summary>
        bool EqualsFlat(IDiffGenericNode other);

        /// <summary>The text the diff shows for the node.</summary>
        string GetString();

        IList<IDiffGenericNode> ChildNodes { get; }

        /// <summary>The icon shown before the node's text, or null.</summary>
        System.Drawing.Icon Icon { get; }
    }
}
