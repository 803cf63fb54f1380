// Stand-in of the host (IDE core) type AfterDeviceLogoutEventHandler: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>A device was logged out (the older delegate of the online manager's event).</summary>
    public delegate void AfterDeviceLogoutEventHandler(object sender, OnlineEventArgs e);
}
