// Stand-in of the host (IDE core) type AccessModeFlags: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>How a node's data is accessed.</summary>
    [Flags]
    public enum AccessModeFlags
    {
        None = 0,
    }
}
