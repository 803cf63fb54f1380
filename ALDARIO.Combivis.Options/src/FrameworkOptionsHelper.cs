// Missing vendor code (ALDARIO.Combivis.Options), written for part 091's instant importer: whether the program's automatic start-up handling runs.
namespace ALDARIO.Combivis.Options
{
    public static class FrameworkOptionsHelper
    {
        /// <summary>Whether the automatic start-up handling (start-up wizards, reopening the last project) is switched off for this session.</summary>
        public static bool AutomaticStartUpHandlingDisabled { get; private set; }

        public static void DisableAutomaticStartUpHandling(bool disable)
        {
            AutomaticStartUpHandlingDisabled = disable;
        }
    }
}
