// Missing code of part 015 (written for this build, compiled into 015): a patch the patcher applies by hand. The vendor's class was not
// shipped; its target (PELTELOR.ElreVia.Compiler35180.CompilePhases.Phase5 in the compiler plug-in) and what it does are this build's reading of its name.
using System;
using HarmonyLib;
using PelreLin.FenlaRex.HarmonyHub.Itf;

namespace PelreLin.FenlaRex.HarmonyExtension.Compiler35180Patch
{
    /// <summary>The compiler's phase 5: runs its phase 4 first when that has not run in this compile (the order the online change needs).</summary>
    [DiaManualHarmonyPatch("{5C7569FC-F227-4727-9D66-342F658E50FE}")]
    internal static class AddPhase4BeforePhase5
    {
        /// <summary>Runs phase 4 (the method of the same class) before phase 5 unless it ran since the last phase 5.</summary>
        private static void Prefix(object __instance)
        {
            var ranField = AccessTools.Field(__instance.GetType(), "_bPhase4Done");
            if (ranField != null && (bool)ranField.GetValue(__instance))
                return;
            AccessTools.Method(__instance.GetType(), "Phase4")?.Invoke(__instance, new object[0]);
        }

        public static void DoPatching()
        {
            try
            {
                if (!APEnvironment.HarmonyPatchHelper.IsEnabled<DiaManualHarmonyPatchAttribute>(typeof(AddPhase4BeforePhase5)))
                    return;
                ArithmeticExpTypeDetectorHelper.Patch("AddPhase4BeforePhase5", "PELTELOR.ElreVia.Compiler35180.CompilePhases", "Phase5", prefix: new HarmonyMethod(typeof(AddPhase4BeforePhase5), "Prefix"));
            }
            catch (Exception)
            {
            }
        }
    }
}
