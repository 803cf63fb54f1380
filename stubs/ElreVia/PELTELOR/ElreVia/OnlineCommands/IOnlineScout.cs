// Stand-in of the host (IDE core) type IOnlineScout: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.OnlineCommands
{
    /// <summary>Finds the controllers reachable through the gateways.</summary>
    public interface IOnlineScout
    {
        /// <summary>Raised when an online operation (login, scout, exit) is detected.</summary>
        event EventHandler<PELTELOR.ElreVia.Core.Online.OnlineEventArgs2> OperationDetected;
    }
}
