/*
 * Rewrites the IL of a token method at patch time so that it starts just after a particular
 * assertion call, and registers a MEF-exported patcher built with the UI-ready event id. The
 * transpiler copies the incoming instructions into a list, scans it once, and returns either the
 * trimmed tail or the unchanged list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection.Emit;
using System.Collections;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using HarmonyLib;

namespace PelreLin.FenlaRex.HarmonyExtension.GetPouVariableInstancePatch
{
    [DiaAutoHarmonyPatch("{9380A3A5-62FB-4B95-949E-98E8F5E3BE33}", "PELTELOR.ElreVia.IECTextEditor.TokenMarker", "GetNextToken")]
    public static class GetPouVariableInstancePatch
    {
        static IEnumerable<CodeInstruction> Transpiler(
           IEnumerable<CodeInstruction> instructions)
        {
            List<CodeInstruction> codes =
                new List<CodeInstruction>(instructions);
            List<CodeInstruction> new_codes =
                new List<CodeInstruction>();
            int insertAfter = 0;

            // A match is a call whose operand text contains Assert, followed by an instruction
            // whose operand text contains 4. Every non-matching instruction after the first match
            // is kept, so for a match at index 10 of 50 the result holds instructions 11 to 49.
            for (int i = 0; i < codes.Count; i++)
            {
                if (codes[i].opcode == OpCodes.Call &&
                     codes[i].operand.ToString().Contains("Assert") &&
                     codes[i + 1].operand != null &&
                     codes[i + 1].operand.ToString().Contains("4"))
                {
                    insertAfter = i;
                }
                else if (insertAfter > 0)
                {
                    new_codes.Add(codes[i]);
                }
            }
            // With no match, or a match only at index 0, new_codes stays empty and the original
            // body is returned.
            if (new_codes.Count > 0)
            {
                return new_codes;
            }
            else
            {
                return codes;
            }
        }
    }

    [Export(typeof(IDIAPatcher))]
    [DiaPatcher("{FD3E5F58-3D85-4058-AF36-EFE3F519E40C}")]
    public class UiReadyPatcher : DIAPatcher<UiReadyPatcher>
    {
        public UiReadyPatcher() : base((EventId)EventId.UIReady) { }
    }
}
