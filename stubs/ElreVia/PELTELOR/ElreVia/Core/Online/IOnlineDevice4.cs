// Stand-in of the host (IDE core) type IOnlineDevice4: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>An online device that tells the gateway and device address it is reached through.</summary>
    public interface IOnlineDevice4 : IOnlineDevice3
    {
        /// <summary>The gateway in use (empty when none is set).</summary>
        Guid GetGatewayInUse();

        /// <summary>The address of the device in use (null when none is set).</summary>
        object GetDeviceAddressInUse();
    }
}
