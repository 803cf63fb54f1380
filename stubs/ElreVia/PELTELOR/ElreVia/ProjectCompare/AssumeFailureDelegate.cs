// Stand-in of the host (IDE core) type AssumeFailureDelegate: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>The reasons why the pair of objects (left and right guid, Guid.Empty for a missing side) can't be compared, or null.</summary>
    public delegate IEnumerable<Exception> AssumeFailureDelegate(Guid leftObjectGuid, Guid rightObjectGuid);
}
