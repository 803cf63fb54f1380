// Stand-in of the host (IDE core) type ICompiledCode: a plain replacement so the parts compile and run; not the real host.
using System.IO;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The code of a compiled POU: where it is placed in memory (null until placed) and its size in bytes.</summary>
    public interface ICompiledCode
    {
        IDataLocation Location { get; }

        int CodeSize { get; }

        /// <summary>Writes the listing of the code; false when the code kept no listing.</summary>
        bool GenerateDisassembly(TextWriter textwriter);
    }
}
