// Stand-in of the host (IDE core) type Proc0: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>A procedure without arguments.</summary>
    public delegate void Proc0();
}
