/*
 * Two prefixes cooperate through the static IsEmpty2Add flag. When AddLibrary gets a null or empty
 * array, it is skipped and the flag is set; the next UpdateDialog call is then skipped once and
 * clears the flag. In every other case both originals run. Because the flag is static, it is
 * shared by all dialog instances.
 */
using PelreLin.FenlaRex.HarmonyHub.Itf;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceEditorPatch
{
    [DiaAutoHarmonyPatch("{3E691BE4-74C0-4C69-9F43-EB648A3B4B4F}", "PELTELOR.ElreVia.InputAssistant.InputAssistantDialog", "AddLibrary")]
    internal static class InputAssistantDialogAddLibPatch
    {
        public static bool IsEmpty2Add = false;

        static bool Prefix(string[] addLibraryInfo)
        {
            if (addLibraryInfo == null || addLibraryInfo.Length == 0)
            {
                InputAssistantDialogAddLibPatch.IsEmpty2Add = true;

                return false;
            }

            return true;
        }
    }

    [DiaAutoHarmonyPatch("{3E691BE4-74C0-4C69-9F43-EB648A3B4B4F}", "PELTELOR.ElreVia.InputAssistant.InputAssistantDialog", "UpdateDialog")]
    internal static class InputAssistantDialogUpdateDialogPatch
    {
        static bool Prefix()
        {
            if (InputAssistantDialogAddLibPatch.IsEmpty2Add)
            {
                InputAssistantDialogAddLibPatch.IsEmpty2Add = false;

                return false;
            }

            return true;
        }
    }
}
