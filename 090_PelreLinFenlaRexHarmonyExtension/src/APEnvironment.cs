/*
 * Gives static access to two Harmony services, each read through one shared DependencyBag that is
 * built lazily.
 */
using System;

namespace PelreLin.FenlaRex.HarmonyExtension.ResourcesPatch
{
	/// <summary>
	/// Manager class for dependency injection
	/// </summary>
	static class APEnvironment
	{
		/// <summary>
		/// The bag, and with it the injection, is created on the first property read and reused
		/// after that.
		/// </summary>
		static private Lazy<DependencyBag> s_bag =
			new Lazy<DependencyBag>(() => new DependencyBag());

		static public void Initialize()
		{
		}

	    static public PelreLin.FenlaRex.HarmonyHub.Itf.IHarmonyPatchHelper HarmonyPatchHelper
	    {
	        get { return s_bag.Value.HarmonyPatchHelperProvider.Value; }
	    }

	    static public PelreLin.FenlaRex.HarmonyHub.Itf.IHarmonyService HarmonyService
	    {
	        get { return s_bag.Value.HarmonyServiceProvider.Value; }
	    }
	}
}
