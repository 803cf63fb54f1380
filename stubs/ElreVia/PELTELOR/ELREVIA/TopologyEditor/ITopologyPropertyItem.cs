// Stand-in of the host (IDE core) type ITopologyPropertyItem: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace PELTELOR.ELREVIA.TopologyEditor
{
    /// <summary>A named value of a node's property, with its children.</summary>
    public interface ITopologyPropertyItem
    {
        TopologyPropertyViewAccess Access { get; set; }
        IList<ITopologyPropertyItem> Children { get; }
        string Name { get; set; }
        string Description { get; set; }
        object DataObject { get; set; }
        string Category { get; set; }
        TopologyPropertyType Type { get; set; }
        Regex Regex { get; set; }
    }
}
