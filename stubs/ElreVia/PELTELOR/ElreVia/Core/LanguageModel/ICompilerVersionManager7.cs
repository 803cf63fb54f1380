// Stand-in of the host (IDE core) type ICompilerVersionManager7: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A later version of the compiler version manager.</summary>
    public interface ICompilerVersionManager7 : ICompilerVersionManager6
    {
        /// <summary>Makes the projects use exactly this compiler version.</summary>
        void SetCompilerVersionExact(Version version);
    }
}
