/*
 * Makes an up-to-date check return false for any variable flagged GVL_Persistent while the
 * persistent GVL service is in new mode. DoPatching attaches Postfix to the compiler's detailed
 * up-to-date strategy only when the patch is enabled. Postfix leaves the result alone while
 * OnlineCommandHelperPatch.IsOnLogin is set, which is the span of LoginWithParameters.
 */
using System;
using System.Reflection.Emit;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using HarmonyLib;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.GVLObject;

namespace PelreLin.FenlaRex.HarmonyExtension.Compiler35180Patch
{
    [DiaManualHarmonyPatch("{5C7569FC-F227-4727-9D66-342F658E50FE}")]
    internal static class DetailedIsUpToDateStrategyPatch
    {
        /// <summary>
        /// These attributes bind the original method's parameters with the escaped names to sign
        /// and variable.
        /// </summary>
        [HarmonyArgument("\u0002", "sign")]
        [HarmonyArgument("\u0003", "variable")]
        private static void Postfix(ref bool __result, _ISignature sign, _IVariable variable)
        {
            if(OnlineCommandHelperPatch.IsOnLogin)
            {
                return;
            }
            // Only a true result can be overturned; a false result is never turned into true.
            if(__result)
            {
                var persistenGvlService = APEnvironment.PersistentGVLService;
                if(persistenGvlService.IsNewMode())
                {
                    if(variable.GetFlag(VarFlag.GVL_Persistent))
                    {
                        __result = false;
                    }
                }
            }

        }

        public static void DoPatching()
        {
            // A failed lookup or patch throws into the empty catch, so the target simply stays
            // unpatched.
            try
            {
                if (!APEnvironment.HarmonyPatchHelper.IsEnabled<DiaManualHarmonyPatchAttribute>(typeof(DetailedIsUpToDateStrategyPatch)))
                {
                    return;
                }
                var harmony = new Harmony("DetailedIsUpToDateStrategyPatchSP18");
                Type targetType = ArithmeticExpTypeDetectorHelper.GetTargetClass("Compiler35180.plugin", "PELTELOR.ElreVia.Compiler35180.Services.UpToDateChecks.DetailedIsUpToDateStrategy");
                if (targetType == null)
                {
                    return;
                }

                var method = AccessTools.Method(targetType, "\u0001",
                    new Type[]
                    {
                        typeof(_ISignature),
                        typeof(_IVariable)
                    });

                harmony.Patch(method, postfix: new HarmonyMethod(typeof(DetailedIsUpToDateStrategyPatch), nameof(Postfix)));

            }
            catch (Exception)
            {
            }
        }

    }
}
