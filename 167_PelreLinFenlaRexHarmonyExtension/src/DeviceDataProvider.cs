/*
 * Reads the device table from a JSON file embedded in this assembly the first time DeviceDatas is
 * read while its backing field is null, deserializes it with Newtonsoft.Json, and returns the
 * stored result on later reads. Each entry pairs a device name, a numeric type and an id with the
 * interface names listed for that device.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;

namespace PelreLin.FenlaRex.HarmonyExtension.HideRedundantNetworkAdapterPatch
{
    class DeviceDataProvider
    {
        /// <summary>
        /// This is the manifest resource name. If no resource matches it, GetManifestResourceStream
        /// returns null and the StreamReader constructor throws.
        /// </summary>
        private const string path = "PelreLin.FenlaRex.HarmonyExtension.HideRedundantNetworkAdapterPatch.DeviceData.json";

        private DeviceDataObjects deviceDatas;

        public DeviceDataObjects DeviceDatas
        {
            get
            {
                if (deviceDatas == null)
                {
                    using (var stream = typeof(DeviceDataProvider).Assembly.GetManifestResourceStream(path))
                    {
                        using (var reader = new StreamReader(stream))
                        {
                            deviceDatas = JsonConvert.DeserializeObject<DeviceDataObjects>(reader.ReadToEnd());
                        }
                    }
                }

                return deviceDatas;
            }
        }
    }

    class DeviceDataObjects
    {
        [JsonProperty("DevicesData")]
        public List<DeviceDataObject> DeviceDatas;
    }

    class DeviceDataObject
    {
        [JsonProperty("DeviceName")]
        public string Name;
        [JsonProperty("Type")]
        public int Type;
        [JsonProperty("Id")]
        public string Id;
        [JsonProperty("Interfaces")]
        public List<string> Interfaces;
    }
}
