// Stand-in of the host (IDE core) type BPEventHandler: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Breakpoints
{
    /// <summary>A breakpoint was set, cleared or changed.</summary>
    public delegate void BPEventHandler(object sender, BPEventArgs e);
}
