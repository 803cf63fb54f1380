/*
 * Holds one association read from JSON. It lists the trigger events and the devices it applies to,
 * the operations to run, and the controllers and controller-side events that restrict it.
 */
using System.Collections.Generic;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.ConfigHandlers;
using Newtonsoft.Json;
using IDeviceAssociation = PelreLin.FenlaRex.AXDeviceConfig.Itf.IDeviceAssociation;
using IDeviceObjectInfo = PelreLin.FenlaRex.AXDeviceConfig.Itf.IDeviceObjectInfo;

namespace PelreLin.FenlaRex.AXDeviceConfig.ConfigData
{
    internal class DeviceAssociation : IDeviceAssociation
    {
        [JsonProperty("events")]
        public List<TriggerEventType> EventTypes { get; set; }

        [JsonProperty("devices")]
        public List<DeviceObjectInfo> Devices { get; set; }

        [JsonProperty("targets")]
        private List<ConfigOperation> _targetOperations;
        public IEnumerable<IConfigOperation> TargetOperations => _targetOperations.AsReadOnly();

        /// <summary>
        /// "controllers" may be explicitly null in JSON, and Controllers then yields an empty list;
        /// callers treat an empty list as "any controller".
        /// </summary>
        [JsonProperty(PropertyName = "controllers", Required = Required.AllowNull)]
        private List<DeviceObjectInfo> _controllers;
        /// <summary>
        /// Passing an empty list instead of null lets callers use Any() directly.
        /// </summary>
        public IEnumerable<IDeviceObjectInfo> Controllers => (_controllers ?? new List<DeviceObjectInfo>()).AsReadOnly();

        [JsonProperty(PropertyName = "controllerEvents", Required = Required.Default)]
        public List<TriggerEventType> ControllerEventTypes { get; set; } = new List<TriggerEventType>();
    }
}
