// Missing code of part 015 (written for this build, compiled into 015): a patch the patcher applies by hand. The vendor's class was not
// shipped; its target (PELTELOR.ElreVia.Compiler35180.OnlineChange.OnlineChangeCopyCodeGenerator.GenerateCopyFunctionBlockSignatureCode in the compiler plug-in) and what it does are this build's reading of its name.
using System;
using HarmonyLib;
using PelreLin.FenlaRex.HarmonyHub.Itf;

namespace PelreLin.FenlaRex.HarmonyExtension.Compiler35180Patch
{
    /// <summary>The online change copy code of function block instances: in the new persistent mode, persistent variables are not copied (they keep their memory).</summary>
    [DiaManualHarmonyPatch("{5C7569FC-F227-4727-9D66-342F658E50FE}")]
    internal static class GenerateCopyFunctionBlockSignatureCodePatch
    {
        /// <summary>Skips the copy code of a persistent variable (its first argument) in the new mode.</summary>
        private static bool Prefix(object[] __args)
        {
            var variable = __args.Length > 0 ? __args[0] as PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces._IVariable : null;
            return variable == null || !variable.GetFlag(PELTELOR.ElreVia.Core.LanguageModel.VarFlag.GVL_Persistent) || !APEnvironment.PersistentGVLService.IsNewMode();
        }

        public static void DoPatching()
        {
            try
            {
                if (!APEnvironment.HarmonyPatchHelper.IsEnabled<DiaManualHarmonyPatchAttribute>(typeof(GenerateCopyFunctionBlockSignatureCodePatch)))
                    return;
                ArithmeticExpTypeDetectorHelper.Patch("GenerateCopyFunctionBlockSignatureCodePatch", "PELTELOR.ElreVia.Compiler35180.OnlineChange.OnlineChangeCopyCodeGenerator", "GenerateCopyFunctionBlockSignatureCode", prefix: new HarmonyMethod(typeof(GenerateCopyFunctionBlockSignatureCodePatch), "Prefix"));
            }
            catch (Exception)
            {
            }
        }
    }
}
