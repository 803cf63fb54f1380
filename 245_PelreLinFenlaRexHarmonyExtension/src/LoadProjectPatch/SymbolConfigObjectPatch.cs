/*
 * Harmony transpiler for SymbolConfigObject.IsHiddenSignature. It finds the first callvirt to
 * GetFlag that takes a specific 64-bit constant and is followed by brfalse.s. It then deletes six
 * instructions, starting two before that call, and keeps their labels.
 */
using HarmonyLib;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;
using System.Linq;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.SymbolConfigObject;
using PelreLin.FenlaRex.HarmonyHub.Itf;

namespace PelreLin.FenlaRex.HarmonyExtension.LoadProjectPatch
{
    [DiaAutoHarmonyPatch(
        "{73F24205-F29E-4B5A-A30D-6238780D7FA9}",
        "PELTELOR.ElreVia.SymbolConfigObject.SymbolConfigObject",
        "IsHiddenSignature")]
    internal static class SymbolConfigObjectPatch
    {
        static IEnumerable<CodeInstruction> Transpiler(ILGenerator generator, IEnumerable<CodeInstruction> instructions)
        {
            var code = new List<CodeInstruction>(instructions);
            var startIndex = -1;
            // Starting at 1 and stopping before the last element keeps code[i-1] and code[i+1] in
            // range.
            for (var i = 1; i < code.Count - 1; i++)
            {
                if (code[i].opcode == OpCodes.Callvirt)
                {
                    var method = (MethodInfo)code[i].operand;
                    var methdName = method.Name;
                    if (code[i-1].opcode == OpCodes.Ldc_I8 && Convert.ToInt64(code[i-1].operand) == 35184372088832L
                        && string.Equals(methdName, "GetFlag", StringComparison.Ordinal)
                        && code[i+1].opcode == OpCodes.Brfalse_S)
                    {
                        startIndex = i-2;
                        break;
                    }
                }
            }

            // Removal covers the instruction before the constant, the constant, the call, the
            // branch and the next two; the bound keeps all six inside the list.
            if (startIndex > 0 && startIndex + 6 <= code.Count - 1)
            {
                // Labels on the first removed instruction move to the one that slides into its
                // place, so jumps to it still have a target.
                var tmp_labels = code[startIndex].labels;
                code.RemoveRange(startIndex, 6);
                code[startIndex].labels.AddRange(tmp_labels);
            }

            return code.AsEnumerable();
        }
    }
}
