/*
 * Maps a device identification to a homing mode name using a table embedded as a JSON resource,
 * loaded once on the first access of HomingModeTypeData.Instance and shared afterwards.
 * GetHomingModeType returns the mode of the first group whose device list holds the same type and
 * an id equal when case is ignored. When no group matches, a ControlLib constant is returned
 * instead.
 */
using PELTELOR.ElreVia.Core.Device;
using Newtonsoft.Json;
using System;
using System.IO;

namespace PelreLin.FenlaRex.SoftMotionAxis.ConfigData
{
    internal class HomingModeTypeData
    {
        private const string CONFIG_DATA_RESOURCE_NAME = "PelreLin.FenlaRex.SoftMotionAxis.ConfigData.HomingModeTypeConfig.json";
        private static HomingModeTypeConfig _instance = null;

        protected HomingModeTypeData()
        {
        }

        public static HomingModeTypeConfig Instance
        {
            get
            {
                if (_instance == null)
                {
                    Stream stream = typeof(HomingModeTypeData).Assembly.GetManifestResourceStream(CONFIG_DATA_RESOURCE_NAME);
                    using (StreamReader sr = new StreamReader(stream))
                    {
                        string json = sr.ReadToEnd();
                        _instance = JsonConvert.DeserializeObject<HomingModeTypeConfig>(json);
                    }
                }
                return _instance;
            }
        }
    }

    internal class HomingModeTypeConfig
    {
        [JsonProperty("homing_mode_config")]
        protected System.Collections.Generic.List<HomingModeTypeParam> _homingModeTypeList;

        /// <summary>
        /// Groups are checked in file order, so a device listed in two groups gets the earlier
        /// group's mode. Id comparison ignores case, so ids that differ only in letter case match.
        /// </summary>
        public string GetHomingModeType(IDeviceIdentification deviceId)
        {
            foreach (HomingModeTypeParam param in _homingModeTypeList)
            {
                if (param.DeviceList.Find(
                    dev => dev.Type.Equals(deviceId.Type) &&
                        string.Equals(dev.Id, deviceId.Id, StringComparison.OrdinalIgnoreCase)) != null)
                {
                    return param.HomingModeType;
                }
            }
            // Devices absent from every group get this ControlLib constant.
            return ControlLib.Constants.HOMING_MODE_IMSBU;
        }
    }

    internal class HomingModeTypeParam
    {
        [JsonProperty("devices")]
        public System.Collections.Generic.List<DeviceInfo> DeviceList { get; set; }

        [JsonProperty("homing_mode_type")]
        public string HomingModeType { get; set; }
    }
}
