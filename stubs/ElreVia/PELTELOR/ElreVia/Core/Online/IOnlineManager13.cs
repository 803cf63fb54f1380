// Stand-in of the host (IDE core) type IOnlineManager13: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineManager13 : IOnlineManager10
    {

        /// <summary>Raised after a device was logged out (disconnected).</summary>
        event OnlineEventHandler AfterDeviceLogout;

        /// <summary>Raised before an application is logged out.</summary>
        event OnlineCancelEventHandler BeforeApplicationLogout;

        /// <summary>Raised when the operating state of a device or application changed.</summary>
        event OperatingStateChangedEventHandler OperatingStateChanged;
    }
}
