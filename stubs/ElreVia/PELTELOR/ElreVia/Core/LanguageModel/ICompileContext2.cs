// Stand-in of the host (IDE core) type ICompileContext2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A compile context that maps code positions back to statements.</summary>
    public interface ICompileContext2 : ICompileContext
    {
        /// <summary>The breakpoint position at a code position (area, offset), with the POU it is in; null when there is none.</summary>
        IBreakpoint FindBreakpointByCodePosition(ushort nArea, uint nOffset, bool bNearest, out ICompiledPOU pou);
    }
}
