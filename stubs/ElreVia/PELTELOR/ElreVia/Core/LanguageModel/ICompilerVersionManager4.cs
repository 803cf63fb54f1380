// Stand-in of the host (IDE core) type ICompilerVersionManager4: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A later version of the compiler version manager.</summary>
    public interface ICompilerVersionManager4 : ICompilerVersionManager
    {
        /// <summary>The compiler version the project is compiled with.</summary>
        Version CompilerVersionToUse(int nProjectHandle);
    }
}
