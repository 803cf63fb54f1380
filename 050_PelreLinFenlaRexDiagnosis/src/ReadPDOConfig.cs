using Newtonsoft.Json;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.Diagnosis
{
    /// <summary>
    /// Read PDO Config data
    /// </summary>
    public class ReadPDOConfig
    {
        /// <summary>
        /// Get PDO device info list
        /// </summary>
        [JsonProperty("devices")]
        public List<ReadPDODeviceInfo> PDODeviceInfoList
        {
            // Filled from the "devices" array; stays null when that key is absent, and the lookup
            // would then throw when iterating it.
            get;
            set;
        }
    }
}
