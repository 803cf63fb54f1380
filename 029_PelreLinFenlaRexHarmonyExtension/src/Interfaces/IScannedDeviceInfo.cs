/*
 * Contract for the per-device values used in comparison: alias address, enabled index, hierarchy,
 * connector ID and matched guid. MatchedGuid alone is settable. Moved recomputes the
 * position-based values after the device gets a new parent.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceScan;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Common;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Interfaces
{
    public interface IScannedDeviceInfo
    {
        string AliasAddress { get; }

        int EnabledIndex { get; }

        HierarchyInfo HierarchyInfo { get; }

        /// <summary>
        /// 识别码
        /// </summary>
        int ExplicitConnectorID { get; }

        Guid MatchedGuid { get; set; }

        void Moved(ScannedDeviceEx parentScannedDevice, ScannedDeviceEx scannedDevice, IList<ScannedDevice> newDeviceList);
    }
}
