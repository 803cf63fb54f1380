/*
 * Defines the patch id shared by the OnlineApplication and OnlineDevice patches.
 */
namespace PelreLin.FenlaRex.HarmonyExtension.UpdateWatchListPatch
{
    internal static class Constants
    {
        public const string UPDATE_WATCH_LIST_PATCH_ID = "{5B438874-8C15-4F8E-9D01-A45AC49CA577}";
    }
}
