// Missing code of part 015 (written for this build, compiled into 015): a patch the patcher applies by hand. The vendor's class was not
// shipped; its target (PELTELOR.ElreVia.Compiler35180.CompileTask.ProcessCallback in the compiler plug-in) and what it does are this build's reading of its name.
using System;
using HarmonyLib;
using PelreLin.FenlaRex.HarmonyHub.Itf;

namespace PelreLin.FenlaRex.HarmonyExtension.Compiler35180Patch
{
    /// <summary>The progress callback of the compile task: a callback that throws does not end the compile task.</summary>
    [DiaManualHarmonyPatch("{5C7569FC-F227-4727-9D66-342F658E50FE}")]
    internal static class CompileTaskProcessCallbackPatch
    {
        /// <summary>Returning null swallows the exception of the callback.</summary>
        private static Exception Finalizer(Exception __exception) => null;

        public static void DoPatching()
        {
            try
            {
                if (!APEnvironment.HarmonyPatchHelper.IsEnabled<DiaManualHarmonyPatchAttribute>(typeof(CompileTaskProcessCallbackPatch)))
                    return;
                ArithmeticExpTypeDetectorHelper.Patch("CompileTaskProcessCallbackPatch", "PELTELOR.ElreVia.Compiler35180.CompileTask", "ProcessCallback", finalizer: new HarmonyMethod(typeof(CompileTaskProcessCallbackPatch), "Finalizer"));
            }
            catch (Exception)
            {
            }
        }
    }
}
