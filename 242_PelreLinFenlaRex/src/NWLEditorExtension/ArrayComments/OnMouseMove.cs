using PelreLin.FenlaRex.HarmonyHub.Itf;
using PelreLin.FenlaRex.HarmonyExtension.SnippetResizePatch;
using Constants = PelreLin.FenlaRex.HarmonyExtension.SnippetResizePatch.Constants;
using HarmonyLib;
using PELTELOR.ElreVia.IECTextEditor;
using System.Collections.Generic;
using System.Reflection.Emit;

namespace PelreLin.FenlaRex.NWLEditorExtension.ArrayComments
{
    // Shifts the position of the symbol info tooltip shown after mouseover by 2 pixels.
    [DiaAutoHarmonyPatch(Constants.SYMBOL_INFO_TOOLTIP_PATCH_ID, "PELTELOR.ElreVia.IECTextEditor.IECTextEditor", "OnMouseMove")]
    public static class OnMouseMove
    {
        /// <summary>
        /// Indices are fixed positions in the original IL of OnMouseMove; any change to that
        /// method's body shifts them and misplaces the inserted instructions.
        /// </summary>
        private static int firstInsertPos = 11; // Adds x pixels with ldc_i4_2 and add
        private static int secondInsertPos = 12;

        /// <summary>
        /// Pushes the constant 2 and adds it to the value already on the stack, so an x of 100
        /// becomes 102.
        /// </summary>
        static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> instructions)
        {
            List<CodeInstruction> sourceInstructions = new List<CodeInstruction>(instructions);

            sourceInstructions.Insert(firstInsertPos, new CodeInstruction(OpCodes.Ldc_I4_2)); //Add x pixels
            // Must come right after the Ldc_I4_2 so the add consumes both values; secondInsertPos
            // is firstInsertPos plus one.
            sourceInstructions.Insert(secondInsertPos, new CodeInstruction(OpCodes.Add));

            return sourceInstructions;
        }
    }
}
