// Stand-in of the host (IDE core) type ICompiledPOU: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A compiled POU.</summary>
    public interface ICompiledPOU
    {
        /// <summary>Its code, or null when it produced none.</summary>
        ICompiledCode CompiledCode { get; }

        bool GetFlag(CompiledPOUFlags flag);

        string Name { get; }

        /// <summary>The positions a breakpoint can be set at, or null.</summary>
        IBreakpointList BreakpointList { get; }
    }
}
