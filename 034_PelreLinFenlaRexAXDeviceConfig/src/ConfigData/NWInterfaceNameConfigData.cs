/*
 * Maps controllers, given by type and id, to lists of Ethernet and EtherCAT interface names. The
 * data is read from a JSON resource embedded in the assembly on first access and cached after
 * that.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.AXDeviceConfig.ConfigData
{
    internal class NWInterfaceNameConfigData
    {
        [JsonProperty("InterfaceNames")]
        public List<NWInterfaceNames> InterfaceNamesList { get; set; }

        /// <summary>
        /// Returns null when the JSON text is empty or the literal null.
        /// </summary>
        public static NWInterfaceNameConfigData FromJson(string json)
        {
            return JsonConvert.DeserializeObject<NWInterfaceNameConfigData>(json);
        }
    }

    internal class NWInterfaceNames
    {
        [JsonProperty("Controllers")]
        public List<DeviceInfo> Controllers { get; set; }

        [JsonProperty("EtherNetNames")]
        public List<string> EtherNetNames { get; set; }

        [JsonProperty("EtherCATNames")]
        public List<string> EtherCATNames { get; set; }
    }

    internal class DeviceInfo
    {
        [JsonProperty("Type")]
        public int Type { get; set; }

        [JsonProperty("Id")]
        public string Id { get; set; }
    }

    internal static class NWInterfaceNameConfig
    {
        /// <summary>
        /// Must equal the embedded resource's manifest name, which is formed from the default
        /// namespace and the folder path.
        /// </summary>
        private const string CONFIG_DATA_RESOURCE_NAME = "PelreLin.FenlaRex.AXDeviceConfig.ConfigData.NWInterfaceNameConfig.json";

        private static NWInterfaceNameConfigData _configData;
        public static NWInterfaceNameConfigData ConfigData
        {
            get
            {
                // The resource is parsed only while _configData is null, so later accesses return
                // the same object.
                if (_configData == null)
                {
                    // GetManifestResourceStream returns null for an unknown name, and the
                    // StreamReader constructor then throws ArgumentNullException.
                    using (System.IO.Stream strm = System.Reflection.Assembly.GetExecutingAssembly()
                               .GetManifestResourceStream(CONFIG_DATA_RESOURCE_NAME))
                    {
                        using (System.IO.StreamReader sr = new System.IO.StreamReader(strm))
                        {
                            _configData = NWInterfaceNameConfigData.FromJson(sr.ReadToEnd());
                        }
                    }
                }

                return _configData;
            }
        }
    }
}
