// Stand-in of the host (IDE core) type ProjectSourceFlags: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>How a project made from a project source keeps the source's objects.</summary>
    [Flags]
    public enum ProjectSourceFlags
    {
        None = 0,
        TemporaryCache = 0x1,
        PersistentCache = 0x2
    }
}
