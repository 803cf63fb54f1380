// Missing code of part 015 (written for this build, compiled into 015): a patch the patcher applies by hand. The vendor's class was not
// shipped; its target (PELTELOR.ElreVia.Compiler35180.TypeChecks.ArithmeticExpTypeDetector.DetectType in the compiler plug-in) and what it does are this build's reading of its name.
using System;
using HarmonyLib;
using PelreLin.FenlaRex.HarmonyHub.Itf;

namespace PelreLin.FenlaRex.HarmonyExtension.Compiler35180Patch
{
    /// <summary>The compiler's type detection of an arithmetic expression: an expression it can't type (it throws) is left untyped instead of stopping the compile.</summary>
    [DiaManualHarmonyPatch("{5C7569FC-F227-4727-9D66-342F658E50FE}")]
    internal static class ArithmeticExpTypeDetectorPatch
    {
        /// <summary>Returning null swallows the exception; the result stays null (no type).</summary>
        private static Exception Finalizer(Exception __exception) => null;

        public static void DoPatching()
        {
            try
            {
                if (!APEnvironment.HarmonyPatchHelper.IsEnabled<DiaManualHarmonyPatchAttribute>(typeof(ArithmeticExpTypeDetectorPatch)))
                    return;
                ArithmeticExpTypeDetectorHelper.Patch("ArithmeticExpTypeDetectorPatch", "PELTELOR.ElreVia.Compiler35180.TypeChecks.ArithmeticExpTypeDetector", "DetectType", finalizer: new HarmonyMethod(typeof(ArithmeticExpTypeDetectorPatch), "Finalizer"));
            }
            catch (Exception)
            {
            }
        }
    }
}
