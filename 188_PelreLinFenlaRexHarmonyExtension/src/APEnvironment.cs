/*
 * Gives the patch code static access to shared host services. The first property read builds one
 * DependencyBag through Lazy, whose constructor asks the component model to fill its provider
 * properties. Later reads reuse that bag and take each service from its provider's Value. PSHelper
 * and DeviceTypeHelper are fetched from the utility allocator on every read, and LogWrapper
 * creates a new wrapper on every read.
 */
using System;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.TargetSettings;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.Services;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.HarmonyHub.Itf;

namespace PelreLin.FenlaRex.HarmonyExtension.LanguageModelManagerPatch
{
	internal static class APEnvironment
	{
		public static void Initialize() { }

		public static IHarmonyService HarmonyService { get { return s_bag.Value.HarmonyServiceProvider.Value; } }

		public static IHarmonyPatchHelper HarmonyPatchHelper { get { return s_bag.Value.HarmonyPatchHelperProvider.Value; } }

		public static IProjectStructureHelper PSHelper { get { return UtilityAllocator.GetUtility<IProjectStructureHelper>(); } }

		public static IUtilityAllocator UtilityAllocator { get { return s_bag.Value.UtilityAllocator.Value; } }

		public static IDiaDeviceRepository2 DiaDeviceRepo { get { return s_bag.Value.DiaDeviceRepositoryProvider.Value; } }

		public static IDeviceTypeHelper DeviceTypeHelper { get { return UtilityAllocator.GetUtility<IDeviceTypeHelper>(); } }

		public static ITargetSettingsManager TargetSettingsMgr { get { return s_bag.Value.TargetSettingsMgrProvider.Value; } }

		public static ILogWrapper LogWrapper { get { return s_bag.Value.LogWrapperFactory.Value.Create(); } }

		/// <summary>
		/// Lazy's default mode is thread-safe, so concurrent first reads still create only one bag.
		/// </summary>
		private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => { return new DependencyBag(); });
	}

	internal class DependencyBag : IDependencyInjectable
	{
		/// <summary>
		/// Injection runs inside the constructor, so the provider properties are filled before Lazy
		/// hands the bag out; their private setters are written by the component model.
		/// </summary>
		public DependencyBag() { ComponentModel.Singleton.InjectDependencies(this, GetType()); }

		/// <summary>
		/// Kept empty because the bag needs no work after injection.
		/// </summary>
		public void InjectionComplete() { }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IHarmonyService> HarmonyServiceProvider { get; private set; }


		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IHarmonyPatchHelper> HarmonyPatchHelperProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IUtilityAllocator> UtilityAllocator { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IDiaDeviceRepository2> DiaDeviceRepositoryProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILogWrapperFactory> LogWrapperFactory { get; private set; }
	}
}
