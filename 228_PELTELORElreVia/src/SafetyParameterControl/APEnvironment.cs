/*
 * Gives static access to the engine, built lazily: the first Engine read constructs a
 * DependencyBag, which injects its provider, and later reads reuse that bag.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.ComponentModel;

namespace PELTELOR.ElreVia.SafetyParameterControl
{
	internal static class APEnvironment
	{
		public static IEngine3 Engine
		{
			get
			{
				return s_bag.Value.EngineProvider.Value;
			}
		}

		private static System.Lazy<DependencyBag> s_bag = new System.Lazy<DependencyBag>(() => new DependencyBag());
		private static System.Func<DependencyBag> s_getBag;
	}
}
