// Stand-in of the host (IDE core) type IBreakpoint: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A breakpoint set on a node.</summary>
    public interface IBreakpoint
    {
        /// <summary>The statement the breakpoint stands at.</summary>
        ISourcePosition Position { get; }

        /// <summary>Notes a code offset that can follow the position's first instruction (for stepping).</summary>
        void AddAssemblySuccessor(int nCodeOffset);
    }
}
