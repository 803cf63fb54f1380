// Stand-in of the host (IDE core) type GatewayFlags: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>Where a gateway runs.</summary>
    [Flags]
    public enum GatewayFlags
    {
        None = 0,
        IsServerLocal = 0x1,
        IsGatewayLocal = 0x2,
        // The names 247 uses for the same: a gateway on a virtual server (this machine's), on a virtual router (this program's).
        VirtualServer = IsServerLocal,
        VirtualRouter = IsGatewayLocal,
    }
}
