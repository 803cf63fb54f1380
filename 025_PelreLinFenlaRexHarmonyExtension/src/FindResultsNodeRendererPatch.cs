/*
 * Rewrites the IL of GetPreferredWidth so that a -1 argument pushed for the MeasureString call
 * following the node's get_Text becomes int.MaxValue. Nothing changes unless that ldc.i4.m1 sits
 * exactly two instructions before the MeasureString callvirt.
 */
using PelreLin.FenlaRex.HarmonyHub.Itf;
using HarmonyLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceEditorPatch
{
    [DiaAutoHarmonyPatch("{A1DAA3D8-4CAC-4093-9B94-3F7E10E90A53}", "PELTELOR.ElreVia.OnlineCommands.FindResultsNodeRenderer", "GetPreferredWidth")]
    internal static class FindResultsNodeRendererPatch
    {
        /// <summary>
        /// getTextIndex is set at a get_Text callvirt followed by ldloc.s. After it, the loop stops
        /// at the first MeasureString callvirt and remembers the last ldc.i4.m1 seen since
        /// get_Text. Example: get_Text at 20, ldc.i4.m1 at 25 and MeasureString at 27 give 25 + 2
        /// == 27, so index 25 becomes ldc.i4 int.MaxValue.
        /// </summary>
        static IEnumerable<CodeInstruction> Transpiler(ILGenerator generator, IEnumerable<CodeInstruction> instructions)
        {
            List<CodeInstruction> codes = new List<CodeInstruction>(instructions);

            int pushMinusOneIndex = -1;

            int beginMeasureStringIndex = -1;

            int getTextIndex = -1;

            for (int i = 0; i < (codes.Count - 1); i++)
            {
                if (codes[i].opcode == OpCodes.Callvirt)
                {
                    string name = ((MethodInfo)codes[i].operand).Name;
                    if (codes[i + 1].opcode == OpCodes.Ldloc_S && string.Equals(name, "get_Text", StringComparison.Ordinal))
                    {
                        getTextIndex = i;
                    }
                    if (getTextIndex != -1 && string.Equals(name, "MeasureString", StringComparison.Ordinal))
                    {
                        beginMeasureStringIndex = i;
                        break;
                    }
                }
                if (getTextIndex != -1 && codes[i].opcode == OpCodes.Ldc_I4_M1)
                {
                    pushMinusOneIndex = i;
                }
            }

            // With no match both indexes stay -1, and -1 + 2 never equals -1, so the IL is
            // returned untouched.
            if ((pushMinusOneIndex + 2) == beginMeasureStringIndex)
            {
                codes[pushMinusOneIndex] = new CodeInstruction(OpCodes.Ldc_I4, int.MaxValue);
            }

            return codes.AsEnumerable();
        }
    }
}
