// Stand-in of the host (IDE core) type CompiledPOU: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// A POU as the stand-in compiler hands it to a code generator: its name and body; it has no signature in
    /// the compiled application (no parameters, no locals) and no scratch space. The generator sets its code.
    /// </summary>
    public class CompiledPOU : ICompiledPOU5, ICompiledPOU4
    {
        readonly CompiledPOUFlags _flags;

        public CompiledPOU(string stName, IStatement parseTree, CompiledPOUFlags flags = CompiledPOUFlags.IsCodePOU)
        {
            Name = stName;
            ParseTree = parseTree;
            _flags = flags;
        }

        public string Name { get; }

        public IStatement ParseTree { get; }

        public bool GetFlag(CompiledPOUFlags flag)
        {
            return (_flags & flag) == flag;
        }

        /// <summary>No signature: -1.</summary>
        public int SignatureId
        {
            get { return -1; }
        }

        public int ScratchSize
        {
            get { return 0; }
        }

        public ICompiledCode CompiledCode { get; set; }

        public int CodeGeneratorStackSize { get; set; }

        /// <summary>The stand-in keeps no breakpoint positions: null.</summary>
        public IBreakpointList BreakpointList
        {
            get { return null; }
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>The stand-in parser keeps no source positions: null.</summary>
        public ISourcePosition GetSourcePositionOfBreakpoint(IBreakpoint bp)
        {
            return null;
        }
    }
}
