// Stand-in of the host (IDE core) type ICompilerVersionManager5: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A later version of the compiler version manager.</summary>
    public interface ICompilerVersionManager5 : ICompilerVersionManager4
    {
        /// <summary>The installed compiler versions that the OEM customization allows and that no newer one replaces.</summary>
        IEnumerable<Version> AvailableCompilerVersionsOEMFilteredNotReplaced { get; }
    }
}
