/*
 * Gives the current profile's component manager singleton and language model manager. The manager
 * is cast with `as`, so it is null if the system instance lacks ILanguageModelManager25.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.SafetyIndependence
{
	/// <summary>
	/// Provides the instances of the current profile.
	/// </summary>
	static class ProfileEnvironment
	{
		public static ComponentManager ComponentManager
		{
			get { return ComponentManager.Singleton; }
		}

		public static ILanguageModelManager25 LanguageModelMgr
		{
			get { return SystemInstances.LanguageModelMgr as ILanguageModelManager25; }
		}
	}
}
