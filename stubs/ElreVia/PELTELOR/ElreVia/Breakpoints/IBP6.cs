// Stand-in of the host (IDE core) type IBP6: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Breakpoints
{
    /// <summary>A breakpoint that halts in several instances.</summary>
    public interface IBP6 : IBP2
    {
        IEnumerable<string> InstancePaths { get; }
    }
}
