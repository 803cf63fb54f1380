using PELTELOR.ElreVia.Core.ComponentModel;
using System;

namespace PelreLin.FenlaRex.HarmonyExtension.ResourcesPatch
{
	/// <summary>
	/// Bag for all injected dependencies.
	/// Use the container (ElreVia Core Plugin) to inject the dependencies, Type: ISharedSingleInstanceProvider <TargetType>
	/// </summary>
	public class DependencyBag : IDependencyInjectable
	{
		#region Constructor / Destructor

		public DependencyBag()
		{
			// Fills the [InjectSingleInstance] properties through the ELREVIA component model, so
			// the providers are only set after this constructor has run.
			ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

		#endregion


		#region	IDependencyInjectable
		public void InjectionComplete()
		{
		}
		#endregion

	    /// <summary>
	    /// Shared = true makes every plug-in share one helper instance rather than get its own
	    /// copy.
	    /// </summary>
	    [InjectSingleInstance(Shared = true)]
	    public ISharedSingleInstanceProvider<PelreLin.FenlaRex.HarmonyHub.Itf.IHarmonyPatchHelper> HarmonyPatchHelperProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PelreLin.FenlaRex.HarmonyHub.Itf.IHarmonyService> HarmonyServiceProvider { get; private set; }
	}
}
