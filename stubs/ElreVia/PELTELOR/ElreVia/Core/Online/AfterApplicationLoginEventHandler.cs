// Stand-in of the host (IDE core) type AfterApplicationLoginEventHandler: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>An application was logged in (the older delegate of the online manager's event).</summary>
    public delegate void AfterApplicationLoginEventHandler(object sender, OnlineEventArgs e);
}
