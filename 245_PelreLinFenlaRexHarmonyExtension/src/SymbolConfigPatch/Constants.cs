/*
 * Holds the patch ID shared by both symbol-configuration Harmony patches.
 */
namespace PelreLin.FenlaRex.HarmonyExtension.SymbolConfigPatch
{
    internal static class Constants
    {
        public const string SYMBOL_CONFIG_PATCH_ID = "{D4981A5C-868C-4B9C-B24D-4AE40A590A32}";
    }
}
