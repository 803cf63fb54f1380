/*
 * Patches the EtherCAT scan dialog's assign-address click handler with a Harmony prefix. When
 * Utilities reports the selected device as a scan-enhancement target, the prefix returns false,
 * which under Harmony's prefix convention skips the original handler. Otherwise it returns true
 * and the original runs.
 */
using PelreLin.FenlaRex.HarmonyHub.Itf;
using PelreLin.FenlaRex.HarmonyHub.Itf.Arguments;
using PELTELOR.ElreVia.DeviceScan;
using PELTELOR.ElreVia.DeviceObject;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Online;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.ReadWriteAlias
{
    [DiaAutoHarmonyPatch("{271EDB29-9F87-4372-8159-43EB7AA7D8EA}", "PELTELOR.ElreVia.Ethercat.EthercatScanFactory", "btAssignAddress_MouseClick")]
    public static class btAssignAddress_MouseClickPatch
    {
        private static bool Prefix()
        {
            if (Utilities.IsSelectedScanEnhanceTargetDevice())
            {
                return false;
            }
            return true;
        }
    }
}
