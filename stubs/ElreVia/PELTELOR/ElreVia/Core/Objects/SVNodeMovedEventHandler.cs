// Stand-in of the host (IDE core) type SVNodeMovedEventHandler: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    public delegate void SVNodeMovedEventHandler(object sender, SVNodeMovedEventArgs e);
}
