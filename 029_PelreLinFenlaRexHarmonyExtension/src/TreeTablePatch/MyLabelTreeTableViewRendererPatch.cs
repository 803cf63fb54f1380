/*
 * When the selected device is a scan-enhance target, the NormalString getter returns a new
 * LabelTreeTableViewRenderEx without path ellipses on every call, skipping the original getter.
 * Otherwise the original getter runs.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Common;
using PelreLin.FenlaRex.HarmonyHub.Itf;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.TreeTablePatch
{
    [DiaAutoHarmonyPatch("{271EDB29-9F87-4372-8159-43EB7AA7D8EA}", "PELTELOR.ElreVia.DeviceScan.MyLabelTreeTableViewRenderer", "NormalString", HarmonyLib.MethodType.Getter)]
    public static class MyLabelTreeTableViewRendererPatch
    {
        static bool Prefix(ref ITreeTableViewRenderer __result)
        {
            if (!Utilities.IsSelectedScanEnhanceTargetDevice())
                return true;

            __result = new LabelTreeTableViewRenderEx(false);
            return false;
        }
    }
}
