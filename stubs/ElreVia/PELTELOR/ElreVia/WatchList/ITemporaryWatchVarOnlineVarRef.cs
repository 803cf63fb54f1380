// Stand-in of the host (IDE core) type ITemporaryWatchVarOnlineVarRef: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.WatchList
{
    /// <summary>A monitored temporary watch variable.</summary>
    public interface ITemporaryWatchVarOnlineVarRef : IOnlineVarRef
    {
        void Initialize(Guid applicationGuid, IDynamicInterfaceInstanceWatchVarDescription description);
    }
}
