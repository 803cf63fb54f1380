/*
 * Patch group identifiers; each patch class names its group in its attributes.
 */
namespace PelreLin.FenlaRex.HarmonyExtension.PouEditorPatch
{
    internal static class Constants
    {
        public const string POU_EDITOR_PATCH_ID = "{75169E0F-5CC8-4D06-BFED-8193707E931F}";
        public const string BROWSER_COMMANDS_PATCH_ID = "{BAC4B09C-9F5D-4012-AAF9-C59DAC1E5068}";
    }
}
