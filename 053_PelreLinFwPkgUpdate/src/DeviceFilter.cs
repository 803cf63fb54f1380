/*
 * Holds the matching groups read from the "matchings" JSON array and answers whether a device, a
 * module-update target or a controller fits any group, passing each test to DeviceInfoList.
 */
using System.Collections.Generic;
using System.Linq;
using PelreLin.FenlaRex.ControlLib.Utility;
using Newtonsoft.Json;

namespace PelreLin.FwPkg.Update
{
    using PELTELOR.ElreVia.Core.Device;
    using PELTELOR.ElreVia.DeviceObject;

    internal class DeviceFilter
    {
        [JsonProperty("matchings")]
        protected List<DeviceInfoList> _devices;
        public bool IsMatchedDevice(IDeviceObject deviceObj)
        {
            if (deviceObj == null)
                return false;

            // Returns true as soon as one group matches; a missing or empty group list gives
            // false.
            if (_devices != null && _devices.Any() && _devices.Any(dev => dev.IsMatchedDevice(deviceObj)))
                return true;

            return false;
        }

        public bool IsModuleUpdateMatchedDevice(int type, string id, string version)
        {
            if (_devices.Any(dev => dev.IsMatchedDevice(type, id, version)))
                return true;

            return false;
        }

        public bool IsModuleUpdateMatchedController(IDeviceIdentification id)
        {
            return _devices.Exists(dev => dev.IsMatchControllerForModuleFWUpdate(id));
        }

        /// <summary>
        /// Series names are joined group by group in list order, so a name listed in two groups
        /// appears twice in the result.
        /// </summary>
        public IEnumerable<string> GetDeviceSeriesList()
        {
            var result = new List<string>();
            foreach (var deviceInfo in _devices)
                result.AddRange(deviceInfo.DeviceSeriesList);

            return result;
        }
    }
}
