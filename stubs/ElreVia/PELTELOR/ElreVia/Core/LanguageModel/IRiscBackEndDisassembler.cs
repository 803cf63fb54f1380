// Stand-in of the host (IDE core) type IRiscBackEndDisassembler: a plain replacement so the parts compile and run; not the real host.
using System.IO;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A back end that lists machine code as assembler text.</summary>
    public interface IRiscBackEndDisassembler
    {
        void DisassembleCodeBuffer(Stream stream, IBreakpointList bpTable, ICompiledPOU cpou, TextWriter tw);
    }
}
