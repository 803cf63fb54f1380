// Stand-in of the host (IDE core) type ITopologyModel: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ELREVIA.TopologyEditor
{
    /// <summary>The nodes and connections the generic topology editor shows.</summary>
    public interface ITopologyModel
    {
        ITopologyNode RootNode { get; set; }
        IList<ITopologyNode> Nodes { get; }
        IList<ITopologyConnection> Connections { get; }
    }
}
