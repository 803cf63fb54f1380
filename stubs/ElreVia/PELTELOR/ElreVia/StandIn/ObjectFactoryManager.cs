// Stand-in of the host (IDE core) type ObjectFactoryManager: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The object factories of the loaded plug-ins: a factory is created by its type guid.</summary>
    internal class ObjectFactoryManager : IObjectFactoryManager
    {
        public IObjectFactory GetFactory(Guid factoryGuid)
        {
            return ComponentManager.Singleton.TryCreateInstance<IObjectFactory>(factoryGuid);
        }
    }
}
