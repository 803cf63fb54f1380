// Stand-in of the host (IDE core) type GatewayNetworkNode of the device communication editor: a plain replacement so the parts run; not the real host.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>A gateway in the network tree of the "select online device" dialog, with the devices found behind it.</summary>
    public class GatewayNetworkNode
    {
        public GatewayNetworkNode(IGateway gateway)
        {
            Gateway = gateway;
        }

        public IGateway Gateway { get; }

        public IList<DeviceNetworkNode> Devices { get; } = new List<DeviceNetworkNode>();
    }
}
