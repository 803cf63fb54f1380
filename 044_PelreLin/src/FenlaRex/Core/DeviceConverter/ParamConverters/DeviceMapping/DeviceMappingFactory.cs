/*
 * Collects every plug-in implementing IDeviceMapping into a static list on first construction,
 * then picks the mapping that best links a source device's connector to one of a target device's
 * connectors. A plug-in that throws during creation is left out. Any later factory shares the same
 * list. GetMatch ranks candidates by their MatchCode and reports the chosen connector name through
 * its out parameter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PelreLin.FenlaRex.Core.Interface.Services.DeviceConverter.DeviceMapping;
using PELTELOR.ElreVia.Core.Components;

namespace PelreLin.FenlaRex.Core.DeviceConverter.ParamConverters.DeviceMapping
{
    [TypeGuid("{B2C816BE-2C29-4C75-8595-6B3B567481A8}")]
    public class DeviceMappingFactory
    {
        private static bool _initialized = false;
        private static List<IDeviceMapping> _instanceList = new List<IDeviceMapping>();

        public DeviceMappingFactory()
        {
            Initialize();
        }

        /// <summary>
        /// Returns the shared static list itself, so it shows every mapping loaded by any instance.
        /// </summary>
        public IEnumerable<IDeviceMapping> DeviceMappingList
        {
            get
            {
                return _instanceList;
            }
        }

        public IDeviceMapping GetMatch(PELTELOR.ElreVia.DeviceObject.IDeviceObject5 sourceDeviceObj,
            string sourceConnectorName, PELTELOR.ElreVia.DeviceObject.IDeviceObject5 targetDeviceObj, IEnumerable<string> targetConnectorNames, out string targetConnectorName)
        {
            targetConnectorName = null;
            IDeviceMapping instanceToReturn = null;
            // Starting at Unknown means a mapping is only chosen if it scores above Unknown.
            // Otherwise the result is null and targetConnectorName stays null.
            MatchCode theHighMatchCode = MatchCode.Unknown;
            foreach (var instance in _instanceList)
            {
                // A mapping that rejects the source device and connector is skipped entirely.
                if(instance.InitSourceDevice(sourceDeviceObj, sourceConnectorName))
                {
                    foreach (var name in targetConnectorNames)
                    {
                        var tmpMatchCode = instance.GetMatch(targetDeviceObj, name);
                        // The comparison is strict, so on a tie the earlier mapping and earlier
                        // connector name are kept.
                        if(tmpMatchCode > theHighMatchCode)
                        {
                            instanceToReturn = instance;
                            theHighMatchCode = tmpMatchCode;
                            targetConnectorName = name;
                            // Only the first connector name that beats the current best is taken
                            // for this mapping. If names "a" then "b" would score above the best
                            // so far, "a" is chosen and "b" is never scored, even if it would
                            // score higher. Later mappings can still replace the choice.
                            break;
                        }
                    }
                }
            }
            return instanceToReturn;
        }

        private void Initialize()
        {
            if (_initialized)
            {
                return;
            }
            // As in the wrapper factory, the static flag makes discovery run once, and it is set
            // before discovery begins.
            _initialized = true;
            var guids = GetTypes(typeof(IDeviceMapping).FullName, null);
            foreach (var guid in guids)
            {
                try
                {
                    var instance = CreateInstance(guid);
                    _instanceList.Add(instance);
                }
                catch (Exception)
                {
                }
            }
        }

        protected virtual Guid[] GetTypes(string stItfType, VersionConstraint versionConstraint = null)
        {
            return ComponentManager.Singleton.PlugInCache.GetTypes(stItfType, versionConstraint);
        }

        protected virtual IDeviceMapping CreateInstance(Guid guid)
        {
            return ComponentManager.Singleton.CreateInstance<IDeviceMapping>(guid) as IDeviceMapping;
        }
    }
}
