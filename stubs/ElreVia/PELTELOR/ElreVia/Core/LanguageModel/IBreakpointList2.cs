// Stand-in of the host (IDE core) type IBreakpointList2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A later version of the breakpoint positions of a compiled POU.</summary>
    public interface IBreakpointList2 : IBreakpointList
    {
    }
}
