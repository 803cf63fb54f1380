/*
 * Intercepts DeviceScanner.AddDevices as a Harmony prefix. It reads the parent object from the
 * project handle and GUID. For parents that pass the enhanced-scan device check, it merges the
 * scanned devices through DeviceMerger and sets the return value itself. For other devices, the
 * original method runs.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceScan;
using PELTELOR.ElreVia.Utilities;
using PelreLin.FenlaRex.Core.Interface.Constants;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Common;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using System;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch
{
    [DiaAutoHarmonyPatch(Constants.DEVICE_SCAN_PATCH_ID, //Project Guid
        "PELTELOR.ElreVia.DeviceScan.DeviceScanner",//Class
        "AddDevices")]
    public static class AddDevicesPatch
    {
        private static bool Prefix(ref bool __result, int nProjectHandle, Guid parentGuid, LList<ScannedDevice> devices, IProgressCallback callback, bool bWithErase, bool bIndexReCalculated)
        {
            var parentDevice = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, parentGuid);

            // Check if the scanned device exist, and valid EtherCAT device
            if (parentDevice == null || parentDevice.Object is not IDeviceObject)
            {
                // A missing parent, or a parent that is not a device, skips the original method
                // without assigning __result.
                return false;
            }

            if (!Utilities.IsScanEnhanceTargetDeviceEx(parentDevice.Object as IDeviceObject))
            {
                return true; //Original code
            }
            // DeviceMerger receives the caller's erase and index-recalculation flags, and its
            // merge outcome becomes AddDevices' return value.
            DeviceMerger deviceMerger = new DeviceMerger(nProjectHandle, callback, bWithErase, bIndexReCalculated);
            __result = deviceMerger.MergeDevices(parentGuid, devices);

            return false;
        }
    }
}
