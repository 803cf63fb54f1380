// Stand-in of the host (IDE core) type MergeFlags: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>What a merger may do; the low 16 bits are options any merger of a combination may offer, the high bits capabilities all of them must have.</summary>
    [Flags]
    public enum MergeFlags
    {
        None = 0
    }
}
