/*
 * Builds a process-wide registry of DDF wrappers and serves them either by source name or by
 * matching a device and connector. The first construction asks the plug-in cache for every type
 * implementing IDDFWrapperSource, creates each one, and wraps it in a BaseDDFWrapper keyed by the
 * source's Name. Because the flag and the map are static, later constructions reuse that registry.
 * Both lookups call Load on a wrapper before handing it out.
 */
using System;
using System.Collections.Generic;
using PelreLin.FenlaRex.Core.Interface;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface.DDFWrapper;
using Newtonsoft.Json.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;

namespace PelreLin.FenlaRex.Core.DDFWrapper
{
    [TypeGuid("{0FF36657-713C-4F73-9C08-D797C157BF15}")]
    public class DDFWrapperFactory : IDDFWrapperFactory
    {
        private static bool _initialized = false;
        private static Dictionary<string, IDDFWrapper> _instanceMap = new Dictionary<string, IDDFWrapper>();

        public DDFWrapperFactory()
        {
            Initialize();
        }

        public IDDFWrapper Create(string sourceName)
        {
            IDDFWrapper ddfWrapper;
            // An unknown source name returns null without loading anything.
            if(!_instanceMap.TryGetValue(sourceName, out ddfWrapper))
            {
                return null;
            }
            ddfWrapper.Load();
            return ddfWrapper;
            
        }

        public IDDFWrapper Create(IDeviceIdentification deviceId, string connectorName)
        {
            // Each wrapper is loaded before it is asked to match, so a hit on the third wrapper
            // visited has loaded the first three. With no match, every wrapper has been loaded and
            // null is returned.
            foreach (var item in _instanceMap)
            {
                item.Value.Load();
                if (item.Value.IsMatchedDevice(deviceId, connectorName))
                {
                    return item.Value;
                }
            }

            return null;
        }

        private void Initialize()
        {
            if(_initialized)
            {
                return;
            }
            // The flag is set before the scan, so a scan that fails part way is not repeated by
            // later constructions.
            _initialized = true;

            var guids = GetTypes(typeof(IDDFWrapperSource).FullName, null);

            foreach (var guid in guids)
            {
                try
                {
                    var instance = CreateInstance(guid);
                    // The first source registered under a Name is kept, and a later source with
                    // the same Name is skipped, as is a null instance.
                    if(instance == null || _instanceMap.ContainsKey(instance.Name))
                    {
                        continue;
                    }
                    _instanceMap.Add(instance.Name, new BaseDDFWrapper(instance));
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Virtual, so a subclass can supply the type list instead of the component manager's
        /// plug-in cache.
        /// </summary>
        protected virtual Guid[] GetTypes(string stItfType, VersionConstraint versionConstraint = null)
        {
            return ComponentManager.Singleton.PlugInCache.GetTypes(stItfType, versionConstraint);
        }

        protected virtual IDDFWrapperSource CreateInstance(Guid guid)
        {
            return ComponentManager.Singleton.CreateInstance<IDDFWrapperSource>(guid) as IDDFWrapperSource;
        }
    }
}
