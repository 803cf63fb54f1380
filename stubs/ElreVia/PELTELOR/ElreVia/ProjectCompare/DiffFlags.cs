// Stand-in of the host (IDE core) type DiffFlags: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>What a comparison ignores.</summary>
    [Flags]
    public enum DiffFlags
    {
        None = 0,
        IgnoreWhitespace = 0x1,
        IgnoreComments = 0x2,
        IgnoreProperties = 0x4
    }
}
