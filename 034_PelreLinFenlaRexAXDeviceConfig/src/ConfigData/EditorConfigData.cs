/*
 * Holds editor matching configuration deserialized from JSON: a "params" map from subcategory to
 * allowed parameter ids, and a "matchings" list of device editor entries. Every device query goes
 * through FindDeviceEditorInfo, which scans the entries in list order and stops at the first one
 * whose FindTargetDevice accepts the device. List order therefore decides which entry wins when
 * several could match. The IsMatchedDevice overloads and GetMatchInfo then test or convert that
 * single entry and its target device, while ContainsParam consults only the params map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.FenlaRex.AXDeviceConfig.Itf;
using Newtonsoft.Json;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.AXDeviceConfig.ConfigData
{
    internal class EditorConfigData : IEditorConfigData, IEditorConfigData2
    {
        /// <summary>
        /// Json.NET can assign the private setter because the property carries JsonProperty; the
        /// keys are subcategory names.
        /// </summary>
        [JsonProperty("params")]
        public Dictionary<string, List<long>> EditorParams { get; private set; }

        [JsonProperty("matchings")]
        public List<DeviceEditorInfo> DeviceEditorList { get; private set; }

        public static EditorConfigData FromJson(string json)
        {
            // Malformed JSON makes Json.NET throw here instead of returning an object.
            return JsonConvert.DeserializeObject<EditorConfigData>(json);
        }

        #region IEditorConfigData接口
        public bool IsMatchedDevice(IDeviceObject deviceObject)
        {
            IDeviceEditorInfo editorInfo;
            ITargetDevice targetDevice;
            if (!FindDeviceEditorInfo(deviceObject, out editorInfo, out targetDevice))
            {
                return false;
            }

            return true;
        }

        public bool IsMatchedDevice(IDeviceObject deviceObject, int connectorId)
        {
            IDeviceEditorInfo editorInfo;
            ITargetDevice targetDevice;
            if (!FindDeviceEditorInfo(deviceObject, out editorInfo, out targetDevice))
            {
                return false;
            }

            // Both conditions must hold. For example, connector 2 against a ConnectorId of 2 whose
            // target device lists no pages still returns false.
            return connectorId == editorInfo.ConnectorId && targetDevice.PageGuidList.Count > 0;
        }

        /// <summary>
        /// 检查是否在Editor配置中
        /// </summary>
        /// <param name="deviceObject">被检查的设备</param>
        /// <param name="subcategory">Editor配置的子类型</param>
        public bool IsMatchedDevice(IDeviceObject deviceObject, string subcategory)
        {
            IDeviceEditorInfo editorInfo;
            ITargetDevice targetDevice;
            if (!FindDeviceEditorInfo(deviceObject, out editorInfo, out targetDevice))
            {
                return false;
            }

            // Ordinal, case-sensitive comparison; two nulls compare equal, so a null subcategory
            // matches a target device with no subcategory.
            return string.Equals(subcategory, targetDevice.Subcategory);
        }

        public bool FindDeviceEditorInfo(IDeviceObject deviceObject, out IDeviceEditorInfo editorInfo, out ITargetDevice targetDevice)
        {
            editorInfo = null;
            targetDevice = null;
            if (deviceObject == null)
            {
                return false;
            }

            // The first match wins, and later entries are never examined once one of them accepts
            // the device.
            foreach (DeviceEditorInfo tempEditorInfo in DeviceEditorList)
            {
                if (tempEditorInfo.FindTargetDevice(deviceObject, out targetDevice))
                {
                    editorInfo = tempEditorInfo;
                    return true;
                }
            }

            return false;
        }

        public bool CanMatchDevice(IDeviceIdentification id, string subcategory)
        {
            if (id == null)
            {
                return false;
            }

            ITargetDevice targetDevice;
            foreach (DeviceEditorInfo tempEditorInfo in DeviceEditorList)
            {
                if (tempEditorInfo.FindTargetDevice(id, out targetDevice))
                {
                    // Returns on the first entry that recognises the identification even if its
                    // subcategory differs, so a later entry with the right subcategory cannot make
                    // this true.
                    return string.Equals(subcategory, targetDevice.Subcategory);
                }
            }

            return false;
        }

        public bool GetMatchInfo(IDeviceObject deviceObject, out IDeviceMatchInfo matchInfo)
        {
            matchInfo = null;

            IDeviceEditorInfo editorInfo;
            ITargetDevice targetDevice;
            if (!FindDeviceEditorInfo(deviceObject, out editorInfo, out targetDevice))
            {
                return false;
            }

            // A matched device with no pages counts as no match here, the same as in the connector
            // overload.
            if (targetDevice.PageGuidList.Count < 1)
            {
                return false;
            }

            List<Guid> pageGuidList = new List<Guid>();
            foreach (string pageGuid in targetDevice.PageGuidList)
            {
                // new Guid throws FormatException if a configured page string is not a valid GUID,
                // and the EditorGuid conversion below behaves the same way.
                pageGuidList.Add(new Guid(pageGuid));
            }

            matchInfo = new DeviceMatchInfo
            {
                Subcategory = targetDevice.Subcategory,
                EditorGuid = new Guid(editorInfo.EditorGuid),
                PageGuidList = pageGuidList,
                Params = editorInfo.Params
            };
            return true;
        }
        #endregion

        #region IEditorConfigData2接口
        public bool ContainsParam(string subcategory, long paramId)
        {
            List<long> paramIdList;
            // Dictionary.TryGetValue throws ArgumentNullException for a null subcategory, while an
            // unknown subcategory simply yields false.
            if (!EditorParams.TryGetValue(subcategory, out paramIdList))
            {
                return false;
            }

            return paramIdList.Contains(paramId);
        }

        public IEnumerable<IDeviceEditorInfo> GetDeviceEditorInfo()
        {
            // Returns a read-only wrapper over the live list, so callers cannot add or remove
            // entries but still see the same entry objects.
            return DeviceEditorList.AsReadOnly();
        }
        #endregion
    }
}
