/*
 * Exposes four target settings as static properties: byte order, stack alignment, vector
 * granularity and external linkage. Each property fetches its setting by key from the
 * environment's target settings provider.
 */
namespace PELTELOR.ElreVia.CodeARM64 {
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.TargetSettings;

	[TypeGuid("{ABC207D9-EFF3-4F7F-A1F2-96D22E98DDA9}")]
	internal class LocalTargetSettings: ITargetSettingsUser {
		
		/// <summary>
		/// The getters store nothing in this class, so every read queries the provider again.
		/// </summary>
		internal static IRegisteredTargetSetting MotorolaByteOrder {
			get {
				return (APEnvironment.TargetSettingsProvider.GetSetting(PELTELOR.ElreVia.Core.LanguageModel.CGConstants.TRG_MOTOROLABYTEORDER));
			}
		}
		internal static IRegisteredTargetSetting StackAlignment {
			get {
				return (APEnvironment.TargetSettingsProvider.GetSetting("memory-layout\\stack-alignment"));
			}
		}
		internal static IRegisteredTargetSetting VectorGranularity {
			get {
				return(APEnvironment.TargetSettingsProvider.GetSetting("memory-layout\\vector-granularity"));
			}
		}
		internal static IRegisteredTargetSetting ExternalLinkage {
			get {
				return (APEnvironment.TargetSettingsProvider.GetSetting("codegenerator\\external-linkage"));
			}
		}
	}
}
