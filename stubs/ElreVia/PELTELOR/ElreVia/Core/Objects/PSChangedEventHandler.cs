// Stand-in of the host (IDE core) type PSChangedEventHandler: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    public delegate void PSChangedEventHandler(object sender, PSChangedEventArgs e);
}
