/*
 * Holds the values a scanned device is compared by: its alias address as text, its position among
 * enabled siblings, its place in the hierarchy, its explicit connector ID, and a matched guid that
 * starts empty. The constructor computes these from the device and its siblings. Moved recomputes
 * the enabled index, the hierarchy and the connector ID after the device gets a new parent, and
 * leaves the alias and the matched guid alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.DeviceScan;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Interfaces;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Common
{
    public class ScannedDeviceInfo : IScannedDeviceInfo
    {
        public ScannedDeviceInfo(ScannedDeviceEx scannedDevice, IEnumerable<IScannedDevice> siblingDevices)
        {
            this.AliasAddress = GetAliasAddress(scannedDevice);
            this.EnabledIndex = GetEnabledIndex(scannedDevice, siblingDevices);
            this.HierarchyInfo = new HierarchyInfo(scannedDevice.GetParentRootDevice());
            this.ExplicitConnectorID = GetExplicitConnectorID(scannedDevice.ParentScannedDevice, scannedDevice);
            this.MatchedGuid = Guid.Empty;
        }

        public string AliasAddress { get; }

        public int EnabledIndex { get; private set; }

        public HierarchyInfo HierarchyInfo { get; private set; }

        public int ExplicitConnectorID { get; private set; }

        public Guid MatchedGuid { get; set; }

        private static string GetAliasAddress(ScannedDeviceEx scannedDevice)
        {
            int aliasAddress;
            if (scannedDevice.TryGetAlias(out aliasAddress))
            {
                return aliasAddress.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// A device under a junction takes the junction's connector ID in place of its own.
        /// </summary>
        private static int GetExplicitConnectorID(IScannedDevice parentScannedDevice, IScannedDevice scannedDevice)
        {
            var scannedJunction = parentScannedDevice as ScannedJunctionEx;
            if (scannedJunction == null)
            {
                return scannedDevice.ExplicitConnectorID;
            }

            return scannedJunction.ExplicitConnectorID;
        }

        /// <summary>
        /// 用于设备移动后更新EnabledIndex和Hierarchy。
        /// </summary>
        /// <param name="parentScannedDevice">新的父设备</param>
        /// <param name="scannedDevice">当前设备</param>
        /// <param name="newDeviceList">解决扩展时因为新添加设备无法排序的问题。</param>
        public void Moved(ScannedDeviceEx parentScannedDevice, ScannedDeviceEx scannedDevice, IList<ScannedDevice> newDeviceList)
        {
            var scannedJunction = parentScannedDevice as ScannedJunctionEx;
            // The junction is skipped over: the hierarchy is built from the device above it, while
            // the connector ID still comes from the junction.
            ScannedDeviceEx parentDeviceEx = scannedJunction != null ? scannedJunction.ParentScannedDevice : parentScannedDevice;
            this.EnabledIndex = GetEnabledIndex(scannedDevice, newDeviceList);
            this.HierarchyInfo = new HierarchyInfo(parentDeviceEx);
            this.ExplicitConnectorID = GetExplicitConnectorID(parentScannedDevice, scannedDevice);
        }

        /// <summary>
        /// Sorts the siblings by Index and counts only ScannedDeviceEx entries that are not
        /// Disabled. When IgnoreUnknownDevices is set it also skips entries whose name is empty or
        /// holds the unknown-device text. It returns the device's position among the counted
        /// entries. With siblings at Index 0, 1 and 2, where 1 is disabled, the device at Index 2
        /// gets 1. A null device gives 0. A null list, or a device that is itself skipped or not
        /// found, gives the device's own Index.
        /// </summary>
        private static int GetEnabledIndex(IScannedDevice scannedDevice, IEnumerable<IScannedDevice> devices)
        {
            if (scannedDevice == null)
            {
                return 0;
            }

            if (devices == null)
            {
                return scannedDevice.Index;
            }

            int index = 0;
            var ds = devices.OrderBy(d => d.Index);
            foreach (var d in ds)
            {
                var device = d as ScannedDeviceEx;
                if (device == null
                    || device.ComparisonResult.HasFlag(Result.Disabled))
                {
                    continue;
                }

                // Ignore unknown devices if option enabled.
                if (Utilities.IgnoreUnknownDevices
                    && (string.IsNullOrEmpty(device.DeviceName)
                        || device.DeviceName.Contains(FenlaRex.GraphicConfig.Resources.Resources.DEVICE_SCANNER_UNKNOWN_DEVICE_NAME)))
                {
                    continue;
                }

                if (d.Equals(scannedDevice))
                {
                    return index;
                }

                index++;
            }

            return scannedDevice.Index;
        }
    }
}
