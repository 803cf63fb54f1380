// Stand-in of the host (IDE core) type ApplicationStateChangedEventHandler: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    public delegate void ApplicationStateChangedEventHandler(object sender, OnlineEventArgs e);
}
