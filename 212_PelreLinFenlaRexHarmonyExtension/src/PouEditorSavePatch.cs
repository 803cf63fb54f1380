/*
 * Blocks a committing save of the editor that was active when the input assistant opened. It sets
 * PostponeSave to true so the assistant's postfix saves that editor afterwards.
 */
using static PelreLin.FenlaRex.HarmonyExtension.PouEditorPatch.Constants;

namespace PelreLin.FenlaRex.HarmonyExtension.PouEditorPatch
{
    [PelreLin.FenlaRex.HarmonyHub.Itf.DiaAutoHarmonyPatch(POU_EDITOR_PATCH_ID, "PELTELOR.ElreVia.POUEditor.POUEditor", "Save")]
    internal static class PouEditorSavePatch
    {
        private static bool Prefix(object __instance, bool bCommit)
        {
            if (bCommit &&
                __instance == InputAssistantServiceInvokePatch.CurrentEditorInstance &&
                InputAssistantServiceInvokePatch.PostponeSave != null)
            {
                InputAssistantServiceInvokePatch.PostponeSave = true;
                return false;   
            }
            // Non-commit saves and saves of other editors run unchanged.
            return true;
        }      
    }
}
