// Missing code of part 015 (written for this build, compiled into 015): a patch the patcher applies by hand. The vendor's class was not
// shipped; its target (PELTELOR.ElreVia.Compiler35180.Locator.Locate in the compiler plug-in) and what it does are this build's reading of its name.
using System;
using HarmonyLib;
using PelreLin.FenlaRex.HarmonyHub.Itf;

namespace PelreLin.FenlaRex.HarmonyExtension.Compiler35180Patch
{
    /// <summary>The compiler's locator of source positions: a position it can't find (it throws) gives no position instead of stopping the compile.</summary>
    [DiaManualHarmonyPatch("{5C7569FC-F227-4727-9D66-342F658E50FE}")]
    internal static class CatchLocatorExceptionPatch
    {
        /// <summary>Returning null swallows the exception; the result stays null (no position).</summary>
        private static Exception Finalizer(Exception __exception) => null;

        public static void DoPatching()
        {
            try
            {
                if (!APEnvironment.HarmonyPatchHelper.IsEnabled<DiaManualHarmonyPatchAttribute>(typeof(CatchLocatorExceptionPatch)))
                    return;
                ArithmeticExpTypeDetectorHelper.Patch("CatchLocatorExceptionPatch", "PELTELOR.ElreVia.Compiler35180.Locator", "Locate", finalizer: new HarmonyMethod(typeof(CatchLocatorExceptionPatch), "Finalizer"));
            }
            catch (Exception)
            {
            }
        }
    }
}
