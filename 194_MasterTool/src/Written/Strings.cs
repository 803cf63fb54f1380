// Missing resource class of this part (not shipped), written for this build with the texts Program.cs looks up.
namespace MasterTool
{
    internal static class Strings
    {
        public static string Program_InitializingComponentManager => "Initializing component manager...";
        public static string Program_InitPluginCache => "Initializing plug-in cache...";
        public static string Program_Loading => "Loading {0}...";
        public static string Program_Starting => "Starting...";
        public static string Program_ProfileError => "The profile '{0}' could not be activated.";
    }
}
