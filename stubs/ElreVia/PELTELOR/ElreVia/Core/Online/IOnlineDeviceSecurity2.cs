// Stand-in of the host (IDE core) type IOnlineDeviceSecurity2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>The security settings an online device negotiated with its controller.</summary>
    public interface IOnlineDeviceSecurity2
    {
        /// <summary>The kind of password encryption the controller uses.</summary>
        uint UsedCryptType { get; }

        /// <summary>Raised when another user is logged on to the device.</summary>
        event OnlineEventHandler ActiveOnlineUserChanged;
    }
}
