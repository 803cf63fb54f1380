/*
 * Reads device-conversion rules from a JSON file embedded in the assembly and answers lookups
 * against them. ConverterConfigData holds the deserialized list of DeviceInfo entries, each
 * carrying its MappingInfo entries and a table of value lists. ConverterConfig loads that data
 * once on first use and keeps it in a static field. FindDevice picks the entry that matches a
 * device identification, and the other lookups search the mappings of an entry the caller already
 * holds, by connector, mapping id, parameter type or key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.ControlLib.Utility;
using Newtonsoft.Json;
using PelreLin.FenlaRex.Devices.Interface;
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.Core.DeviceConverter
{
    /// <summary>
    /// Fields missing from the JSON keep the initializers shown, so the strings are empty and
    /// ParamList is an empty list rather than null.
    /// </summary>
    class MappingInfo : IParamConverterMappingInfo
    {
        [JsonProperty("id")]
        public int Id { get; private set; }
        [JsonProperty("type_elements", Required=Required.Default)]
        public string TypeElements { get; private set; } = string.Empty;
        [JsonProperty("target", Required = Required.Default)]
        public string Target { get; private set; } = string.Empty;
        [JsonProperty("source", Required = Required.Default)]
        public string Source { get; private set; } = string.Empty;
        [JsonProperty("conn_id")]
        public int ConnectorId { get; private set; }
        [JsonProperty("params", Required = Required.Default)]
        public List<long> ParamList { get; private set; } = new List<long>();
    }

    class DeviceInfo : IParamConverterDeviceInfo
    {
        [JsonProperty("name")]
        public string Name { get; private set; }
        [JsonProperty("type")]
        public int Type { get; private set; }
        [JsonProperty("id")]
        public string Id { get; private set; }
        [JsonProperty(PropertyName = "module_id", Required = Required.Default)]
        public string ModuleId { get; private set; } = string.Empty;
        [JsonProperty(PropertyName = "ver_range", Required = Required.Default)]
        public string CompatibleVersion { get; private set; } = string.Empty;

        [JsonProperty("mapping")]
        public List<MappingInfo> MappingList = new List<MappingInfo>();
        /// <summary>
        /// Builds a new list on every read and casts each MappingInfo to the interface, so changes
        /// to the returned list never reach MappingList.
        /// </summary>
        public List<IParamConverterMappingInfo> MappingInfos {
            get
            {
                return MappingList.ConvertAll(i => { return (IParamConverterMappingInfo)i; }); 
            }
        }

        /// <summary>
        /// Maps a type path, or a key of the form parameter id, colon, parameter type, to a list of
        /// strings; GetMappingValueList reads it.
        /// </summary>
        [JsonProperty(PropertyName = "mapping_types", Required = Required.Default)]
        public Dictionary<string, List<string>> MappingTypes { get; private set; } = new Dictionary<string, List<string>>();
    }

    class ConverterConfigData
    {
        [JsonProperty("matchings")]
        public List<DeviceInfo> DeviceList { get; private set; }

        public static ConverterConfigData FromJson(string json)
        {
            return JsonConvert.DeserializeObject<ConverterConfigData>(json);
        }
    }

    class ConverterConfig
    {
        const string CONFIG_DATA_RESOURCE_NAME = "PelreLin.FenlaRex.Core.DeviceConverter.ConverterConfig.json";

        private static ConverterConfigData _configData;
        /// <summary>
        /// Loaded lazily: the first read parses the embedded resource and caches the result, and
        /// later reads return the cache. A missing resource yields a null stream, which the
        /// StreamReader constructor rejects with ArgumentNullException.
        /// </summary>
        public static ConverterConfigData ConfigData
        {
            get
            {
                if (_configData == null)
                {
                    using (Stream s = Assembly.GetExecutingAssembly().
                                               GetManifestResourceStream(
                                                CONFIG_DATA_RESOURCE_NAME))
                    {
                        using (StreamReader sr = new StreamReader(s))
                        {
                            _configData = ConverterConfigData.FromJson(sr.
                                                                       ReadToEnd());
                        }
                    }
                }
                return _configData;
            }
        }
        
        /// <summary>
        /// Returns the first configuration entry that matches deviceId, checking entries in file
        /// order. An identification that carries a module id is compared only with entries that
        /// have a ModuleId, using the module-aware overload of the version match. Any other
        /// identification is compared only with entries without a ModuleId. A null id throws
        /// ArgumentException.
        /// </summary>
        public static bool FindDevice(IDeviceIdentification deviceId,
            out DeviceInfo deviceInfo)
        {
            if (deviceId == null)
                throw new ArgumentException("deviceId is null!");

            foreach (DeviceInfo d in ConfigData.DeviceList)
            {
                if (deviceId is IModuleIdentification &&
                    !String.IsNullOrEmpty(d.ModuleId))
                {
                    string moduleId = (deviceId as IModuleIdentification).ModuleId;

                    if (!Utility.IsMatchWithCompatibleVersion
                        (deviceId.Type, deviceId.Id, moduleId, deviceId.Version, d.Type,
                        d.Id, d.ModuleId, d.CompatibleVersion))                        
                    { continue; }
                    else
                    {
                        deviceInfo = d;
                        return true;
                    }

                }
                else if (String.IsNullOrEmpty(d.ModuleId) && ! (deviceId is IModuleIdentification)
                    && Utility.IsMatchWithCompatibleVersion
                        (deviceId.Type, deviceId.Id, deviceId.Version, d.Type,
                        d.Id, d.CompatibleVersion))
                {
                    deviceInfo = d;
                    return true;
                }
            }
            deviceInfo = null;
            return false;
        }

        public static bool FindMapping(IParamConverterDeviceInfo deviceInfo,
            int connectorId,
            out IParamConverterMappingInfo mappingInfo)
        {
            // Gives the first mapping whose ConnectorId equals connectorId, or null and false when
            // none does; FindMappingById below does the same on Id.
            mappingInfo = deviceInfo.MappingInfos.Find
                (m => { return m.ConnectorId == connectorId; });
            return mappingInfo != null;
        }

        public static bool FindMappingById(IParamConverterDeviceInfo deviceInfo, 
            int mappingId,
            out IParamConverterMappingInfo mappingInfo)
        {
            mappingInfo = deviceInfo.MappingInfos.Find
                (mapping => { return mapping.Id == mappingId; });
            return mappingInfo != null;
        }

        public static bool FindParamTypeMapping(
            IParamConverterDeviceInfo deviceInfo,
            string paramType,
            out IParamConverterMappingInfo mappingInfo)
        {
            foreach (IParamConverterMappingInfo info 
                in deviceInfo.MappingInfos)
            {
                // Only mappings with a negative connector id count as parameter-type mappings
                // here. The configured TypeElements is trimmed but paramType is not, and the
                // comparison is ordinal and case-sensitive.
                if (info.ConnectorId < 0 &&
                    String.Equals(info.TypeElements.Trim(), paramType))
                {
                    mappingInfo = info;
                    return true;
                }
            }
            mappingInfo = null;
            return false;
        }

        /// <summary>
        /// Translates a parameter id between two mappings that share an Id: the position of
        /// targetParamId in the target mapping's ParamList selects the entry at the same position
        /// in deviceInfo's mapping. For example, a target list [100, 200, 300] and an own list [10,
        /// 20] turn 200 into 20. Both 300 (index 2, past the end) and any id missing from the
        /// target list give 0. The result is also 0 when deviceInfo has no mapping with that Id.
        /// </summary>
        public static long GetMappingParamId(
            IParamConverterDeviceInfo deviceInfo,
            IParamConverterMappingInfo targetMappingInfo,
            long targetParamId)
        {
            IParamConverterMappingInfo mappingInfo = deviceInfo.MappingInfos.Find(
                m => { return m.Id == targetMappingInfo.Id; });
            if (mappingInfo == null)
            {
                return 0;
            }
            // IndexOf takes the first occurrence, so a repeated id always maps by its earliest
            // position.
            int index = targetMappingInfo.ParamList.IndexOf(targetParamId);
            if (index < 0 ||
                index >= mappingInfo.ParamList.Count)
            {
                return 0;
            }
            return mappingInfo.ParamList[index];
        }

        /// <summary>
        /// Looks up the value list under the exact typePath first; if that fails, a parameter
        /// element gets a second try under its own id and type.
        /// </summary>
        public static bool GetMappingValueList(
            string typePath,
            IDataElement7 element,
            IParamConverterDeviceInfo deviceInfo,
            out List<string> mappingValueList)
        {
            if (deviceInfo.MappingTypes.TryGetValue(typePath, out mappingValueList))
            {
                return true;
            }
            if (element is IParameter10)
            {
                // support [parameter_id]:[type] in mapping_types specification to
                // specify the external valuelist of a specific parameter
                IParameter10 param = element as IParameter10;
                // For a parameter with Id 42 the key is "42:" followed by its ParamType, so a
                // per-parameter entry is consulted only when no typePath entry exists.
                string settingDefKey = String.Format("{0}:{1}", param.Id,
                                                      param.ParamType);

                if (deviceInfo.MappingTypes.TryGetValue(settingDefKey,
                                                        out mappingValueList))
                {
                    return true;
                }
            }
            // TryGetValue has left mappingValueList null at this point.
            return false;
        }
    }
}
