/*
 * Loads service-pack rules embedded as a JSON resource and, through a single cached matcher, finds
 * which version range applies to a device's firmware. Each rule lists devices by type and id
 * together with version ranges. GetCompatibleVersionRange keeps the rules that list the device and
 * tests the firmware version against each of their ranges.
 */
namespace PelreLin.FwPkg.Update
{
    using System.IO;
    using System.Reflection;
    using PelreLin.FenlaRex.CommonUtilities;
    using Newtonsoft.Json;

    internal class FWServicePackInfoConfig
    {

        protected FWServicePackInfoConfig()
        {

        }

        private const string FW_SERVICE_PACK_INFO = "PelreLin.FwPkg.Update.ConfigData.FWServicePackInfo.json";
        private static FWServicePackInfoMatcher _instance;
        public static FWServicePackInfoMatcher Instance
        {
            get
            {
                // The resource is read only on first access; later calls return the cached
                // matcher.
                if (_instance == null)
                    using (StreamReader reader = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(FW_SERVICE_PACK_INFO)))
                        _instance = JsonConvert.DeserializeObject<FWServicePackInfoMatcher>(reader.ReadToEnd());
                return _instance;
            }
        }
    }

    internal class FWServicePackInfoMatcher
    {
        [JsonProperty("matchings")]
        private System.Collections.Generic.List<FWServicePackInfo> _matchList;

        /// <summary>
        /// Id comparison ignores case, while the type must be equal. Every matching range is
        /// visited and the last one found in list order is returned: if ranges r1 and r2 both
        /// accept the version, r2 wins. When nothing matches, the result is an empty string.
        /// </summary>
        public string GetCompatibleVersionRange(int type, string id, string fwVersion)
        {
            string resultCompatibleVersion = string.Empty;
            foreach (var servicePackInfo in _matchList)
            {
                if (servicePackInfo.Devices.Find(contoller => contoller.Id.Equals(id, System.StringComparison.OrdinalIgnoreCase) && contoller.Type == type) != null)
                {
                    foreach (var info in servicePackInfo.SPInfors)
                    {
                        if (new CompatibleVersionFilter(info.CompatibleVersion).Match(fwVersion))
                        {
                            resultCompatibleVersion = info.CompatibleVersion;
                        }
                    }
                }
            }

            return resultCompatibleVersion;
        }
    }

    internal class FWServicePackInfo
    {
        [JsonProperty("devices")]
        public System.Collections.Generic.List<Device> Devices;

        [JsonProperty("sp_infos")]
        public System.Collections.Generic.List<ServicePackInfo> SPInfors;
    }

    internal class Device
    {
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("type")]
        public int Type { get; set; }
        [JsonProperty("id")]
        public string Id { get; set; }
    }

    internal class ServicePackInfo
    {
        [JsonProperty("ver_range")]
        public string CompatibleVersion { get; set; }
    }
}
