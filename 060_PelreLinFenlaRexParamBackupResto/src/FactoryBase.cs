/*
 * Finds every plug-in type registered under the full name of IBaseProductT, creates one instance
 * of each at construction, and hands out those cached instances by type. CreateProduct returns the
 * first cached instance assignable to T in dictionary enumeration order. Repeated calls therefore
 * give the same object, and the result is null when nothing matches.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PelreLin.FenlaRex.ParamBackupRestore
{
    internal class FactoryBase<IBaseProductT> : IFactoryBase<IBaseProductT>
    {
        private bool _initialized = false;
        private readonly Dictionary<Guid, IBaseProductT> _productMap = new Dictionary<Guid, IBaseProductT>();

        public FactoryBase()
        {
            Initialize();
        }

        public T CreateProduct<T>() where T : class, IBaseProductT
        {
            foreach (KeyValuePair<Guid, IBaseProductT> pair in _productMap)
            {
                if (pair.Value is T result)
                    return result;
            }
            
            return null;
        }

        private void Initialize()
        {
            if (_initialized)
                return;
            _initialized = true;

            Guid[] partTypes = ComponentManager.Singleton.PlugInCache.GetTypes(typeof(IBaseProductT).FullName, null);
            for (int i = 0; i < partTypes.Length; ++i)
            {
                Guid partType = partTypes[i];
                IBaseProductT instance = ComponentManager.Singleton.CreateInstance<IBaseProductT>(partType);
                // Instances equal to the type's default, such as null for reference types, are
                // left out of the map.
                if (!ReferenceEquals(instance, default(IBaseProductT)) && !instance.Equals(default(IBaseProductT)))
                    _productMap.Add(partType, instance);
            }
        }
    }
}
