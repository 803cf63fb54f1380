/*
 * Reads the device-matching rules embedded in this assembly as a JSON resource and hands out one
 * shared DeviceFilter built from them.
 */
using System.IO;
using System.Reflection;
using Newtonsoft.Json;

namespace PelreLin.FwPkg.Update
{
    internal class ConfigData
    {
        protected ConfigData()
        {
        }

        private const string CONFIG_DATA_RESOURCE_NAME = "PelreLin.FwPkg.Update.ConfigData.ConfigData.json";
        private static DeviceFilter _instance;
        public static DeviceFilter Instance
        {
            get
            {
                // The resource is read and parsed only on first access; later calls return the
                // cached filter without reading it again.
                if (_instance == null)
                    using (StreamReader reader = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(CONFIG_DATA_RESOURCE_NAME)))
                        _instance = JsonConvert.DeserializeObject<DeviceFilter>(reader.ReadToEnd());
                return _instance;
            }
        }
    }
}
