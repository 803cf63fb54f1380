// Stand-in of the host (IDE core) type IBPManager5: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Breakpoints
{
    /// <summary>Fifth version: a helper that paints breakpoint markers.</summary>
    public interface IBPManager5 : IBPManager
    {
        IBPHelper CreateBreakpointHelper();
    }
}
