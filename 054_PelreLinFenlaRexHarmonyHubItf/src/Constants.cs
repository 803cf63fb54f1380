/*
 * Holds shared names for the Harmony configuration file and the extension directory.
 */
namespace PelreLin.FenlaRex.HarmonyHub.Itf
{
    public class Constants
    {
        protected Constants()
        {
        }

        public static readonly string HARMONY_CONFIG_FILE = "harmony_config.json";
        public static readonly string HARMONY_EXT_DIR = "HarmonyExtension";
    }
}
