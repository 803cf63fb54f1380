/*
 * Shared single instance that loads the validator configuration from an embedded JSON resource and
 * discovers checker plug-ins through the component manager's plug-in cache. It caches each of
 * these on first use. DriveValidator asks it for the parameter configurations, index increments
 * and special-case names of a device id, and for checkers by checkpoint name. Checker caches are
 * filled only while empty, so a kind with no plug-ins is looked up again on every access. OD
 * managers are loaded on demand and cached by device id.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.ControlLib.Utility;
using PelreLin.FenlaRex.CoEParameterEditor.Itf;

namespace PelreLin.FenlaRex.SoftMotionAxis.Validator
{
    internal class ValidatorConfigMatcher
    {
        private static ValidatorConfigMatcher _instance;
        /// <summary>
        /// Manifest resource name of the embedded configuration JSON; it must match the embedded
        /// file's namespace path exactly.
        /// </summary>
        private const string RESOURCE_NAME = "PelreLin.FenlaRex.SoftMotionAxis.Common.Validator.ConfigData.ValidatorConfig.json";
        private ValidatorConfigData _configData;
        private readonly IList<ICommonChecker> _commonCheckerList = new List<ICommonChecker>();
        /// <summary>
        /// One SDO checker per checkpoint name: the first discovered plug-in wins, and later ones
        /// with the same name are ignored.
        /// </summary>
        private readonly IDictionary<string, ISDOChecker> _sdoCheckerMap = new Dictionary<string, ISDOChecker>();
        /// <summary>
        /// Several device checkers may share a checkpoint name; GetDeviceCheker picks among them by
        /// device match.
        /// </summary>
        private readonly IDictionary<string, IList<IDeviceChecker>> _deviceCheckerMap = new Dictionary<string, IList<IDeviceChecker>>();
        /// <summary>
        /// Keyed by device identification id alone, so a later call for the same id reuses the
        /// first loaded manager whatever connector id it passes.
        /// </summary>
        private readonly IDictionary<string, IBaseODManager> _ODManagerMap = new Dictionary<string, IBaseODManager>();

        public static ValidatorConfigMatcher Instance
        {
            get { return _instance ?? (_instance = new ValidatorConfigMatcher()); }
        }

        /// <summary>
        /// Parses the embedded JSON once on first access. If the resource name does not resolve,
        /// the stream is null and the StreamReader constructor throws ArgumentNullException.
        /// </summary>
        protected ValidatorConfigData ConfigData
        {
            get
            {
                if (_configData == null)
                {
                    using (Stream s = typeof(ValidatorConfigMatcher).Assembly.GetManifestResourceStream(RESOURCE_NAME))
                    {
                        using (StreamReader sr = new StreamReader(s))
                        {
                            _configData = ValidatorConfigData.FromJson(sr.ReadToEnd());
                        }
                    }
                }

                return _configData;
            }
        }

        /// <summary>
        /// The live cached list is returned, so callers share it with this instance.
        /// </summary>
        public IList<ICommonChecker> CommonCheckerList
        {
            get
            {
                if (_commonCheckerList.Count == 0)
                {
                    foreach (System.Guid id in PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.PlugInCache.GetTypes(typeof(ICommonChecker).FullName, null))
                    {
                        ICommonChecker instance = PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.CreateInstance<ICommonChecker>(id);
                        if (instance != null)
                        {
                            _commonCheckerList.Add(instance);
                        }
                    }
                }

                return _commonCheckerList;
            }
        }

        protected IDictionary<string, ISDOChecker> SDOCheckerMap
        {
            get
            {
                if (_sdoCheckerMap.Count == 0)
                {
                    foreach (System.Guid id in PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.PlugInCache.GetTypes(typeof(ISDOChecker).FullName, null))
                    {
                        ISDOChecker instance = PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.CreateInstance<ISDOChecker>(id);
                        if(instance != null && !_sdoCheckerMap.ContainsKey(instance.CheckPoint))
                        {
                            _sdoCheckerMap.Add(instance.CheckPoint, instance);
                        }
                    }
                }

                return _sdoCheckerMap;
            }
        }

        protected IDictionary<string, IList<IDeviceChecker>> DeviceCheckerMap
        {
            get
            {
                if (_deviceCheckerMap.Count == 0)
                {
                    foreach (System.Guid id in PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.PlugInCache.GetTypes(typeof(IDeviceChecker).FullName, null))
                    {
                        IDeviceChecker instance = PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.CreateInstance<IDeviceChecker>(id);
                        if(instance != null)
                        {
                            if(!_deviceCheckerMap.ContainsKey(instance.CheckPoint))
                            {
                                _deviceCheckerMap.Add(instance.CheckPoint, new List<IDeviceChecker>());
                            }
                            _deviceCheckerMap[instance.CheckPoint].Add(instance);
                        }
                    }
                }

                return _deviceCheckerMap;
            }
        }

        /// <summary>
        /// A manager that fails to load returns null and is not cached, so the next call for that
        /// id tries again.
        /// </summary>
        public IBaseODManager GetODManagerMap(IDeviceObject deviceObject, int connectorId)
        {
            if (deviceObject == null) return null;
            string id = deviceObject.DeviceIdentification.Id;
            if (!_ODManagerMap.ContainsKey(id))
            {
                IBaseODManager odManager = APEnvironment.ODManagerFactory.Create();
                if (!odManager.Load(deviceObject, connectorId))
                {
                    return null;
                }
                _ODManagerMap.Add(deviceObject.DeviceIdentification.Id, odManager);
                return odManager;
            }

            return _ODManagerMap[id];
        }

        /// <summary>
        /// An unregistered name gives null, which ValidateSDOCheckPoints treats as nothing to
        /// check.
        /// </summary>
        public ISDOChecker GetSDOCheker(string name)
        {
            SDOCheckerMap.TryGetValue(name, out var checker);
            return checker;
        }

        public IDeviceChecker GetDeviceCheker(string name, IDeviceIdentification id)
        {
            DeviceCheckerMap.TryGetValue(name, out var list);
            if (list == null)
            {
                return null;
            }

            // Returns the first checker under the name whose match code for the device converts to
            // a positive integer; if none matches, the result is null.
            return list.FirstOrDefault(p => (int)p.GetMatch(id) > 0);
        }

        /// <summary>
        /// The first configuration entry listing an id compatible with the device wins. The
        /// parameter list is returned as the configuration's own list, while special cases are
        /// copied. When nothing matches, the result is false and both outputs are null.
        /// </summary>
        public bool GetParameters(string deviceId, out IList<CheckPointConfig> paramConfigs, out IList<string> specialCases)
        {
            bool result = false;
            paramConfigs = null;
            specialCases = null;
            foreach (ValidatorConfig config in ConfigData.ConfigList)
            {
                if (config.DeviceIds.Find(p => ControlLib.Utility.Utility.IsCompatibleId(deviceId, p)) != null)
                {
                    paramConfigs = config.Paramters;
                    if (config.SpecialCases != null)
                    {
                        specialCases = new List<string>(config.SpecialCases.ToArray());
                    }
                    result = true;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Uses the same matching as GetParameters, so both return data from the same configuration
        /// entry for a given device id; the increment list may still be null when the entry has
        /// none.
        /// </summary>
        public bool GetIncrements(string deviceId, out IList<IncrementInfo> incrementList)
        {
            bool result = false;
            incrementList = null;
            foreach (ValidatorConfig config in ConfigData.ConfigList)
            {
                if (config.DeviceIds.Find(p => ControlLib.Utility.Utility.IsCompatibleId(deviceId, p)) != null)
                {
                    incrementList = config.Increments;
                    result = true;
                    break;
                }
            }

            return result;
        }
    }
}
