// Stand-in of the host (IDE core) type LocalizationContent: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.ProjectLocalization
{
    /// <summary>What kinds of text a localization collects.</summary>
    [Flags]
    public enum LocalizationContent
    {
        None = 0,
        Comments = 0x1,
        Identifiers = 0x2,
        StringLiterals = 0x4
    }
}
