// Stand-in of the host (IDE core) type AfterDeviceLoginEventHandler: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>A device was logged in (the online manager's event; the object guid of the device in the arguments).</summary>
    public delegate void AfterDeviceLoginEventHandler(object sender, OnlineEventArgs e);
}
