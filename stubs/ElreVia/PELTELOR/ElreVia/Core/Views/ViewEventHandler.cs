// Stand-in of the host (IDE core) type ViewEventHandler: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Views
{
    public delegate void ViewEventHandler(object sender, ViewEventArgs e);
}
