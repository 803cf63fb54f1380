// Stand-in of the host (IDE core) type ObjectFactoryManager: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Linq;
using System.Reflection;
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

        /// <summary>
        /// One instance of each loaded factory class; those that fail to be created are left out. A class that only
        /// derives from another loaded factory class, declaring nothing of its own, is that factory under a second
        /// guid (as the host's device object factory is under the guid the parts create it by): it is listed once.
        /// </summary>
        public IObjectFactory[] Factories
        {
            get
            {
                IObjectFactory[] factories = ComponentManager.Singleton.PlugInCache.GetTypes(typeof(IObjectFactory).FullName)
                    .Select(GetFactory).Where(f => f != null).ToArray();
                return factories.Where(f => !IsSecondGuidOf(f.GetType(), factories)).ToArray();
            }
        }

        static bool IsSecondGuidOf(Type type, IObjectFactory[] factories)
        {
            const BindingFlags DECLARED = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            return factories.Any(f => f.GetType() == type.BaseType) && type.GetMembers(DECLARED).All(m => m is ConstructorInfo);
        }

        public IObjectFactory[] GetFactories(Type objectType)
        {
            return Factories.Where(f => f.ObjectType != null && objectType.IsAssignableFrom(f.ObjectType)).ToArray();
        }
    }
}
