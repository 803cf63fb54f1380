/*
 * Suppresses left-button-down messages aimed at the custom tool strip while the toolbar handler's
 * last active view is a floating view. In that case the Harmony prefix marks the message as
 * filtered and skips the original PreFilterMessage; any other message goes on to the original.
 */
using PELTELOR.ElreVia.DeviceEditor;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using System.Windows.Forms;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceEditorPatch
{
    [DiaAutoHarmonyPatch("{DBF901A8-39A9-4189-80FE-EF3C5D428B75}", "PELTELOR.ElreVia.Frame.CustomToolStrip", "PreFilterMessage")]
    internal static class CustomToolStripPatch
    {
        public const int WM_LBUTTONDOWN = 0x0201;

        static bool Prefix(object __instance, Message m, ref bool __result)
        {
            __result = false;

            var toolBarHandler = Reflection.GetPrivateProperty(__instance, "ToolbarHandler");

            var view = Reflection.GetPrivateProperty(toolBarHandler, "ActiveViewDuringLastUpdate") as PELTELOR.ElreVia.Core.Views.IView;

            // All three must hold: the window belongs to this tool strip, the view is floating,
            // and the message is WM_LBUTTONDOWN (0x0201).
            if (Control.FromChildHandle(m.HWnd) == __instance && Utilities.IsFloatingView(view) && m.Msg == WM_LBUTTONDOWN)
            {
                __result = true;

                return false;
            }

            return true;
        }
    }
}
