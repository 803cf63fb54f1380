// Stand-in of the host (IDE core) type ObjectFactoryManager: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Linq;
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

        /// <summary>One instance of each loaded factory class; those that fail to be created are left out.</summary>
        public IObjectFactory[] Factories
        {
            get
            {
                return ComponentManager.Singleton.PlugInCache.GetTypes(typeof(IObjectFactory).FullName)
                    .Select(GetFactory).Where(f => f != null).ToArray();
            }
        }

        public IObjectFactory[] GetFactories(Type objectType)
        {
            return Factories.Where(f => f.ObjectType != null && objectType.IsAssignableFrom(f.ObjectType)).ToArray();
        }
    }
}
