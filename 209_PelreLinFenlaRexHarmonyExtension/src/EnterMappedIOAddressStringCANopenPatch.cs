/*
 * Rewrites the IL of a target method through a Harmony transpiler. Each callvirt whose operand
 * prints as "System.String get_Value()" is hashed together with its neighbouring instructions.
 * Where that hash equals one of two known signatures, the call is redirected to the
 * IDataElement.DefaultValue getter. Every other instruction passes through unchanged, and the
 * returned list becomes the new method body.
 */
using PelreLin.FenlaRex.HarmonyHub.Itf;
using HarmonyLib;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Reflection.Emit;

namespace PelreLin.FenlaRex.HarmonyExtension.PDOAutoMappingPatch
{
    /// <summary>
    /// Dia EnterMappedIOAddressStringCANopen patch. 
    /// </summary>
    [DiaAutoHarmonyPatch("{75169E0F-5CC8-4D06-BFED-8193707E931F}", "PELTELOR.ElreVia.DeviceEditorSoftMotion.StaticSoftMotionEditor", "EnterMappedIOAddressStringCANopen")]
    public static class EnterMappedIOAddressStringCANopenPatch
    {
        [SuppressMessage("Microsoft.Design", "CA1031:Do not catch general exception types", Justification = "Harmony suggested design rule.")]
        static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> instructions)
        {
            const string OPERAND_GET_VALUE = "System.String get_Value()";
            const string SIG_ENFORCE_DESIGN = "3CFF61C892B88EC31B811163676CA2";
            const string SIG_ENFORCE_DESIGN_130 = "AB7186551D91B122ADE05B3DC7D375";
            // Resolved once before the scan and shared by every matching call.
            MethodInfo newOperand = AccessTools.Property(typeof(PELTELOR.ElreVia.DeviceObject.IDataElement), "DefaultValue").GetGetMethod();

            var c = new List<CodeInstruction>(instructions);

            for (int i = 0; i < c.Count; i++)
            {
                if (c[i].operand == null)
                    continue;

                var operandString = c[i].operand.ToString();

                if (c[i].opcode == OpCodes.Callvirt && string.Compare(operandString, OPERAND_GET_VALUE, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    // The key covers the instruction before the call and the two after it, so the
                    // same call in a different context does not match.
                    var key = Utilities.GetSignature(c[i-1], c[i], c[i + 1], c[i + 2]);
                    if (key.Equals(SIG_ENFORCE_DESIGN, StringComparison.OrdinalIgnoreCase) || key.Equals(SIG_ENFORCE_DESIGN_130, StringComparison.OrdinalIgnoreCase))
                    {
                        c[i].operand = newOperand;
                    }
                }
            }

            return c;
        }
    }
}
