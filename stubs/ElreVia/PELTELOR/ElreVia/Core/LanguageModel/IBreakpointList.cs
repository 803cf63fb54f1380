// Stand-in of the host (IDE core) type IBreakpointList: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The positions of a compiled POU a breakpoint can be set at.</summary>
    public interface IBreakpointList
    {
        /// <summary>The breakpoint position of the statement at the source position, or null.</summary>
        IBreakpoint FindBySourcePosition(ISourcePosition position);

        /// <summary>The breakpoint position whose code starts at the offset, or null.</summary>
        IBreakpoint GetByCodePosition(int nCodeOffset);
    }
}
