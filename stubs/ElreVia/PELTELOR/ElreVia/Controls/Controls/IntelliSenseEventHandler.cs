// Stand-in of the host (IDE core) type IntelliSenseEventHandler: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Controls.Controls
{
    public delegate void IntelliSenseEventHandler(object sender, IntelliSenseEventArgs e);
}
