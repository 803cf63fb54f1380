/*
 * Keeps the dialog's private panel1 disabled while _cbFilterDevices_Click runs. The prefix turns
 * the panel off and lets the original run, and the postfix turns it back on afterwards. If the
 * field is missing or is not a Panel, both steps do nothing.
 */
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using System.Windows.Forms;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceEditorPatch
{
    [DiaAutoHarmonyPatch("{CAF50AD8-65E6-467C-9642-2B06B48C41BC}", "PELTELOR.ElreVia.DeviceCommunicationEditor.SelectOnlineDeviceDialog", "_cbFilterDevices_Click")]
    public static class FilterDevicesClickPatch
    {
        public static bool Prefix(object __instance)
        {
            var panel = Reflection.GetPrivateFieldValue(__instance, "panel1") as Panel;

            if (panel != null)
            {
                Reflection.SetProperty(panel, "Enabled", false);
            }

            return true;
        }

        public static void Postfix(object __instance)
        {
            var panel = Reflection.GetPrivateFieldValue(__instance, "panel1") as Panel;

            if (panel != null)
            {
                Reflection.SetProperty(panel, "Enabled", true);
            }
        }
    }
}
