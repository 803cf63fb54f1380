// Stand-in of the host (IDE core) type OnlineManagerGateways: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>The gateways of the online manager as callers reach them on IOnlineManager (extension members: the interface keeps its older events).</summary>
    public static class OnlineManagerGateways
    {
        /// <summary>The configured gateway with the guid; null when none.</summary>
        public static IGateway GetGateway(this IOnlineManager onlineMgr, Guid gatewayGuid)
        {
            return (onlineMgr as IOnlineManager3)?.GetGateway(gatewayGuid);
        }
    }
}
