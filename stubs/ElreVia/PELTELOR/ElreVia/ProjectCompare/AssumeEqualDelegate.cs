// Stand-in of the host (IDE core) type AssumeEqualDelegate: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>Tells whether the pair of objects (left and right guid) is taken as equal without comparing it.</summary>
    public delegate bool AssumeEqualDelegate(Guid leftObjectGuid, Guid rightObjectGuid);
}
