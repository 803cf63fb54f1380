/*
 * Corrects a device identification to the device type a given controller expects, using an
 * embedded JSON table. FindExpectedDeviceType looks for entries whose controllers match the root
 * update's new device, then for an entry device whose compatible id matches the given one. For
 * that device it finds the controller's Parent connector on the configured interface and reads a
 * version from a host parameter on that connector or on the device object's connectors. It then
 * asks the repository for a matching module, and the module's id replaces the input. When no entry
 * yields a module, the input identification comes back unchanged.
 */
using System.IO;
using System.Reflection;
using PELTELOR.ElreVia.Core.Device;
using Newtonsoft.Json;
using System.Collections.Generic;
using PelreLin.FenlaRex.Core.Interface;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.Core.DeviceConverter.ProcessHandlers
{
    internal class ExpectedDeviceTypeConfig
    {
        private const int REV_LENGTH = 8; // 版號的長度，DiaDeviceProperty::Id 數字部分的固定長度
        private const string CONFIG_DATA_RESOURCE_NAME = "PelreLin.FenlaRex.Core.DeviceConverter.Process.Handlers.ExpectedDeviceTypeConfig.json";

        private static ExpectedDeviceTypeConfigData _configData;
        public static ExpectedDeviceTypeConfigData ConfigData
        {
            get
            {
                // Parsed on first access and kept in the static field afterwards; loading reads
                // the whole embedded resource as one string before deserializing it.
                if (_configData != null)
                    return _configData;
                using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(CONFIG_DATA_RESOURCE_NAME))
                using (StreamReader reader = new StreamReader(stream))
                {
                    _configData = ExpectedDeviceTypeConfigData.FromJson(reader.ReadToEnd());
                    return _configData;
                }
            }
        }

        /// <summary> 
        /// 判斷給定的 Device 是否為 Controller 期望的設備類型，如果不是的話，取得期望的類型
        /// Exp)
        ///  Controller: CPU926-GM
        ///  ErrDev(在 ProjectInfoControlGateWay11.cfgm 裡的設備類型): NT924-A11-PC
        ///  ExpDev(CPU926-GM 期望的設備類型): DxN110
        ///  ExpDev_DeviceId: PELTELOR.ElreVia.Core.Device.DeviceIdentification
        /// </summary>
        /// <param name="rootDeviceUpdate">設備卡片的實例</param>
        /// <param name="deviceId">設備的型號</param>
        /// <returns>更正後期望的設備型號</returns>
        public static IDeviceIdentification FindExpectedDeviceType(IDeviceUpdate rootDeviceUpdate, IDeviceIdentification deviceId)
        {
            if (deviceId == null)
            {
                throw new System.ArgumentException("deviceId is null!");
            }

            // The controller is the root update's new device. It is matched by type and id, with
            // an empty compatible version passed to IsMatchWithCompatibleVersion instead of a
            // version range.
            IDeviceIdentification controllerId = rootDeviceUpdate.NewDeviceId;
            // Entries are visited in JSON order; an entry whose controller list does not match is
            // skipped.
            foreach (var paraInfo in ConfigData.ParameterList)
            {
                // 是目標控制器則找出期望值並直接回傳
                if (!paraInfo.Controllers.Exists(
                    devId => ControlLib.Utility.Utility.IsMatchWithCompatibleVersion(
                        controllerId.Type, controllerId.Id, controllerId.Version,
                        devId.Type, devId.Id, string.Empty) ) )

                {
                    // 不是目標控制器，檢查下一筆
                    continue;
                }

                // The first controller-matching entry that does not list this device ends the
                // search at once and returns the input, without looking at later entries.
                ExpectedDeviceTypeDevice expDevInfo = paraInfo.Devices.Find(devId => IsDeviceEqual(deviceId, devId));
                if (expDevInfo == null)
                {
                    return deviceId;
                }

                IDiaDeviceProperty defaultModule; //CPU926-GM(Rev.4.0) => DxN110
                // If no default module can be resolved for this entry, the loop goes on to later
                // entries whose controllers match.
                if (TryGetDefaultModule(APEnvironment.ElreViaDevRepo.GetDevice(controllerId), expDevInfo, out defaultModule))
                {
                    return defaultModule.Id;
                }
            }

            return deviceId;
        }

        private static bool IsDeviceEqual(IDeviceIdentification deviceId, ExpectedDeviceTypeDevice devInfo)
        {
            string compId;
            // GetCompatibleId maps the device id and version to a compatible id. A failed mapping
            // means no match; otherwise the ids are compared ignoring case.
            return ControlLib.Utility.Utility.GetCompatibleId(deviceId.Id, deviceId.Version, false, out compId) &&
                devInfo.Id.Equals(compId, System.StringComparison.InvariantCultureIgnoreCase);
        }

        private static bool TryGetConnector(PELTELOR.ElreVia.DeviceObject.IDeviceDescription deviceDescription, ExpectedDeviceTypeDevice devInfo, out PELTELOR.ElreVia.DeviceObject.IConnector7 connector)
        {
            // Only the first connector whose interface matches, ignoring case, is considered. It
            // is always handed out through the out parameter, but the result is true only when its
            // role is Parent, and later connectors are not examined.
            connector = null;
            foreach (PELTELOR.ElreVia.DeviceObject.IConnector7 conn in deviceDescription.Connectors)
            {
                if (conn.Interface.Equals(devInfo.ConnectorInterface, System.StringComparison.InvariantCultureIgnoreCase))
                {
                    connector = conn;
                    return connector.ConnectorRole.Equals(PELTELOR.ElreVia.DeviceObject.ConnectorRole.Parent);
                }
            }
            return false;
        }

        // deviceId -> deviceProperty: NT924-A11-PC => FenlaRexDeviceProperty
        private static bool TryGetDefaultModule(PELTELOR.ElreVia.DeviceObject.IDeviceDescription deviceDescription, ExpectedDeviceTypeDevice devInfo, out IDiaDeviceProperty devProperty)
        {
            devProperty = null;

            if (!TryGetConnector(deviceDescription, devInfo, out var connector))
            {
                return false;
            }

            var type = devInfo.Type;
            var id = devInfo.Id;
            // When a version can be read from the connector, the id is adjusted and a property
            // compatible with that version is required, with no fall-back to the latest one. When
            // no version is found, the latest property for the plain type and id is used.
            if(TryGetDeviceVersion(devInfo, connector, out string deviceVersion))
            {
                id = ConvertId(type, id, deviceVersion);
                if (APEnvironment.DeviceTypeHelper.GetCompatibleDeviceProperty(type, id, deviceVersion, out devProperty))
                {
                    return true;
                }
            }
            else if (APEnvironment.DiaDeviceRepo.GetLatestDeviceProperty(type, id, out devProperty))
            {
                return true;
            }

            return false;
        }

        private static string ConvertId(int type, string id, string version)
        {
            if (!type.Equals(65))
            {
                return id;
            }

            return id + version.Replace('.', '0').PadLeft(REV_LENGTH, '0');
        }

        private static bool TryGetDeviceVersion(ExpectedDeviceTypeDevice devInfo, PELTELOR.ElreVia.DeviceObject.IConnector7 connector, out string version)
        {
            // The configured parameter id goes through Convert.ToInt32 with the invariant culture
            // before the lookup. A version counts as found only when the formatted result is not
            // blank.
            var hostParameterId = System.Convert.ToInt32(devInfo.HostParameterId, System.Globalization.CultureInfo.InvariantCulture);
            version = GetDeviceVersion(connector, hostParameterId, devInfo.ParameterType);
            return !string.IsNullOrWhiteSpace(version);
        }

        private static string GetDeviceVersion(PELTELOR.ElreVia.DeviceObject.IConnector7 connector, int parameterId, string parameterType)
        {
            if (ContainsParameter(connector.GetDeviceObject(), connector, parameterId, parameterType, out string value))
            {
                // 17100805 (hex: 0x104F005) => 1.4.240.5
                APEnvironment.LanguageModelMgr.GetConverterFromIEC().GetInteger(value, out object valInt, out PELTELOR.ElreVia.Core.LanguageModel.TypeClass typeClass);
                // Each byte of the 32-bit value becomes one dotted part, highest byte first, so
                // 0x01020304 gives 1.2.3.4.
                uint version = System.Convert.ToUInt32(valInt);
                return string.Format("{0}.{1}.{2}.{3}",
                                        (version & 0xFF000000) >> 24,
                                        (version & 0x00FF0000) >> 16,
                                        (version & 0x0000FF00) >> 8,
                                        (version & 0x000000FF));
            }
            // Returned when no matching, non-blank parameter exists; TryGetDeviceVersion treats it
            // as no version.
            return string.Empty;
        }


        private static bool ContainsParameter(PELTELOR.ElreVia.DeviceObject.IDeviceObject devObj, PELTELOR.ElreVia.DeviceObject.IConnector7 connector, int parameterId, string parameterType, out string value)
        {
            // The connector's own host parameters are searched first, then each connector of the
            // device object in order; the first hit supplies the value.
            if (ContainsParameter(connector, parameterId, parameterType, out value))
            {
                return true;
            }
            else if (devObj == null)
            {
                return false;
            }

            foreach (PELTELOR.ElreVia.DeviceObject.IConnector7 child in devObj.Connectors)
            {
                if (ContainsParameter(child, parameterId, parameterType, out value))
                {
                    return true;
                }
            }
            return false;
        }

        private static bool ContainsParameter(PELTELOR.ElreVia.DeviceObject.IConnector connector, int parameterId, string parameterType, out string value)
        {
            value = string.Empty;
            // A hit needs the parameter to exist, to have a type equal to parameterType ignoring
            // case, and to hold a non-blank value. On a type mismatch the value stays empty.
            if (connector.HostParameterSet.Contains(parameterId))
            {
                if (!(connector.HostParameterSet.GetParameter(parameterId) as PELTELOR.ElreVia.DeviceObject.IParameter10).ParamType.Equals(
                    parameterType, System.StringComparison.InvariantCultureIgnoreCase))
                {
                    return false;
                }
                value = (connector.HostParameterSet.GetParameter(parameterId) as PELTELOR.ElreVia.DeviceObject.IDataElement).Value;
                return !string.IsNullOrWhiteSpace(value);
            }
            return false;
        }
    }

    /// <summary> Json 檔報文結構 </summary>
    public class ExpectedDeviceTypeConfigData
    {
        /// <summary> 參數檢測資訊列表 </summary>
        [JsonProperty("parameters")]
        public List<ExpectedDeviceTypeParameterInfo> ParameterList { get; private set; }

        /// <summary> 物件反序列化 </summary>
        /// <param name="json">Json 格式 String</param>
        /// <returns>反序列化物件</returns>
        public static ExpectedDeviceTypeConfigData FromJson(string json)
            => JsonConvert.DeserializeObject<ExpectedDeviceTypeConfigData>(json);
    }

    /// <summary>
    /// One table entry: the controllers it applies to, and the devices that, under those
    /// controllers, are replaced by a default module found through the controller's connector.
    /// </summary>
    public class ExpectedDeviceTypeParameterInfo
    {
        /// <summary> 檢測裝置列表，若比較設備不屬於此範圍內則跳過 </summary>
        [JsonProperty("controllers")]
        public List<ExpectedDeviceTypeController> Controllers { get; set; }

        /// <summary> 檢測裝置列表，若比較設備不屬於此範圍內則跳過 </summary>
        [JsonProperty("devices")]
        public List<ExpectedDeviceTypeDevice> Devices { get; set; }
    }

    /// <summary> Controller 設備資訊 </summary>
    public class ExpectedDeviceTypeController
    {
        /// <summary> 設備類型, 設備 <see cref="PELTELOR.ElreVia.Core.Device.IDeviceIdentification.Type" /> </summary>
        [JsonProperty("type")]
        public int Type { get; set; }

        /// <summary> 設備ID，設備 <see cref="PELTELOR.ElreVia.Core.Device.IDeviceIdentification.Id" /> </summary>
        [JsonProperty("id")]
        public string Id { get; set; }
    }

    /// <summary> Json 檔需要檢查的設備裝置資訊 </summary>
    public class ExpectedDeviceTypeDevice
    {
        /// <summary> 設備類型, 設備 <see cref="PELTELOR.ElreVia.Core.Device.IDeviceIdentification.Type" /> </summary>
        [JsonProperty("type")]
        public int Type { get; set; }

        /// <summary> 設備ID，設備 <see cref="PELTELOR.ElreVia.Core.Device.IDeviceIdentification.Id" /> </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary> 裝置參數 ID，參數比較方式為 <see cref="PELTELOR.ElreVia.Core.Device.IDeviceIdentification.Version" /> </summary>
        [JsonProperty("host_parameter_id")]
        public int HostParameterId { get; set; }

        /// <summary>
        /// 連接器介面名稱
        /// </summary>
        [JsonProperty("conn_interface")]
        public string ConnectorInterface { get; set; }

        /// <summary>
        /// 參數型態
        /// </summary>
        [JsonProperty("para_type")]
        public string ParameterType { get; set; }
    }
}
