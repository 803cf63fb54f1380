/*
 * Suppresses exceptions from the IntelliSense view's keyboard-message handler by attaching a
 * Harmony finalizer, if the helper enables this patch.
 */
using System;
using HarmonyLib;
using PelreLin.FenlaRex.HarmonyHub.Itf;

namespace PelreLin.FenlaRex.HarmonyExtension.ReadMemoryPatch
{
    [DiaManualHarmonyPatch("{08323A5E-8C65-4787-A8DE-151AADCBF2C3}")]
    public static class IntelliSenseViewPatch
    {
        public static void DoPatching()
        {
            // Disabled patches are skipped entirely.
            if (!APEnvironment.HarmonyPatchHelper.IsEnabled<DiaManualHarmonyPatchAttribute>(typeof(IntelliSenseViewPatch)))
                return;

            // Lookup or patch failures are swallowed, leaving the handler unpatched.
            try
            {
            var harmony = new Harmony("IntelliSenseViewPatch");
                var baseMethod = AccessTools.Method(
                AccessTools.TypeByName("PELTELOR.ElreVia.Controls.Controls.IntelliSenseView"), "HandleKeyboardMessage", null, null);

            harmony.Patch(baseMethod, finalizer: new HarmonyMethod(typeof(IntelliSenseViewPatch),
                    nameof(HandleKeyboardMessageFinalizer)));
            }
            catch { }
        }

        /// <summary>
        /// Returning null tells Harmony to discard any exception the patched method threw.
        /// </summary>
        public static Exception HandleKeyboardMessageFinalizer()
        {
            return null;
        }
    }
}
