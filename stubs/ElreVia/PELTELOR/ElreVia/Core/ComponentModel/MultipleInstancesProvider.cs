// Stand-in of the host (IDE core) type MultipleInstancesProvider: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.ComponentModel
{
    /// <summary>The provider the component model injects for InjectMultipleInstances.</summary>
    internal class MultipleInstancesProvider<T> : IMultipleInstancesProvider<T>, ISharedMultipleInstancesProvider<T>
    {
        public IEnumerable<Guid> TypeGuids
        {
            get
            {
                ComponentManager.Singleton.EnsurePlugInCache();
                return ComponentManager.Singleton.PlugInCache.GetTypes(typeof(T).FullName);
            }
        }

        public IEnumerable<T> Create()
        {
            return TypeGuids.Select(g => (T)ComponentModel.Singleton.CreateNew(ComponentManager.Singleton.PlugInCache.GetPlugInType(g))).ToList();
        }

        public T CreateFirst()
        {
            Guid guid = TypeGuids.FirstOrDefault();
            return guid == Guid.Empty ? default(T) : (T)ComponentModel.Singleton.CreateNew(ComponentManager.Singleton.PlugInCache.GetPlugInType(guid));
        }

        public IEnumerable<T> Value
        {
            get { return TypeGuids.Select(g => (T)ComponentModel.Singleton.GetShared(ComponentManager.Singleton.PlugInCache.GetPlugInType(g))).ToList(); }
        }
    }
}
