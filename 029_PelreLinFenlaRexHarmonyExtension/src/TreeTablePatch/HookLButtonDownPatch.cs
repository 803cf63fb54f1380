/*
 * Before TreeTableView handles a left button press, gives keyboard focus to any view that has a
 * column titled with the compare-result header. The prefix always returns true, so the original
 * handling runs afterwards.
 */
using PELTELOR.ElreVia.Controls.Controls;

using PelreLin.FenlaRex.HarmonyHub.Itf;

using System;
using System.Linq;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.TreeTablePatch
{
    [DiaAutoHarmonyPatch("{271EDB29-9F87-4372-8159-43EB7AA7D8EA}", "PELTELOR.ElreVia.Controls.Controls.TreeTableView", "HookLButtonDown")]
    public static class HookLButtonDownPatch
    {
        static bool Prefix(object __instance)
        {
            if (__instance is TreeTableView tableView)
            {
                if (tableView.Columns2.Any(n => string.Equals(n.Text, Resource.COMPARE_RESULT_COL_HEADER, StringComparison.Ordinal)))
                {
                    tableView.Focus();
                }
            }
            return true;
        }
    }
}
