/*
 * Harmony postfix on the host's DeviceScanner.ExecuteBatch that clears the shared non-interactive
 * scan flag when the batch returns, the same flag ScanDevices clears after a successful scan.
 */
using PelreLin.FenlaRex.HarmonyHub.Itf;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch
{
    /// <summary>
    /// PELTELOR.ElreVia.DeviceScan.DeviceScanner.ExecuteBatch
    /// </summary>
    [DiaAutoHarmonyPatch("{271EDB29-9F87-4372-8159-43EB7AA7D8EA}", "PELTELOR.ElreVia.DeviceScan.DeviceScanner", "ExecuteBatch")]
    public static class ExecuteBatchPatch
    {
        static void Postfix(object __instance)
        {
            // 批量扫描结束
            Utilities.IsExecuteScanNonInteractive = false;
        }
    }
}
