/*
 * Describes which devices an editor applies to, as read from JSON: target devices with ids and
 * version ranges, an optional controller list with version ranges, a connector id and extra
 * parameters. FindTargetDevice first picks the first target device whose type, id, module and
 * version match. For a device with a meta object, it then also checks the root controller.
 * Controllers and ControllerCompatibleVersions are paired by position.
 */
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.AXDeviceConfig.Itf;
using PelreLin.FenlaRex.ControlLib.Utility;
using Newtonsoft.Json;
using IDeviceEditorInfo = PelreLin.FenlaRex.AXDeviceConfig.Itf.IDeviceEditorInfo2;
using ITargetDevice = PelreLin.FenlaRex.AXDeviceConfig.Itf.ITargetDevice;

namespace PelreLin.FenlaRex.AXDeviceConfig.ConfigData
{
    internal class DeviceEditorInfo : IDeviceEditorInfo
    {
        [JsonProperty("devices")]
        private List<TargetDevice> _devices;

        [JsonProperty("conn_id")]
        public int ConnectorId { get; private set; }

        [JsonProperty("editor_guid")]
        public string EditorGuid { get; private set; }

        [JsonProperty(PropertyName = "controllers", Required = Required.Default)]
        public List<string> Controllers { get; private set; }

        [JsonProperty("controller_version_ranges")]
        public IList<string> ControllerCompatibleVersions { get; private set; }

        [JsonProperty(PropertyName = "params", Required = Required.Default)]
        public Dictionary<string, string> Params { get; private set; }

        public IEnumerable<ITargetDevice> Devices { get { return _devices.AsReadOnly(); } }

        public bool FindTargetDevice(IDeviceIdentification deviceId, out ITargetDevice deviceInfo)
        {
            // A module identification switches matching to the module-aware overload. A plain
            // device only matches targets whose module_id is empty.
            var moduleId = deviceId as IModuleIdentification;
            foreach (var device in Devices)
            {
                // Every id of each target is tried in turn, and the first matching target in JSON
                // order wins.
                foreach (var id in device.Ids)
                {
                    if ((moduleId == null) ? (string.IsNullOrEmpty(device.ModuleId) && Utility.IsMatchWithCompatibleVersion(deviceId.Type, deviceId.Id, deviceId.Version, device.Type, id, device.CompatibleVersion)):
                         Utility.IsMatchWithCompatibleVersion(deviceId.Type, deviceId.Id, moduleId.ModuleId,
                             deviceId.Version, device.Type, id, device.ModuleId, device.CompatibleVersion))
                    {
                        deviceInfo = device;
                        return true;
                    }
                }
            }

            deviceInfo = null;
            return false;
        }

        public bool FindTargetDevice(IDeviceObject deviceObject, out ITargetDevice deviceInfo)
        {
            // The device is matched by its identification without simulation.
            if (!this.FindTargetDevice((deviceObject as IDeviceObject5).DeviceIdentificationNoSimulation, out deviceInfo))
                return false;

            // With no meta object there is no controller to look up, so the device match alone
            // decides.
            if (deviceObject.MetaObject == null)
                return true;

            IDeviceObject5 controllerDeviceObj =
                APEnvironment.PSHelper.GetRootController(deviceObject.MetaObject.ObjectGuid, deviceObject.MetaObject.ProjectHandle) as IDeviceObject5;

            // With no controller list, any root controller the device repository knows is
            // accepted. deviceInfo stays set even when this returns false.
            if (Controllers == null || !Controllers.Any())
            {
                return APEnvironment.DiaDeviceRepo.GetDeviceProperty(controllerDeviceObj.DeviceIdentificationNoSimulation, out var deviceProp);
            }

            // Without version ranges, the controller is accepted when it is the same device as any
            // listed entry.
            if (ControllerCompatibleVersions == null || !ControllerCompatibleVersions.Any())
            {
                return Controllers.Any(devSeries =>
                    APEnvironment.DeviceTypeHelper.IsSameDevice(controllerDeviceObj, devSeries));
            }

            return IsTargetController(controllerDeviceObj);
        }

        /// <summary>
        /// Walks Controllers in order and stops at the first one accepted with its paired range.
        /// </summary>
        private bool IsTargetController(IDeviceObject5 controllerDeviceObj)
        {
            for (int i = 0; i < Controllers.Count; i++)
            {
                string controller = Controllers[i];
                // Missing trailing ranges count as empty. For example, with two controllers and
                // one range, the second controller is checked with an empty range.
                string compatibleVersion = ControllerCompatibleVersions.Count > i ? ControllerCompatibleVersions[i] : string.Empty;
                if (APEnvironment.DeviceTypeHelper.IsSameDevice(controllerDeviceObj, controller, compatibleVersion))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
