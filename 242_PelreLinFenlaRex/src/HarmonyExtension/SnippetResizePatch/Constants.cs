/*
 * Holds one id string shared by both symbol info tooltip patches.
 */
namespace PelreLin.FenlaRex.HarmonyExtension.SnippetResizePatch
{
    internal static class Constants
    {
        public const string SYMBOL_INFO_TOOLTIP_PATCH_ID = "{5BCD685C-8677-49D4-93A7-50B69BE06B79}";
    }
}
