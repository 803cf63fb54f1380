using Newtonsoft.Json.Converters;
using Newtonsoft.Json;

namespace PelreLin.FenlaRex.AXDeviceConfig.ConfigData
{
    /// <summary>
    /// Serialized by member name rather than by number, so renaming a member changes the JSON it
    /// reads and writes.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    internal enum TriggerEventType
    {
        None,
        ObjectAdded,
        PostObjectAdded,
        DeviceUpdated,
        DeviceUpdated2,
        ObjectPasted,
        ObjectRemoved,
        AfterCompile,
        // The trigger names the part's own callers use (written for this build): any event, before and after a device update.
        ANY,
        PreDeviceUpdate,
        PostDeviceUpdate
    }
}
