/*
 * Gives the plug-in static access to the ElreVia application services it uses. Every property goes
 * through one DependencyBag, which is built the first time any member is read. The bag's
 * constructor passes itself to the component model's injector, which fills its attributed provider
 * properties. Most members return the provider's Value. The login service and the log wrapper are
 * instead obtained by calling Create each time they are requested.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.TargetSettings;
using PelreLin.FenlaRex.Core.Interface.Services;
using PELTELOR.ElreVia.OnlineCommands;

namespace PelreLin.FenlaRex.CompileInfoReload
{
	/// <summary>
	/// Static entry point: callers read these members directly and never construct or pass the
	/// services around themselves.
	/// </summary>
	internal static class APEnvironment
	{
		/// <summary>The ElreVia application engine.</summary>
		public static IEngine11 Engine => s_bag.Value.EngineProvider.Value;

		/// <summary>The ElreVia application object manager.</summary>
		public static IObjectManager10 ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;

		/// <summary>The ElreVia Online Manager.</summary>
		public static IOnlineManager9 OnlineMgr => s_bag.Value.OnlineMgrProvider.Value;

		/// <summary>The ElreVia LanguageModel Manager.</summary>
		public static ILanguageModelManager16 LanguageModelMgr => s_bag.Value.LanguageModelMgrProvider.Value;

		/// <summary>The ElreVia TargetSettingsManager.</summary>
		public static ITargetSettingsManager TargetSettingsMgr => s_bag.Value.TargetSettingsMgrProvider.Value;

		/// <summary>The ElreVia TargetSettingsProvider.</summary>
		public static ITargetSettingsProvider TargetSettingsProvider => s_bag.Value.TargetSettingsProviderProvider.Value;

		/// <summary>The ElreVia CompilerVersionManager.</summary>
		public static ICompilerVersionManager6 CompilerVersionMgr => s_bag.Value.CompilerVersionMgrProvider.Value;

		/// <summary>Gets the ElreVia message service.</summary>
		public static IMessageServiceWithKeys MessageService => s_bag.Value.MessageServiceProvider.Value;

		/// <summary>Gets the ElreVia option storage.</summary>
		public static IOptionStorage OptionStorage => s_bag.Value.OptionStorageProvider.Value;

		/// <summary>Gets the ElreVia Online Scout.</summary>
		public static PELTELOR.ElreVia.OnlineCommands.IOnlineScout OnlineScout => s_bag.Value.OnlineScoutProvider.Value;

		/// <summary>Gets the LanguageModel service provider.</summary>
		public static ILMServiceProvider LMServiceProvider => s_bag.Value.LMServiceProviderProvider.Value;

		/// <summary>Creates a new ElreVia login service.</summary>
		public static PELTELOR.ElreVia.OnlineCommands.ILoginService3 CreateLoginServiceWrapper()
		{
			// Calls Create on the provider on every call, while the properties above read Value,
			// so each caller gets whatever the provider creates for that call.
			return s_bag.Value.LoginServiceWrapperProvider.Create();
		}

		/// <summary>Gets the LogWrapper instance.</summary>
		public static PelreLin.FenlaRex.Core.Interface.Services.ILogWrapper LogWrapper => s_bag.Value.LogWrapperFactory.Value.Create();

		/// <summary>
		/// Lazy with a factory defaults to thread-safe, run-once creation, so the injection happens
		/// a single time on first use. If the factory throws, Lazy caches that exception and
		/// rethrows it on later reads.
		/// </summary>
		static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
	}

	/// <summary>
	/// Holds the injected providers that APEnvironment reads; it has no behaviour of its own beyond
	/// triggering injection.
	/// </summary>
	class DependencyBag : IDependencyInjectable
	{

		public DependencyBag()
		{
			// Passes its own runtime type so the injector can find the attributed properties
			// below; their private setters leave injection as the only way they get a value.
			ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

		/// <summary>
		/// Shared = true requests a shared provider whose Value the accessors in APEnvironment
		/// read.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine11> EngineProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager10> ObjectMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOnlineManager9> OnlineMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager16> LanguageModelMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Options.IOptionStorage> OptionStorageProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.OnlineCommands.IOnlineScout> OnlineScoutProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILMServiceProvider> LMServiceProviderProvider { get; private set; }

		/// <summary>
		/// This one is not marked Shared and is a non-shared provider type, which is why
		/// APEnvironment calls Create on it rather than reading Value.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.OnlineCommands.ILoginService3> LoginServiceWrapperProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PelreLin.FenlaRex.Core.Interface.Services.ILogWrapperFactory> LogWrapperFactory { get; private set; }

		/// <summary>
		/// Required by IDependencyInjectable; nothing further happens after the properties are set.
		/// </summary>
		public void InjectionComplete()
		{
		}
	}
}
