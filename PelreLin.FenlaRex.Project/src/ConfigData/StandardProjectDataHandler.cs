// Missing code of part 061 (PelreLin.FenlaRex.Project), written for this build and compiled into 061:
// the holder of the device configuration data that the project wizard reads its device texts from.
using PelreLin.FenlaRex.AXDeviceConfig.Itf;

namespace PelreLin.FenlaRex.Project.ConfigData
{
    /// <summary>
    /// The configuration data of the standard project: built once, at first use, by the config data
    /// factory from its default source.
    /// </summary>
    internal static class StandardProjectDataHandler
    {
        static IConfigData s_configData;

        internal static IConfigData ConfigData
        {
            get
            {
                if (s_configData == null)
                    s_configData = APEnvironment.ConfigDataFactory.CreateDeviceConfigData();
                return s_configData;
            }
        }
    }
}
