// Stand-in of the host (IDE core) type ITopologyConnection: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ELREVIA.TopologyEditor
{
    /// <summary>A connection between two connectors, named by their URIs.</summary>
    public interface ITopologyConnection
    {
        string SourceConnectorUri { get; set; }
        string DestConnectorUri { get; set; }
        TopologyConnectionState State { get; set; }
        string Uri { get; set; }
        IDictionary<string, string> Properties { get; }
        string Type { get; set; }
        TopologyOrigin TopologyOrigin { get; set; }
        TopologyMatch TopologyMatch { get; set; }
        IList<ITopologyConnection> SubConnections { get; set; }
    }
}
