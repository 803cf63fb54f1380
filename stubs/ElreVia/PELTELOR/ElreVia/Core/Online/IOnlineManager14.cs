// Stand-in of the host (IDE core) type IOnlineManager14: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineManager14 : IOnlineManager13
    {

        /// <summary>Creates the online device at the address behind the gateway (named, or given by its guid as a string).</summary>
        IOnlineDevice CreateOnlineDevice(string stGateway, IDeviceAddress address, PELTELOR.ElreVia.Core.Device.IDeviceIdentification deviceIdentification, bool bTemporary);

        /// <summary>Raised when the state of an application of a controller changed.</summary>
        event ApplicationStateChangedEventHandler ApplicationStateChanged;
    }
}
