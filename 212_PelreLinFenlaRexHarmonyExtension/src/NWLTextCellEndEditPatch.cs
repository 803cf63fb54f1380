/*
 * Skips a non-cancelling end of edit on a text cell while an input assistant call is active;
 * cancelling calls and all other calls run normally.
 */
using static PelreLin.FenlaRex.HarmonyExtension.PouEditorPatch.Constants;

namespace PelreLin.FenlaRex.HarmonyExtension.PouEditorPatch
{
    [PelreLin.FenlaRex.HarmonyHub.Itf.DiaAutoHarmonyPatch(POU_EDITOR_PATCH_ID, "PELTELOR.ElreVia.NWLEditor.NWLTextCell", "EndEdit")]
    internal static class NWLTextCellEndEditPatch
    {
        private static bool Prefix(bool bCancel)
        {
            if (!bCancel && InputAssistantServiceInvokePatch.PostponeSave != null)
                return false;
            return true;
        }
    }
}
