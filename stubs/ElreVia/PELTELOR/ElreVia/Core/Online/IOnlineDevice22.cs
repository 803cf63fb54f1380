// Stand-in of the host (IDE core) type IOnlineDevice22: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>The newest face of an online device that the family's file helpers use; like the host's, it is also an IOnlineDevice16 (060 hands it to the PLC shell executors). (Members are added as parts need them.)</summary>
    public interface IOnlineDevice22 : IOnlineDevice17, IOnlineDevice16
    {

        /// <summary>The device address the device is connected with (an IDeviceAddress); null while not connected.</summary>
        object GetDeviceAddressInUse();
    }
}
