/*
 * Picks a shell command for a device from a JSON document embedded in the assembly.
 * GetShellCommand reads and deserializes that resource into ConfigData on every call. Each
 * "shellcmds" entry pairs a command string with a list of supported devices, and IsSupportedDevice
 * is asked about each entry in turn. The first matching entry's command is returned, or an empty
 * string if none matches.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core.Device;
using PelreLin.FenlaRex.CommonUtilities;
using Newtonsoft.Json;

namespace PelreLin.FenlaRex.ResourceMonitor.ConfigData
{
    internal class ShellCommandService
    {
        private readonly string CONFIG_DATA_RESOURCE_NAME = "PelreLin.FenlaRex.ResourceMonitor.ConfigData.ConfigData.json";

        public string GetShellCommand(IDeviceIdentification id)
        {
            ConfigData deserializedConfigData;
            // The resource is read afresh on every call; nothing is cached between calls.
            using (var sr = new StreamReader(typeof(ShellCommandService).Assembly.GetManifestResourceStream(CONFIG_DATA_RESOURCE_NAME)))
            {
                deserializedConfigData = JsonConvert.DeserializeObject<ConfigData>(sr.ReadToEnd());
            }

            // Entries are tried in file order, so when several match, the earliest one wins.
            foreach (var shellCommand in deserializedConfigData.ShellCommands)
            {
                if (this.IsSupportedDevice(shellCommand.Controllers, id))
                {
                    return shellCommand.Command;
                }
            }

            return string.Empty;
        }

        private bool IsSupportedDevice(IEnumerable<DeviceInfo> supporteddevices, IDeviceIdentification id)
        {
            // A null id never matches. Otherwise some device entry must agree on Id, on Type
            // compared with id.Type formatted in the current culture, and on version through
            // CompatibleVersionFilter.
            return id != null && supporteddevices.Any(d =>
            {
                return d.Id == id.Id &&
                    d.Type == id.Type.ToString(CultureInfo.CurrentCulture) &&
                    new CompatibleVersionFilter(d.CompatibleVer).Match(id.Version);
            });
        }
    }

    internal class ConfigData
    {
        [JsonProperty("shellcmds")]
        public List<ShellCommand> ShellCommands { get; set; }
    }

    internal class ShellCommand
    {
        [JsonProperty("cmd")]
        public string Command { get; set; }

        [JsonProperty("supporteddevices")]
        public List<DeviceInfo> Controllers { get; set; }
    }

    internal class DeviceInfo
    {
        [JsonProperty("Type")]
        public string Type { get; set; }

        [JsonProperty("Id")]
        public string Id { get; set; }

        [JsonProperty("CompatibleVer")]
        public string CompatibleVer { get; set; }
    }
}
