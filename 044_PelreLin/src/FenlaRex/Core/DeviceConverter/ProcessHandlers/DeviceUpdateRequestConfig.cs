/*
 * Loads an embedded JSON table and uses it to find the parameter checks that apply to a given
 * device identification. DeviceUpdateRequestConfig reads the resource on first access to
 * ConfigData and keeps the deserialized DeviceUpdateRequestConfigData in a static field.
 * FindParameterInfo then walks each ParameterInfo and its Devices, matching type, id and version
 * range through IsMatchWithCompatibleVersion. ParameterInfo, UnExpectedMsg and DeviceInfo are the
 * shapes the JSON entries deserialize into, and UnExpectedMsg turns its key into display text from
 * the resource manager.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using PELTELOR.ElreVia.Core.Device;
using PelreLin.FenlaRex.ControlLib.Utility;
using Newtonsoft.Json;
using System.Collections.Generic;
using PelreLin.FenlaRex.Core.Interface;
using PELTELOR.ElreVia.Core.Messages;
using PelreLin.FenlaRex.Core.Resources;

namespace PelreLin.FenlaRex.Core.DeviceConverter.ProcessHandlers
{
    internal class DeviceUpdateRequestConfig
    {
        /// <summary>
        /// Manifest resource name of the embedded JSON; it has to equal the resource's full name in
        /// this assembly, or GetManifestResourceStream returns null and the reader cannot be built.
        /// </summary>
        private const string CONFIG_DATA_RESOURCE_NAME = "PelreLin.FenlaRex.Core.DeviceConverter.Process.Handlers.DeviceUpdateRequestConfig.json";

        private static DeviceUpdateRequestConfigData _configData;
        public static DeviceUpdateRequestConfigData ConfigData
        {
            get
            {
                // Once parsed, the same data is reused on every later call; the resource is read
                // again only while the field is still null.
                if (_configData != null)
                    return _configData;
                using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(CONFIG_DATA_RESOURCE_NAME))
                using (StreamReader reader = new StreamReader(stream))
                {
                    _configData = DeviceUpdateRequestConfigData.FromJson(reader.ReadToEnd());
                    return _configData;
                }
            }
        }

        /// <summary>
        /// 透過設備型號取得卡片更新中期望值的檢測列表
        /// </summary>
        /// <param name="deviceId">設備型號編號</param>
        /// <param name="parameterList">檢測列表</param>
        /// <returns>是否有找到</returns>
        public static bool FindParameterInfo(PELTELOR.ElreVia.Core.Device.IDeviceIdentification deviceId, out List<ParameterInfo> parameterList)
        {
            if (deviceId == null)
            {
                throw new System.ArgumentException("deviceId is null!");
            }

            // Each entry is added at most once, because the break stops at its first matching
            // device. Entries with no matching device are left out, and an empty list makes the
            // method return false.
            parameterList = new List<ParameterInfo>();
            foreach (var paraInfo in ConfigData.ParameterList)
            {
                foreach (var devInfo in paraInfo.Devices)
                {
                    if (ControlLib.Utility.Utility.IsMatchWithCompatibleVersion(deviceId.Type, deviceId.Id, deviceId.Version, devInfo.Type, devInfo.Id, devInfo.CompatibleVersion))
                    {
                        parameterList.Add(paraInfo);
                        break;
                    }
                }
            }

            return parameterList.Any();
        }

    }

    /// <summary> Json 檔報文結構 </summary>
    internal class DeviceUpdateRequestConfigData
    {
        /// <summary> 參數檢測資訊列表 </summary>
        [JsonProperty("parameters")]
        public List<ParameterInfo> ParameterList { get; private set; }

        /// <summary> 物件反序列化 </summary>
        /// <param name="json">Json 格式 String</param>
        /// <returns>反序列化物件</returns>
        public static DeviceUpdateRequestConfigData FromJson(string json) => JsonConvert.DeserializeObject<DeviceUpdateRequestConfigData>(json);
    }

    /// <summary> Json 檔設備參數資訊 </summary>
    public class ParameterInfo
    {
        /// <summary> 母設備的連接口 </summary>
        [JsonProperty("connId")]
        public string ConnectorId { get; private set; }

        /// <summary> 檢測參數 ID </summary>
        [JsonProperty("paramId")]
        public int Id { get; private set; }

        /// <summary> 檢測參數元件路徑 </summary>
        [JsonProperty("componentPath")]
        public string ComponentPath { get; private set; }

        /// <summary> 檢測參數期望值 </summary>
        [JsonProperty("expectValue")]
        public string ExpectValue { get; set; }

        /// <summary> 當期望值不符合時，要顯示的報文資訊 </summary>
        [JsonProperty("unexpectMsgs")]
        public List<UnExpectedMsg> UnExpectedMsgs { get; set; }

        /// <summary> 檢測裝置列表，若比較設備不屬於此範圍內則跳過 </summary>
        [JsonProperty("devices")]
        public DeviceInfo[] Devices { get; set; }

        /// <summary>
        /// Two entries are equal when connector id, parameter id and component path all match; the
        /// expected value, the messages and the device list play no part.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is ParameterInfo param)
            {
                if (!param.ConnectorId.Equals(this.ConnectorId))
                {
                    return false;
                }
                
                if (!param.Id.Equals(this.Id))
                {
                    return false;
                }

                if (!param.ComponentPath.Equals(this.ComponentPath))
                {
                    return false;
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Hashes the same three fields through an anonymous type, so entries that Equals treats as
        /// equal also share a hash code in hash-based collections.
        /// </summary>
        public override int GetHashCode() => new { ConnectorId, Id, ComponentPath }.GetHashCode();
    }

    /// <summary> Json 檔期望值不同時的報文資訊 </summary>
    public class UnExpectedMsg : IUnExpectedMsg
    {
        /// <summary>
        /// Cache for Message, filled on the first read by looking up MessageKey in the resource
        /// manager; a null lookup leaves it empty, so the next read tries again.
        /// </summary>
        string _message;

        /// <summary> 報文類型 </summary>
        [JsonProperty("type")]
        public DeviceUpdateReqMsgType DeviceUpdateReqMsgType { get; set; }

        /// <summary> 完整報文 Key </summary>
        [JsonProperty("messageKey")]
        public string MessageKey { get; set; }

        /// <summary>
        /// 報文等級
        /// </summary>
        [JsonProperty("severity")]
        public Severity Severity { get; set; }

        /// <summary> 完整報文字串 </summary>
        [JsonIgnore] public string Message => _message ?? (_message = Resource.ResourceManager.GetString(MessageKey));
    }

    /// <summary> Json 檔設備裝置資訊 </summary>
    public class DeviceInfo
    {
        /// <summary> 設備類型, 設備 <see cref="PELTELOR.ElreVia.Core.Device.IDeviceIdentification.Type" /> </summary>
        [JsonProperty("type")]
        public int Type { get; private set; }

        /// <summary> 設備ID，設備 <see cref="PELTELOR.ElreVia.Core.Device.IDeviceIdentification.Id" /> </summary>
        [JsonProperty("id")]
        public string Id { get; private set; }

        /// <summary> 相容設備版號，若沒有設置此欄位，則視為版號必須完全一致才相容 </summary>
        [JsonProperty("ver_range", Required = Required.Default)]
        public string CompatibleVersion { get; private set; } = string.Empty;
    }
}
