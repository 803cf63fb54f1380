// Stand-in of the host (IDE core) type IDeviceAddressHandler: a plain replacement so the parts compile and run; not the real host.
using System.Net;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>Makes the device address of a controller reached by IP address and port through a gateway.</summary>
    public interface IDeviceAddressHandler
    {
        IDeviceAddress GetDeviceAddressForIPAddress(IPAddress address, ushort usPort, IGateway gateway);
    }
}
