// Stand-in of the host (IDE core) type ConnectionsOrExpression of the PLCopen XML exchange plug-in: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace ELREVIA.PLCopenXMLCommon
{
    /// <summary>What an input connection point holds: its connections (<see cref="Connections"/>) or an expression (<see cref="Expression"/>).</summary>
    public abstract class ConnectionsOrExpression
    {
        /// <summary>The connections; an expression has none.</summary>
        public abstract List<Connection> GetInputConnections();
    }
}
