// Stand-in of the host (IDE core) type Connections of the PLCopen XML exchange plug-in: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace ELREVIA.PLCopenXMLCommon
{
    /// <summary>The connections of one input connection point.</summary>
    public class Connections : ConnectionsOrExpression
    {
        readonly List<Connection> _connections;

        public Connections(IEnumerable<Connection> connections)
        {
            _connections = connections == null ? new List<Connection>() : new List<Connection>(connections);
        }

        /// <summary>The connections themselves (the list is the point's own).</summary>
        public override List<Connection> GetInputConnections()
        {
            return _connections;
        }
    }
}
