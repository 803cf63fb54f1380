/*
 * Holds the identifier string that both new-project dialog patch classes pass to their patch
 * attribute.
 */
namespace PelreLin.FenlaRex.HarmonyExtension.NewProjectDialogPatch
{
    internal class Constants
    {
        public const string NEW_PROJ_DIALOG_PATCH_ID = "{0D2BCC53-E6F7-4E0D-9BD2-92E8A80A2BF7}";


        protected Constants()
        {
        }
    }
}
