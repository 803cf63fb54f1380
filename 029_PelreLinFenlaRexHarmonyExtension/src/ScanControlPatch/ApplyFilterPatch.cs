/*
 * Replaces ScanControl.ApplyFilter for scan-enhance target controls and leaves it untouched for
 * others. First the alias parameters in the scanned Devices tree are normalized. Then any alias
 * edits held in the current FilteredDevices are copied back to the scanned originals they wrap.
 * The filtered list is then cleared and refilled by ApplySubDeviceFilterEx from Devices and
 * ConfigDevices. It is passed through ScannedDeviceBuilder and compared against ConfigDevices by
 * ComparisonHelper, and finally the table is rebuilt.
 */
using System;

using PELTELOR.ElreVia.DeviceScan;
using PELTELOR.ElreVia.Utilities;

using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Comparisons;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Common;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.DeviceBuilder;
using PelreLin.FenlaRex.HarmonyHub.Itf;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.ScanControlPatch
{
    [DiaAutoHarmonyPatch("{271EDB29-9F87-4372-8159-43EB7AA7D8EA}", "PELTELOR.ElreVia.DeviceScan.ScanControl", "ApplyFilter")]
    public static class ApplyFilterPatch
    {
        /// <summary>
        /// Returning false tells Harmony to skip the original ApplyFilter; returning true hands
        /// control back to it for other devices.
        /// </summary>
        private static bool Prefix(object __instance)
        {
            if (!Utilities.IsScanEnhanceTargetDevice(__instance, out ScanControlEx scanControl))
            {
                return true;
            }

            UpdateAdditionalParameters(scanControl.Devices);
            // Must run before the Clear below, because the edited values live only in the filtered
            // devices that are about to be discarded.
            SaveEditedParameters(scanControl.FilteredDevices);

            scanControl.FilteredDevices.Clear();
            // With no scanned devices the filtered list stays empty and no comparison runs, but
            // the table is still rebuilt.
            if (scanControl.Devices.Count > 0)
            {
                scanControl.ApplySubDeviceFilterEx(scanControl.FilteredDevices, scanControl.Devices, scanControl.ConfigDevices, false);
                ScannedDeviceBuilder deviceBuilder = new ScannedDeviceBuilder(scanControl);
                scanControl.FilteredDevices = deviceBuilder.Rebuild(scanControl.FilteredDevices, new LList<string>(), null);
                CompareTables(scanControl);
            }
            scanControl.RebuildDeviceTableEx();

            return false;
        }

        /// <summary>
        /// Walks the device tree depth-first, handling children before their parent. A device is
        /// converted only when it has parameters, has no ENABLE_WRITE_ALIAS column yet, and has a
        /// parameter with ID 0x40110002. That parameter is renamed to ALIASADDRESS, and three
        /// parameters built by helpers are added: a new alias seeded from its value, a write-enable
        /// flag and a write result.
        /// </summary>
        private static void UpdateAdditionalParameters(LList<ScannedDevice> devices)
        {
            foreach (ScannedDevice device in devices)
            {
                UpdateAdditionalParameters(device.subDevices);

                if (device.AdditionalParams == null)
                {
                    continue;
                }

                // Devices that already carry the ENABLE_WRITE_ALIAS column are skipped, so their
                // parameters stay as they are on repeated filter runs.
                if (device.AdditionalParams.Find((DeviceScanAdditionalParameters n) => n.stColumnName == Resource.ENABLE_WRITE_ALIAS) != null)
                {
                    continue;
                }

                DeviceScanAdditionalParameters paramAlias = device.AdditionalParams.Find((DeviceScanAdditionalParameters n) => n.lParameterID == 0x40110002);
                if (paramAlias == null)
                {
                    continue;
                }

                paramAlias.stColumnName = Resource.ALIASADDRESS;
                DeviceScanAdditionalParametersEx newParam =
                    DeviceScanAdditionalParametersHelper.CreateNewAlias(paramAlias.stValue);
                ScannedDeviceHelper.UpdateAdditionalParameters(device, newParam);

                DeviceScanAdditionalParametersEx writeEnableNewParam =
                    DeviceScanAdditionalParametersHelper.CreateEnableWriteNewAlias(device.devsdesc != null);
                ScannedDeviceHelper.UpdateAdditionalParameters(device, writeEnableNewParam);

                DeviceScanAdditionalParametersEx writeResultParam =
                    DeviceScanAdditionalParametersHelper.CreateWriteAliasResult();
                ScannedDeviceHelper.UpdateAdditionalParameters(device, writeResultParam);
            }
        }

        /// <summary>
        /// Recurses through subDevices and handles each ScannedDeviceEx whose own and original
        /// parameter lists both exist. It copies the ALIASADDRESS_NEW value and editable flag, and
        /// the ENABLE_WRITE_ALIAS value, onto the original's matching parameters. Column names
        /// match case-insensitively, and each copy happens only when both lists have that column.
        /// </summary>
        private static void SaveEditedParameters(LList<ScannedDevice> devices)
        {
            foreach (ScannedDevice device in devices)
            {
                SaveEditedParameters(device.subDevices);

                if (!(device is ScannedDeviceEx deviceEx) ||
                    deviceEx.OriginalScannedDevice == null ||
                    deviceEx.AdditionalParams == null ||
                    deviceEx.OriginalScannedDevice.AdditionalParams == null)
                {
                    continue;
                }

                DeviceScanAdditionalParameters currentParam = deviceEx.AdditionalParams.Find(
                        (DeviceScanAdditionalParameters n) =>
                        string.Equals(n.stColumnName, Resource.ALIASADDRESS_NEW, StringComparison.OrdinalIgnoreCase));
                DeviceScanAdditionalParameters originalParam = deviceEx.OriginalScannedDevice.AdditionalParams.Find(
                        (DeviceScanAdditionalParameters n) =>
                        string.Equals(n.stColumnName, Resource.ALIASADDRESS_NEW, StringComparison.OrdinalIgnoreCase));
                if (currentParam != null && originalParam != null)
                {
                    originalParam.stValue = currentParam.stValue;
                    originalParam.bEditable = currentParam.bEditable;
                }

                currentParam = deviceEx.AdditionalParams.Find(
                        (DeviceScanAdditionalParameters n) =>
                        string.Equals(n.stColumnName, Resource.ENABLE_WRITE_ALIAS, StringComparison.OrdinalIgnoreCase));
                originalParam = deviceEx.OriginalScannedDevice.AdditionalParams.Find(
                        (DeviceScanAdditionalParameters n) =>
                        string.Equals(n.stColumnName, Resource.ENABLE_WRITE_ALIAS, StringComparison.OrdinalIgnoreCase));
                if (currentParam != null && originalParam != null)
                {
                    originalParam.stValue = currentParam.stValue;
                }
            }
        }

        private static void CompareTables(ScanControlEx scanControl)
        {
            ComparisonHelper comparison = new ComparisonHelper(scanControl.FilteredDevices, scanControl.ConfigDevices);
            comparison.Compare();
        }
    }
}
