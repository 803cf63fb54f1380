/*
 * Patches the MainForm DisplayContextMenu overload that takes a strip, control, point, Guid array
 * and bool. The prefix clears the form's _bInDisplayContextMenu field through reflection before
 * each call. UiReadyPatcher exports a patcher that passes EventId.UIReady to its base.
 */
using PelreLin.FenlaRex.HarmonyHub.Itf;
using HarmonyLib;
using System;
using System.ComponentModel.Composition;
using System.Windows.Forms;
using System.Drawing;

namespace PelreLin.FenlaRex.HarmonyExtension.DisplayContextMenuPatch
{
    [DiaAutoHarmonyPatch(Constants.DISPLAY_CONTEXT_MENU_PATCH_ID, "PELTELOR.ElreVia.Frame.MainForm", "DisplayContextMenu")]
    [DiaAutoHarmonyPatch(Constants.DISPLAY_CONTEXT_MENU_PATCH_ID, new Type[] { typeof(ContextMenuStrip),
        typeof(Control), typeof(Point), typeof(Guid[]), typeof(bool) })]
    public static class DisplayContextMenuPatch
    {
        // Harmony injects the patched form as __instance, and the prefix reads none of the
        // original arguments.
        public static bool Prefix(
            // --- instance:
            object __instance
            // --- arguments: n/a
        )
        {
            if (__instance != null)
            {
                // Reset _bInDisplayContextMenu before opening the context menu
                Traverse.Create(__instance).Field("_bInDisplayContextMenu")?.SetValue(false);
            }

            // Returning true lets the original method run after the flag is cleared.
            return true;
        }
    }

    [Export(typeof(IDIAPatcher))]
    [DiaPatcher("{B83BBB18-B012-480F-B7CE-1B5DB6D31893}")]
    public class UiReadyPatcher : DIAPatcher<UiReadyPatcher>
    {
        public UiReadyPatcher() : base(EventId.UIReady)
        {

        }
    }
}
