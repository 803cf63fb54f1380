// Stand-in of the host (IDE core) type IOnlineDevice5: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>A controller connection that tells the target's properties (see <see cref="TargetProperties"/>).</summary>
    public interface IOnlineDevice5 : IOnlineDevice3
    {
        bool HasProperty(string stProperty);

        /// <summary>Raised after the device was logged out (disconnected).</summary>
        event OnlineEventHandler AfterDeviceLogout;
    }
}
