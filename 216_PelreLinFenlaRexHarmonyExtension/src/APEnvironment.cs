/*
 * Gives static access to a log wrapper and a Harmony patch helper, both taken from a dependency
 * bag whose properties the component model fills by injection when the bag is constructed.
 */
using System;
using PelreLin.FenlaRex.Core.Interface.Services;
using PELTELOR.ElreVia.Core.ComponentModel;
using PelreLin.FenlaRex.HarmonyHub.Itf;

namespace PelreLin.FenlaRex.HarmonyExtension.RecipeDefinitionObjectPatch {
	internal static class APEnvironment {


		#region Initializaion method

		public static void Initialize() { }

		#endregion Initializaion method

		#region Public properties


		/// <summary>
		/// Calls Create on the shared factory on every read, so each access yields its own wrapper.
		/// </summary>
		public static ILogWrapper LogWrapper => s_bag.Value.LogWrapperFactory.Value.Create();

		public static IHarmonyPatchHelper HarmonyPatchHelper => s_bag.Value.HarmonyPatchHelperProvider.Value;


		#endregion Public properties

		#region Auxilliary fields

		/// <summary>
		/// Lazy defers building the bag, and with it injection, until either property is first
		/// read.
		/// </summary>
		private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

		#endregion Auxilliary fields
	}



	/// <summary>Dependencies.</summary>
	public class DependencyBag : IDependencyInjectable {

		public DependencyBag() {
			ComponentModel.Singleton.InjectDependencies(this, this.GetType());
		}

		public void InjectionComplete() { }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILogWrapperFactory> LogWrapperFactory { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IHarmonyPatchHelper> HarmonyPatchHelperProvider { get; private set; }
	}
}
