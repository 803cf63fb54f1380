// Stand-in of the host (IDE core) type ISVInterceptionProvider: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ISVInterceptionProvider
    {
        /// <summary>Raised before structured-view nodes are pasted.</summary>
        event EventHandler<SVNodesPastingEventArgs> SVNodesPastingInterception;
    }
}
