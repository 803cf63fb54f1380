// Stand-in of the host (IDE core) type CrossReferenceMatchType: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    /// <summary>How a found name must match the searched one (combinable).</summary>
    [Flags]
    public enum CrossReferenceMatchType
    {
        None = 0,
        /// <summary>The whole name matches.</summary>
        ExactMatch = 0x1,
        /// <summary>The found name begins with the searched one.</summary>
        BeginsWith = 0x2,
        /// <summary>The whole name matches (the name 202 uses).</summary>
        Full = ExactMatch,
        /// <summary>The whole name matches (the name 119 uses).</summary>
        Exact = ExactMatch,
        /// <summary>A reference whose name a rename would make conflict with another, renamed with it (added for this build, for 119).</summary>
        GetConflictRenamed = 0x4
    }
}
