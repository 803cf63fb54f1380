/*
 * One matching group from the configuration: a list of device series names and a list of modules,
 * each pairing allowed controllers with allowed devices. A device matches by series name, or, when
 * its identification differs from its root controller's, when a single module lists both that
 * controller and the device. The type/id/version overload and the controller check look only at
 * the controllers of each module. Version tests go to Utility.IsMatchWithCompatibleVersion, and
 * the ddf_ver_range is tried as a second chance.
 */
namespace PelreLin.FwPkg.Update
{
    using System.Collections.Generic;
    using System.Linq;
    using PelreLin.FenlaRex.ControlLib.Utility;
    using Newtonsoft.Json;
    using PELTELOR.ElreVia.Core.Device;
    using PELTELOR.ElreVia.DeviceObject;

    internal class DeviceInfoList
    {
        [JsonProperty(PropertyName = "deviceSeries", Required = Required.Always)]
        private List<string> _devSeriesList;

        [JsonProperty(PropertyName = "modules", Required = Required.Always)]
        private List<Module> _modules;

        public bool IsMatchedDevice(IDeviceObject deviceObj)
        {
            if (deviceObj == null)
                return false;

            if (_devSeriesList.Any((string series) => APEnvironment.DeviceTypeHelper.IsSameDevice(deviceObj, series)))
                return true;

            // The root controller of the project tree holding this device is looked up because
            // module rules are keyed by controller.
            var controllerObj = APEnvironment.PSHelper.GetRootController(deviceObj.MetaObject.ObjectGuid, deviceObj.MetaObject.ProjectHandle) as IDeviceObject5;
            // A device whose identification equals its root controller's is treated as the
            // controller itself and is not matched through module rules.
            if (controllerObj.DeviceIdentificationNoSimulation.Equals((deviceObj as IDeviceObject5).DeviceIdentificationNoSimulation))
                return false;

            // Both conditions must hold within the same module: a controller entry in module A and
            // a device entry in module B give no match.
            foreach (var module in _modules)
                if (module.Controllers.Exists((DeviceObjectInfo c) => IsMatchDevice(controllerObj.DeviceIdentificationNoSimulation, c)))
                    if (module.Devices.Exists(d => IsMatchDevice((deviceObj as IDeviceObject5).DeviceIdentificationNoSimulation, d)))
                        return true;

            return false;
        }

        internal bool IsMatchedDevice(int type, string id, string version)
        {
            foreach (var module in _modules)
                if (module.Controllers.Exists(c => IsMatchDevice(type, id, version, c)))
                    return true;

            return false;
        }

        internal bool IsMatchControllerForModuleFWUpdate(IDeviceIdentification id)
        {
            foreach (var module in _modules)
                if (module.Controllers.Exists(c => IsMatchDevice(id, c)))
                    return true;

            return false;
        }

        public IEnumerable<string> DeviceSeriesList
        {
            get { return _devSeriesList; }
        }

        /// <summary>
        /// Tries the ver_range first; if that fails and a ddf_ver_range is set, the same comparison
        /// is repeated with it, so either range can produce a match. A blank or whitespace-only ddf
        /// range ends with false.
        /// </summary>
        private bool IsMatchDevice(IDeviceIdentification deviceId, DeviceObjectInfo deviceInfo)
        {
            if (Utility.IsMatchWithCompatibleVersion(deviceId.Type, deviceId.Id, deviceId.Version, deviceInfo.Type, deviceInfo.Id, deviceInfo.CompatibleVersion))
                return true;

            if (string.IsNullOrWhiteSpace(deviceInfo.CompatibleDDFVersion))
                return false;

            if (Utility.IsMatchWithCompatibleVersion(deviceId.Type, deviceId.Id, deviceId.Version, deviceInfo.Type, deviceInfo.Id, deviceInfo.CompatibleDDFVersion))
                return true;
            return false;
        }

        /// <summary>
        /// Unlike the overload above, only ver_range is consulted here, with no ddf_ver_range
        /// fallback.
        /// </summary>
        private bool IsMatchDevice(int type, string id, string version, DeviceObjectInfo deviceInfo)
        {
            return Utility.IsMatchWithCompatibleVersion(type, id, version, deviceInfo.Type, deviceInfo.Id, deviceInfo.CompatibleVersion);
        }

        internal class Module
        {
            [JsonProperty(PropertyName = "controllers", Required = Required.Always)]
            public List<DeviceObjectInfo> Controllers { get; set; }

            [JsonProperty(PropertyName = "devices", Required = Required.Always)]
            public List<DeviceObjectInfo> Devices { get; set; }
        }

        public class DeviceObjectInfo
        {
            [JsonProperty(PropertyName = "type", Required = Required.Always)]
            public int Type { get; set; }
            [JsonProperty(PropertyName = "id", Required = Required.Always)]
            public string Id { get; set; }
            [JsonProperty(PropertyName = "ver_range", Required = Required.Default)]
            public string CompatibleVersion { get; set; } = string.Empty;
            [JsonProperty(PropertyName = "ddf_ver_range", Required = Required.Default)]
            public string CompatibleDDFVersion { get; set; } = string.Empty;
        }
    }
}
