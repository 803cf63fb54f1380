// Stand-in of the host (IDE core) type OnlineEventHandler: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    public delegate void OnlineEventHandler(object sender, OnlineEventArgs e);
}
