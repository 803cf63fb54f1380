/*
 * Exposes the target setting stored under the key runtime_identification\version, looked up
 * through the environment's settings provider on every read; RtsFolderHelper parses the device's
 * runtime version from it.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PelreLin.FenlaRex.CompileInfoReload
{
    [TypeGuid("{FAE158E4-6181-4960-B7CD-9409BA9FB9CC}")]
    public class LocalTargetSettings : ITargetSettingsUser
    {
        /// <summary>
        /// 裝置版本號的RegisteredTargetSetting
        /// </summary>
        public static IRegisteredTargetSetting RuntimeVersion
        {
            get
            {
                return APEnvironment.TargetSettingsProvider.GetSetting("runtime_identification\\version");
            }
        }
    }
}
