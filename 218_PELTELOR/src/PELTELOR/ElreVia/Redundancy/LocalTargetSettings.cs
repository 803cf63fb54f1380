/*
 * Gives access to two memory-layout target settings, byte addressing and bit-word addressing,
 * which the redundancy check reads for each device as booleans.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Redundancy
{
    [TypeGuid("{E9AA1506-B447-4B49-8B30-E6623C887B7E}")]
    class LocalTargetSettings : ITargetSettingsUser
    {
        internal static IRegisteredTargetSetting ByteAddressing
        {
            // The setting is looked up by path on every access, and nothing is cached.
            get { return APEnvironment.TargetSettingsProvider.GetSetting("memory-layout\\byte-addressing"); }
        }

        internal static IRegisteredTargetSetting BitWordAddressing
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("memory-layout\\bit-word-addressing"); }
        }
    }
}
