/*
 * Exposes two code-generator target settings as static properties. Each getter asks
 * APEnvironment.TargetSettingsProvider for its setting by backslash-separated path on every
 * access, so nothing is cached here and callers always get the provider's current registration.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.AutoDeclare
{
    [TypeGuid("{63EE448B-1A68-4601-B4F0-DF04DC96B50C}")]
	internal class LocalTargetSettings : ITargetSettingsUser
	{
        internal static IRegisteredTargetSetting LintDataTypes
        {
            get
            {
                return APEnvironment.TargetSettingsProvider.GetSetting(@"codegenerator\lint-data-types");
            }
        }

        internal static IRegisteredTargetSetting LRealDataType
        {
            get
            {
                return APEnvironment.TargetSettingsProvider.GetSetting(@"codegenerator\lreal-data-type");
            }
        }
	}
}
