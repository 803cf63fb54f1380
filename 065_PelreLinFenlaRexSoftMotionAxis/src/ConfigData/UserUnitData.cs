/*
 * Looks up display units for a device's parameters from an embedded JSON table, loaded once
 * through UserUnitData.Instance. A device group applies when one of its entries has the same type
 * and an id that ControlLib's IsCompatibleId accepts. One GetUserUnit overload keys on connector
 * and parameter id, the other on an SDO index and subindex with a choice per motor type. Both
 * return the first hit in file order, or an empty string when nothing matches. IsSquaredUserUnit
 * builds on the SDO overload.
 */
using System.IO;
using PELTELOR.ElreVia.Core.Device;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.ControlLib.Utility;
using Newtonsoft.Json;

namespace PelreLin.FenlaRex.SoftMotionAxis.ConfigData
{
    internal class UserUnitData
    {
        private const string CONFIG_DATA_RESOURCE_NAME = "PelreLin.FenlaRex.SoftMotionAxis.ConfigData.UserUnit.json";
        private static UserUnitParams _instance = null;

        protected UserUnitData()
        {
        }

        public static UserUnitParams Instance
        {
            get
            {
                if (_instance == null)
                {
                    Stream stream = typeof(UserUnitData).Assembly.GetManifestResourceStream(CONFIG_DATA_RESOURCE_NAME);
                    using (StreamReader sr = new StreamReader(stream))
                    {
                        string json = sr.ReadToEnd();
                        _instance = JsonConvert.DeserializeObject<UserUnitParams>(json);
                    }
                }
                return _instance;
            }
        }
    }

    internal class UserUnitParams
    {
        [JsonProperty("user_unit_data")]
        protected System.Collections.Generic.List<DeviceUserUnit> _userUnitDataList;

        /// <summary>
        /// Within each matching device group, the unit groups are tried in order. The first one
        /// that holds the connector and then the parameter id supplies the unit. A unit group that
        /// has the connector but not the parameter does not stop the search.
        /// </summary>
        public string GetUserUnit(IDeviceIdentification deviceId, int connectorId, ulong parameterId)
        {
            foreach (DeviceUserUnit info in _userUnitDataList)
            {
                if (info.DeviceList.Exists(
                    dev => dev.Type.Equals(deviceId.Type) && ControlLib.Utility.Utility.IsCompatibleId(dev.Id, deviceId.Id)))
                {
                    foreach (UserUnit item in info.UserUnitList)
                    {
                        // Find returns null when no entry has this connector, and the search then
                        // moves on to the next group.
                        Param param = item.ParamList.Find(p => p.ConnectorId.Equals(connectorId))
                            ?.Param.Find(p => p.ParamId.Equals(parameterId));
                        if (param != null)
                        {
                            return param.Unit;
                        }
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Takes the first unit group that has an SDO at index and subIndex with at least one unit.
        /// Among that SDO's units, the one for motorType is used; otherwise the first listed unit
        /// is used. For example, an SDO with units only for another motor type still returns that
        /// unit's value when called with the DeltaSPM default.
        /// </summary>
        public string GetUserUnit(IDeviceIdentification deviceId, ushort index, byte subIndex,
            SMMotorType motorType = SMMotorType.DeltaSPM)
        {
            foreach (DeviceUserUnit info in _userUnitDataList)
            {
                if (info.DeviceList.Exists(
                    dev => dev.Type.Equals(deviceId.Type) && ControlLib.Utility.Utility.IsCompatibleId(dev.Id, deviceId.Id)))
                {
                    foreach (UserUnit item in info.UserUnitList)
                    {
                        SDO sdo = item.SDOList.Find(
                            s => s.Index.Equals(index) && s.SubIndex.Equals(subIndex));

                        // Skipping SDOs that have no units keeps sdo.Unit[0] below in range and
                        // lets a later unit group supply the value.
                        if (sdo == null || sdo.Unit == null || sdo.Unit.Count == 0)
                        {
                            continue;
                        }

                        Unit unit = sdo.Unit.Find(u => u.MotorType == motorType);

                        return unit != null ? unit.Value : sdo.Unit[0].Value;
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// True when the unit text of the homing acceleration SDO contains "s^2". An unlisted
        /// device yields an empty string and so returns false.
        /// </summary>
        public bool IsSquaredUserUnit(IDeviceIdentification deviceId)
        {
            return GetUserUnit(deviceId, Constants.HOMING_ACCELERATION_INDEX,
                Constants.HOMING_ACCELERATION_SUBINDEX).Contains("s^2");
        }
    }

    /// <summary>
    /// The classes below mirror the resource's JSON shape: device lists paired with unit groups,
    /// and each unit group holds SDO-keyed and connector-keyed units.
    /// </summary>
    internal class DeviceUserUnit
    {
        [JsonProperty("devices")]
        public System.Collections.Generic.List<DeviceInfo> DeviceList { get; set; }

        [JsonProperty("user_units")]
        public System.Collections.Generic.List<UserUnit> UserUnitList { get; set; }
    }

    internal class DeviceInfo
    {
        [JsonProperty("type")]
        public int Type { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }
    }

    internal class UserUnit
    {
        [JsonProperty("sdos")]
        public System.Collections.Generic.List<SDO> SDOList { get; set; }

        [JsonProperty("params")]
        public System.Collections.Generic.List<Params> ParamList { get; set; }
    }

    internal class SDO
    {
        [JsonProperty("index")]
        public ushort Index { get; set; }

        [JsonProperty("subindex")]
        public byte SubIndex { get; set; }

        [JsonProperty("unit")]
        public System.Collections.Generic.List<Unit> Unit { get; set; }
    }

    /// <summary>
    /// The unit text of one SDO for a single motor type.
    /// </summary>
    internal class Unit
    {
        [JsonProperty("motortype")]
        public SMMotorType MotorType { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }
    }

    internal class Params
    {
        [JsonProperty("connector_id")]
        public int ConnectorId { get; set; }

        [JsonProperty("param")]
        public System.Collections.Generic.List<Param> Param { get; set; }
    }

    internal class Param
    {
        [JsonProperty("param_id")]
        public ulong ParamId { get; set; }

        [JsonProperty("unit")]
        public string Unit { get; set; }
    }
}
