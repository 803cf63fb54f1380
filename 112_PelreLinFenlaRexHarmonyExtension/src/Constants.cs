/*
 * Holds the identifier string that both patch attributes share.
 */
namespace PelreLin.FenlaRex.HarmonyExtension.DisplayContextMenuPatch
{
    static class Constants
    {
        public const string DISPLAY_CONTEXT_MENU_PATCH_ID = "{81A91A04-D06A-428E-A680-DCF879255439}";
    }
}
