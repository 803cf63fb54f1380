// Stand-in of the host (IDE core) type CreateSystemInstancesCallback: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Components
{
    /// <summary>Progress callback of <see cref="ComponentManager.CreateSystemInstances"/>.</summary>
    public delegate void CreateSystemInstancesCallback(PlugInName name, Guid typeGuid, int nCurrentType, int nTotalTypes);
}
