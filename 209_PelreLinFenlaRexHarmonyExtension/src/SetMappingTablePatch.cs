/*
 * Applies two IL rewrites to one target method through a Harmony transpiler, both in a single pass
 * over a copied instruction list that Harmony uses as the new body. First, a callvirt to
 * "System.String get_Value()" whose four-instruction signature equals SIG_SET_MAPPING_TABLE is
 * redirected to the IDataElement.DefaultValue getter. Second, an "X" string load that directly
 * follows an ldloca.s of the local described by OPERAND_V_13 becomes "X2".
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
    /// Dia SetMappingTable patch impl
    /// </summary>
    [DiaAutoHarmonyPatch("{75169E0F-5CC8-4D06-BFED-8193707E931F}", "PELTELOR.ElreVia.DeviceEditorSoftMotion.StaticSoftMotionEditor", "SetMappingTable")]
    public static class SetMappingTablePatch
    {
        /// <summary>
        /// SetMappingTablePatch transpiler
        /// </summary>
        /// <param name="instructions">Collection of CodeInstructions</param>
        /// <returns>Enumerable of patched CodeInstructions</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:Do not catch general exception types", Justification = "Harmony suggested design rule.")]
        private static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> instructions)
        {
            const string SIG_SET_MAPPING_TABLE = "2A84039336BB6FB334C0547669A6E7";

            MethodInfo newOperand = AccessTools.Property(typeof(PELTELOR.ElreVia.DeviceObject.IDataElement), "DefaultValue").GetGetMethod();

            var c = new List<CodeInstruction>(instructions);

            for (int i = 0; i < c.Count; i++)
            {
                // Instructions without an operand cannot match either rule and are skipped.
                if (c[i].operand != null)
                {
                    var operandString = c[i].operand.ToString();

                    if (c[i].opcode == OpCodes.Callvirt && string.Compare(operandString, Constants.OPERAND_GET_VALUE, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        // Unlike the CANopen patch, the window starts at the call itself and
                        // covers the three instructions after it.
                        var key = Utilities.GetSignature(c[i], c[i + 1], c[i + 2], c[i + 3]);
                        if (key.Equals(SIG_SET_MAPPING_TABLE, StringComparison.OrdinalIgnoreCase))
                        {
                            c[i].operand = newOperand;
                        }
                    }

                    if (c[i].opcode == OpCodes.Ldstr && string.Compare(operandString, Constants.OPERAND_X, StringComparison.Ordinal) == 0)
                    {
                        // Checking the preceding instruction ties the replacement to one local, so
                        // other "X" strings in the method keep their value.
                        if (c[i - 1].opcode == OpCodes.Ldloca_S && string.Compare(c[i - 1].operand.ToString(), Constants.OPERAND_V_13, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            c[i].operand = Constants.OPERAND_X_EXPECTED_VALUE;
                        }
                    }
                }
            }
            return c;
        }
    }
}
