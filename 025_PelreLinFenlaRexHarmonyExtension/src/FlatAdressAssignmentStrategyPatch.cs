/*
 * A manually installed transpiler for AssignNewAddress on the nested ManualAddressData type. It
 * stores the result of the AssignNewAdress call in a new bool local, which is set to false before
 * the get_HasInput sequence. Just before the method's final instruction, it ORs that local with
 * the value on the stack. DoPatching resolves the type and method by name and applies the
 * transpiler. It returns false when the patch is disabled, a target is missing or anything throws,
 * and true otherwise.
 */
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.HarmonyExtension.DeviceEditorPatch;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using HarmonyLib;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceEditorPatch
{
    [DiaManualHarmonyPatch("{3964CCED-1C80-485C-BECB-EFE1A6A43789}")]
    public static class FlatAdressAssignmentStrategyPatch
    {
        /// <summary>
        /// The '+' is the reflection separator for a nested type, so this names ManualAddressData
        /// inside FlatAdressAssignmentStrategy.
        /// </summary>
        const string TARGET_CLASS_NAME = "PELTELOR.ElreVia.DeviceObject.FlatAdressAssignmentStrategy+ManualAddressData";
        
        static IEnumerable<CodeInstruction> TranspilerAssignNewAddress(IEnumerable<CodeInstruction> instructions, ILGenerator generator)
        {
            var codes = new List<CodeInstruction>(instructions);

            const string Name = "AssignNewAdress";

            int getHasInputPos = -1;

            int storePos = -1;

            // getHasInputPos points one instruction before the get_HasInput callvirt, and storePos
            // points one instruction after the AssignNewAdress call. The loop stops at that call,
            // so get_HasInput only counts if it comes earlier.
            for (int i = 0; i < codes.Count - 1; i++)
            {
                if (codes[i].opcode == OpCodes.Callvirt && String.Equals(((MethodInfo)(codes[i].operand)).Name, "get_HasInput", StringComparison.Ordinal))
                {
                    getHasInputPos = i - 1;
                }

                if (codes[i].opcode == OpCodes.Call && String.Equals(((MethodInfo)(codes[i].operand)).Name, Name, StringComparison.Ordinal))
                {
                    storePos = i + 1;
                    break;
                }
            }

            // Example: get_HasInput at 8 gives getHasInputPos 7, and the call at 15 gives storePos
            // 16. The instruction at 16 becomes stloc, ldc.i4.0 and stloc go in at 7–8, and ldloc
            // and or go in before the last instruction.
            if (getHasInputPos > 0 && storePos > 0)
            {
                LocalBuilder locgetAddrFlag = generator.DeclareLocal(typeof(bool), false);

                // The instruction at storePos is replaced before anything is inserted. The two
                // inserts at the earlier getHasInputPos would otherwise shift it by two.
                codes[storePos] = new CodeInstruction(OpCodes.Stloc_S, locgetAddrFlag.LocalIndex);

                codes.Insert(getHasInputPos++, new CodeInstruction(OpCodes.Ldc_I4_0));

                codes.Insert(getHasInputPos, new CodeInstruction(OpCodes.Stloc_S, locgetAddrFlag.LocalIndex));

                // Re-pointed at the last instruction, so ldloc and or run just before it,
                // combining the flag with whatever value is on the stack there.
                getHasInputPos = codes.Count - 1;

                codes.Insert(getHasInputPos++, new CodeInstruction(OpCodes.Ldloc_S, locgetAddrFlag.LocalIndex));

                codes.Insert(getHasInputPos, new CodeInstruction(OpCodes.Or));
            }

            return codes;
        }

        public static bool DoPatching()
        {
            try 
            {
                if (!APEnvironment.HarmonyPatchHelper.IsEnabled<DiaManualHarmonyPatchAttribute>(typeof(FlatAdressAssignmentStrategyPatch)))
                    return false;

                var harmony = new Harmony("FlatAdressAssignmentStrategyPatch");

                var type = AccessTools.TypeByName(FlatAdressAssignmentStrategyPatch.TARGET_CLASS_NAME);

                if (type == null) 
                    return false;

                var methodInfo = AccessTools.Method(type, "AssignNewAddress");

                if (methodInfo == null) return false;

                harmony.Patch(methodInfo, transpiler: new HarmonyMethod(typeof(FlatAdressAssignmentStrategyPatch), nameof(TranspilerAssignNewAddress)));
            }
            catch (System.Exception)
            {
                return false;
            }

            return true;
        }
    }
}
