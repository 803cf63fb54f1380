/*
 * Extends the base configuration with station parameters. It keeps one shared instance that is
 * parsed from DeviceConfig.json under the component root folder on first use and reused
 * afterwards. Device-update associations come from the base class matching logic.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using IConfigData2 = PelreLin.FenlaRex.AXDeviceConfig.Itf.IConfigData2;
using IDeviceAssociation = PelreLin.FenlaRex.AXDeviceConfig.Itf.IDeviceAssociation;

namespace PelreLin.FenlaRex.AXDeviceConfig.ConfigData
{
    internal class DeviceConfigData : DeviceConfigDataBase, IConfigData2
    {
        /// <summary>
        /// The base method GetData can return this list by its JSON name "station_params".
        /// </summary>
        [JsonProperty("station_params")]
        public List<Dictionary<string, string>> StationParams { get; set; }

        protected static string ConfigFileName => Path.Combine(ComponentManager.Singleton.RootFolder, "Common", "Device", "DeviceConfig.json");

        private static DeviceConfigData _instance;

        public static DeviceConfigData Instance()
        {
            // The file is read only while _instance is null, so later edits to DeviceConfig.json
            // are not picked up in the same process.
            if (_instance == null)
            {
                using (StreamReader reader = new StreamReader(ConfigFileName, Encoding.UTF8))
                {
                    _instance = JsonConvert.DeserializeObject<DeviceConfigData>(reader.ReadToEnd());
                }
            }
            return _instance;
        }

        public static string ToJson(DeviceConfigData self)
        {
            return JsonConvert.SerializeObject(self);
        }

        public IList<IDeviceAssociation> GetDeviceUpdateAssociationList(IDeviceObject16 deviceObject)
        {
            // Restricts the matches to the DeviceUpdated event and casts each one to the interface
            // type callers expect.
            return GetAssociationList(deviceObject, TriggerEventType.DeviceUpdated).ConvertAll(d => (IDeviceAssociation)d);
        }
    }
}
