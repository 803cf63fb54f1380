/*
 * Decides from an embedded JSON view configuration whether a device has a matching parameter view,
 * and which view GUID belongs to it. ConfigData reads and parses the resource once, on first use.
 * SupportedDevices flattens the device lists of all view entries into one list, which is also
 * built once and cached. The IsSupported overloads test a device identification against that list,
 * and one of them also requires non-empty custom device info and a matching connector ID.
 * GetViewGuid walks the configuration in file order and returns the view of the first device entry
 * whose ID occurs in the device's ID.
 */
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObjectEditor.GenericCanDevice;
using PELTELOR.ElreVia.DeviceObjectEditor.GenericEthernetDevice;
using PelreLin.FenlaRex.CommonUtilities.IO;
using PelreLin.FenlaRex.CommonUtilities.Series;
using PelreLin.FenlaRex.CommonUtilities.Utility;
using ZALVIRIA.AXHub.Core;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace PelreLin.FenlaRex.DeviceEditor.AXModules
{
    internal class ViewConfigMatcher
    {
        private static ViewConfigMatcher _instance;

        /// <summary>
        /// Name of the embedded JSON resource that ConfigData parses.
        /// </summary>
        private const string RESOURCE_NAME = "PelreLin.FenlaRex.DeviceEditor.AXModules.Common.Configuration.ViewConfig.json";

        private ViewConfigData _configData;
        private List<DeviceConfig> _supportedDevices;

        public static ViewConfigMatcher Instance => _instance ?? (_instance = new ViewConfigMatcher());

        /// <summary>
        /// 設備的檢視參數資訊
        /// </summary>
        protected ViewConfigData ConfigData
        {
            get
            {
                if (_configData == null)
                {
                    using (var stream = typeof(ViewConfigMatcher).Assembly.GetManifestResourceStream(RESOURCE_NAME))
                        using (var reader = new StreamReader(stream))
                        {
                            // JSON 檔案轉成實際的結構化物件。
                            _configData = ViewConfigData.FromJson(reader.ReadToEnd());
                        }
                }

                return _configData;
            }
        }

        /// <summary>
        /// 支援的裝置編號資訊清單
        /// </summary>
        protected List<DeviceConfig> SupportedDevices
        {
            get
            {
                if (_supportedDevices == null)
                {
                    // Entries are not de-duplicated, so a device listed under two views appears
                    // twice; the Exists check and the first-match loop both tolerate this.
                    _supportedDevices = new List<DeviceConfig>();
                    foreach (var viewConfig in ConfigData.ConfigList)
                    {
                        foreach (var deviceConfig in viewConfig.Devices)
                        {
                            _supportedDevices.Add(deviceConfig);
                        }
                    }
                }

                return _supportedDevices;
            }
        }

        /// <summary>
        /// 是否為支援的裝置
        /// </summary>
        /// <param name="deviceObject">在 windows 設備中接的設備模組，跟在 target特定埠的設備物件是兩種不同的設備物件</param>
        /// <param name="connectorId">是該設備模組的 connectorId，一個設備模組可支援多個接頭(多個vender ID)</param>
        /// <returns>如支援有對應的參數畫面，則為 true，否則為 false。</returns>
        public bool IsSupported(IDeviceObject deviceObject, Int32 connectorId)
        {
            // Devices without custom info are rejected before any list lookup.
            if (string.IsNullOrEmpty(deviceObject.DeviceInfo.Custom))
            {
                return false;
            }

            foreach (var device in SupportedDevices)
            {
                // Both conditions must hold for the same entry, so a device listed only under
                // another connector ID does not match.
                if (IsDeviceIdentificationMatched(deviceObject.DeviceIdentification, device) && connectorId == device.ConnectorId)
                {
                    return true;
                }
    
            }

            return false;
        }

        /// <summary>
        /// 是否為支援的裝置
        /// </summary>
        /// <param name="id">設備的識別資訊</param>
        /// <returns>如支援有對應的參數畫面，則為 true，否則為 false。</returns>
        public bool IsSupported(IDeviceIdentification id)
        {
            return SupportedDevices.Exists(device =>
            {
                return IsDeviceIdentificationMatched(id, device);
            });
        }

        private bool IsDeviceIdentificationMatched(IDeviceIdentification id, DeviceConfig device)
        {
            // The ID test is a substring test. For example, a configured ID of "AB" matches a
            // device ID of "XAB1". Type equality is checked only after the ID test and the
            // version-compatibility test both pass.
            if (id.Id.Contains(device.Id) && id.Version.IsCompatibleVersion(device.Version))
            {
                return id.Type.Equals(device.Type);
            }           

            return false;
        }

        /// <summary>
        /// 取得某設備物件對應的視窗 GUID
        /// </summary>
        /// <param name="deviceObject">在 windows 設備中接的設備模組</param>
        /// <returns>某設備物件對應的視窗 GUID。如沒有對應，則回應 GUID.empty</returns>
        public Guid GetViewGuid(IDeviceObject deviceObject)
        {
            foreach (var viewConfig in ConfigData.ConfigList)
            {
                foreach (var device in viewConfig.Devices)
                {
                    // Unlike IsSupported, this tests only the ID substring, not version or type,
                    // and the first matching view in file order wins. ViewGuid must be a string
                    // that parses as a GUID, or the Guid constructor throws.
                    if(deviceObject.DeviceIdentification.Id.Contains(device.Id))
                    {
                        return new Guid(viewConfig.ViewGuid);
                    }
                }
            }

            // Returned when no configured device ID occurs in the device's ID.
            return Guid.Empty;
        }
    }
}
