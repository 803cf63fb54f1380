/*
 * Holds the identifier string that links the placeholder patch attributes together.
 */
namespace PelreLin.FenlaRex.HarmonyExtension.ResolveUnboundPlaceholdersPatch
{
    internal static class Constants
    {
        public const string UNBOUND_PLACEHOLDER_PATCH_ID = "{75169E0F-5CC8-4D06-BFED-8193707E931F}";
    }
}
