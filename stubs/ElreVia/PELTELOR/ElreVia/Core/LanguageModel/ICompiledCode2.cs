// Stand-in of the host (IDE core) type ICompiledCode2: a plain replacement so the parts compile and run; not the real host.
using System.IO;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A compiled code whose bytes can be read.</summary>
    public interface ICompiledCode2 : ICompiledCode
    {
        /// <summary>The machine code (a new stream at position 0).</summary>
        Stream GetCode();
    }
}
