/*
 * Holds the device entries deserialized from the JSON "Devices" array and looks up a release
 * version by numeric type and ID. DeviceInfos is the shape of one entry.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System;

namespace PelreLin.FenlaRex.Core.Services
{
    internal class ControllerDDFVersionMatcher
    {
        [JsonProperty("Devices")]
        protected List<DeviceInfos> _deviceInfosList;

        /// <summary>
        /// Returns the Version of the first entry whose Type equals Type and whose ID matches ID
        /// ignoring case, or string.Empty when none match. For example, Type 3 with "abc" matches
        /// an entry with Type 3 and ID "ABC".
        /// </summary>
        public string GetControllerReleaseVersion(int Type, string ID)
        {
            var q = _deviceInfosList.Cast<DeviceInfos>().Where((device) => device.Type == Type &&
                device.ID.Equals(ID, StringComparison.OrdinalIgnoreCase));
            return q.Any() ? q.First().Version : string.Empty;
        }
    }
    internal class DeviceInfos
    {
        [JsonProperty("Type")]
        public int Type { get; set; }
        [JsonProperty("ID")]
        public string ID { get; set; }
        [JsonProperty("Version")]
        public string Version { get; set; }
        [JsonProperty("Name")]
        public string Name { get; set; }
    }
}
