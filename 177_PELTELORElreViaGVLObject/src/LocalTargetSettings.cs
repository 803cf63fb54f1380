/*
 * Gives this assembly two target settings, each looked up by its path key in the target settings
 * provider on every access rather than cached.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.GVLObject {
		[TypeGuid("{F87A078C-147E-4306-B6FB-1AA135314B84}")]
		internal class LocalTargetSettings : ITargetSettingsUser {
				internal static IRegisteredTargetSetting ExtendedPersistentVariables {
						get {
								return APEnvironment.TargetSettingsProvider.GetSetting("gvl_editor\\extended_persistent_variables");
						}
				}
				internal static IRegisteredTargetSetting PlaceholderLibraries {
						get {
								return APEnvironment.TargetSettingsProvider.GetSetting("library-management\\placeholder-libraries");
						}
				}
		}
}
