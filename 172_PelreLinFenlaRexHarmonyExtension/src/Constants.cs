/*
 * Holds the patch id that the TokenMarker patch attribute refers to.
 */
namespace PelreLin.FenlaRex.HarmonyExtension.IntelligentInputPatch
{
    internal static class Constants
    {
        public const string INTELLIGENT_INPUT_PATCH_ID = "{71C096D8-4E47-428F-9A58-1567406BD502}";
    }
}
