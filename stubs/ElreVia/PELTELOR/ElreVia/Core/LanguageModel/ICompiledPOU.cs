// Stand-in of the host (IDE core) type ICompiledPOU: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A compiled POU.</summary>
    public interface ICompiledPOU
    {
        /// <summary>Its code, or null when it produced none (the code generator sets it).</summary>
        ICompiledCode CompiledCode { get; set; }

        bool GetFlag(CompiledPOUFlags flag);

        string Name { get; }

        /// <summary>The positions a breakpoint can be set at, or null.</summary>
        IBreakpointList BreakpointList { get; }

        /// <summary>The id of the POU's signature in the compiled application.</summary>
        int SignatureId { get; }

        /// <summary>The bytes of stack the code generator may use for intermediate values.</summary>
        int ScratchSize { get; }

        /// <summary>The body of the POU (a statement, e.g. a sequence).</summary>
        IStatement ParseTree { get; }

        /// <summary>The source position of the statement the breakpoint position of its code stands at, or null.</summary>
        ISourcePosition GetSourcePositionOfBreakpoint(IBreakpoint bp);
    }
}
