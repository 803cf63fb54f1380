/*
 * Ties the editor's ShowSymbolInfoToolTip method to an automatic Harmony patch under the same id
 * as the OnMouseMove tooltip transpiler.
 */
using PelreLin.FenlaRex.HarmonyHub.Itf;
using PelreLin.FenlaRex.HarmonyExtension.SnippetResizePatch;
using Constants = PelreLin.FenlaRex.HarmonyExtension.SnippetResizePatch.Constants;
using PELTELOR.ElreVia.IECTextEditor;

namespace PelreLin.FenlaRex.NWLEditorExtension.ArrayComments
{
    [DiaAutoHarmonyPatch(Constants.SYMBOL_INFO_TOOLTIP_PATCH_ID, "PELTELOR.ElreVia.IECTextEditor.IECTextEditor", "ShowSymbolInfoToolTip")]
    public static class ShowSymbolInfoTooltipPatch
    {
        /// <summary>
        /// Two pixels, the same shift OnMouseMove inserts with Ldc_I4_2.
        /// </summary>
        private static int xOffset = 2;
    }
}
