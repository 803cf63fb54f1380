// Stand-in of the host (IDE core) type ITopologyConnector: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.Drawing;

namespace PELTELOR.ELREVIA.TopologyEditor
{
    /// <summary>A connector (e.g. a port) of a node, named by its URI.</summary>
    public interface ITopologyConnector
    {
        Direction Direction { get; set; }
        ConnctorType ConnectorType { get; set; }
        RectangleF RelRect { get; set; }
        string Uri { get; set; }
        IDictionary<string, string> Properties { get; }
        string InterfaceName { get; set; }
        InterfaceRole InterfaceRole { get; set; }
    }
}
