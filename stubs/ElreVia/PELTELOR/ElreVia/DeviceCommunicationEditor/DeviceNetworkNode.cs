// Stand-in of the host (IDE core) type DeviceNetworkNode of the device communication editor: a plain replacement so the parts run; not the real host.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>A device found behind a gateway, in the network tree of the "select online device" dialog.</summary>
    public class DeviceNetworkNode
    {
        public DeviceNetworkNode(GatewayNetworkNode parent, IDeviceAddress deviceAddress, string stDeviceName)
        {
            Parent = parent;
            DeviceAddress = deviceAddress;
            DeviceName = stDeviceName;
        }

        public GatewayNetworkNode Parent { get; }

        public IDeviceAddress DeviceAddress { get; }

        public string DeviceName { get; }

        /// <summary>Fills the dialog's property table of the device (name, address, gateway).</summary>
        public void FillPropertyTable(IDictionary<string, string> dictionary)
        {
            dictionary["Device name"] = DeviceName;
            dictionary["Device address"] = DeviceAddress == null ? string.Empty : DeviceAddress.ToString();
            dictionary["Gateway"] = Parent.Gateway.Name;
        }
    }
}
