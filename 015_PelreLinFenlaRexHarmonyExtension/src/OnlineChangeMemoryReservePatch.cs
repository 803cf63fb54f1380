/*
 * Installs two transpilers on compiler methods that HarmonyService locates by numeric ids. The
 * first makes its target return immediately when argument 1 is false, zero or null. The second
 * adds a false-check on local 7 after each GetInstanceCount call. DoPatching returns true only
 * when both targets are found and patched; a false return after the first patch still leaves that
 * patch in place.
 */
using System;
using System.Collections.Generic;
using System.Reflection.Emit;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using HarmonyLib;

namespace PelreLin.FenlaRex.HarmonyExtension.Compiler35180Patch
{
    [DiaManualHarmonyPatch("{D802B4F0-D349-451B-AA39-A6651CED093E}")]
    public static class OnlineChangeMemoryReservePatch
    {
        public static bool DoPatching()
        {
            try
            {
                if (!APEnvironment.HarmonyPatchHelper.IsEnabled<DiaManualHarmonyPatchAttribute>(typeof(OnlineChangeMemoryReservePatch)))
                {
                    return false;
                }
                var harmony = new Harmony("OnlineChangeMemoryReservePatch");
                var targetType = APEnvironment.HarmonyService.GetTargetClass("Compiler35180.plugin", "\u0016.\u0005");
                if (targetType == null)
                {
                    return false;
                }
                var targetMethod = APEnvironment.HarmonyService.GetTargetMethod(targetType, 0x06000BF9);
                if (targetMethod == null)
                {
                    return false;
                }

                 harmony.Patch(targetMethod,
                     transpiler: new HarmonyMethod(typeof(OnlineChangeMemoryReservePatch), nameof(GetInstanceCountTranspiler)));

                var targetType2 = AccessTools.TypeByName("PELTELOR.ElreVia.LanguageModelManagerConfigurators.OnlineChangeAllocationPlusView");
                if (targetType2 == null)
                {
                    return false;
                }
                var targetMethod2 = APEnvironment.HarmonyService.GetTargetMethod(targetType2, 0x06000039);
                if (targetMethod2 == null)
                {
                    return false;
                }

                harmony.Patch(targetMethod2,
                    transpiler: new HarmonyMethod(typeof(OnlineChangeMemoryReservePatch), nameof(AddAllSignaturesOfPrecomTranspiler)));
            }
            catch(Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Prepends Ldarg_1, Brtrue_S l, Ret, then Ldarg_0 labelled l, so a false, zero or null
        /// argument 1 returns before the body runs and any other value continues at l. A leading
        /// Ldarg_0 is removed because the labelled one takes its place. The label must come from il
        /// so that the branch has a valid target.
        /// </summary>
        static IEnumerable<CodeInstruction> GetInstanceCountTranspiler(IEnumerable<CodeInstruction> instructions, ILGenerator il)
        {
            var codes = new List<CodeInstruction>(instructions);
            Label l = il.DefineLabel();

            List<CodeInstruction> patch = new List<CodeInstruction>
            {
                new CodeInstruction(OpCodes.Ldarg_1),
                new CodeInstruction(OpCodes.Brtrue_S, l),
                new CodeInstruction(OpCodes.Ret),
                new CodeInstruction(OpCodes.Ldarg_0).WithLabels(l)
            };
            if (codes.Count > 0 && codes[0].opcode == OpCodes.Ldarg_0)
            {
                codes.RemoveAt(0);
            }
            codes.InsertRange(0, patch);
            return codes;
        }

        static IEnumerable<CodeInstruction> AddAllSignaturesOfPrecomTranspiler(IEnumerable<CodeInstruction> instructions, ILGenerator il)
        {
            var codes = new List<CodeInstruction>(instructions);

            for (int i = 0; i < codes.Count; i++)
            {
                // Each match gets Ldloc_S 7 and Brfalse_S inserted two and three places after the
                // call, jumping when local 7 is false, zero or null. The jump target is read from
                // position 23 after the first insert, so it depends on the exact layout of the
                // target's IL.
                if (codes[i].opcode == OpCodes.Call && codes[i].operand.ToString().Contains("GetInstanceCount"))
                {
                    codes.Insert(i+2, new CodeInstruction(OpCodes.Ldloc_S, 7));
                    object brtrueJumpTarget = codes[23].operand;
                    codes.Insert(i+3, new CodeInstruction(OpCodes.Brfalse_S, brtrueJumpTarget));
                }
            }
            return codes;
        }

    }
}
