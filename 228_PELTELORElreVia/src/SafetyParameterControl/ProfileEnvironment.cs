/*
 * Exposes the component manager's common folder, read afresh on each access.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SafetyParameterControl
{
	static class ProfileEnvironment
	{
		public static string CommonFolder
		{
			get
			{
				return ComponentManager.Singleton.CommonFolder;
			}
		}
	}
}
