/*
 * Gives the input assistant one static place to reach host services. The first read of any member
 * builds a single DependencyBag, whose constructor asks the component model to fill its provider
 * properties. After that, each property or factory method here reads one provider from the bag.
 * Shared managers are read through the provider's Value. Input-assistant categories, the
 * IntelliSense builder and generated-code item providers are obtained through Create or TryCreate
 * each time they are requested.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.LogicalDeviceView;
using PELTELOR.ElreVia.Core.CommandHandler;
using PELTELOR.ElreVia.Core.Parameters;
using PELTELOR.ElreVia.Core.ProjectOptions;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Welcome;
using PELTELOR.ElreVia.Core.TargetFileHandling;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.LibraryManagement;
using PELTELOR.ElreVia.Core.DeviceRepository;
using PELTELOR.ElreVia.Core.Symbols;
using PELTELOR.ElreVia.Core.Expression;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.InputAssistant
{
	internal static class APEnvironment
	{
		#region Singletons
		/// <summary>
		/// Lazy&lt;T&gt; with its default thread-safety mode builds the bag once, even when threads
		/// race on first access, and defers injection until a service is first needed.
		/// </summary>
		private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
		#endregion

		#region FrameForm
		/// <summary>
		/// Reaches the main frame form through a proxy injected with InjectFrameForm rather than
		/// holding the form directly.
		/// </summary>
		public static IWinFormWrapper FrameForm
		{
			get { return s_bag.Value.FrameFormProxy.FrameForm; }
		}
		#endregion

		#region Options
		/// <summary>
		/// Unlike every other provider in the bag, this one is injected with Optional = true, so
		/// callers treat the returned manager as possibly null.
		/// </summary>
		public static IFeatureSettingsManager FeatureSettingsMgrOrNull
		{
			get { return s_bag.Value.FeatureSettingsMgrProvider.Value; }
		}
		#endregion

		#region TargetSettings
		public static PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsManager TargetSettingsMgr
		{
			get { return s_bag.Value.TargetSettingsMgrProvider.Value; }
		}
		#endregion

		#region InputAssistant
		/// <summary>
		/// This goes through Create on every call rather than reading a shared Value, so callers
		/// should not assume they get the same object back each time.
		/// </summary>
		public static IPOUsInputAssistantCategory CreatePOUsInputAssistantCategory()
		{
			return s_bag.Value.POUsInputAssistantCategoryProvider.Create();
		}

		public static IVariablesInputAssistantCategory CreateVariablesInputAssistantCategory()
		{
			return s_bag.Value.VariablesInputAssistantCategoryProvider.Create();
		}

		public static IIntelliSenseBuilder CreateIntelliSenseBuilder()
		{
			return s_bag.Value.IntelliSenseBuilderProvider.Create();
		}
		#endregion
		#region ObjectManager
		public static IObjectManager ObjectMgr
		{
			get { return s_bag.Value.ObjectMgrProvider.Value; }
		}
		#endregion
		#region LibraryManager
		public static IManagedLibraryManager ManagedLibraryMgr
		{
			get { return s_bag.Value.ManagedLibraryMgrProvider.Value; }
		}
		#endregion
		#region OptionStorage
		public static IOptionStorage OptionStorage
		{
			get { return s_bag.Value.OptionStorageProvider.Value; }
		}
		#endregion
		#region Engine
		public static IEngine Engine
		{
			get { return s_bag.Value.EngineProvider.Value; }
		}
		#endregion
		#region ILanguageModelManager22
		public static PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager22 LanguageModelMgr
		{
			get { return s_bag.Value.LanguageModelMgrProvider.Value; }
		}
		#endregion
		
		/// <summary>
		/// The type Guid selects which of the implementations registered for
		/// IGeneratedCodeInputAssistantItemProvider is requested from the any-instance provider.
		/// </summary>
		public static IGeneratedCodeInputAssistantItemProvider TryCreateGeneratedCodeInputAssistantItemProvider(Guid typeGuid)
		{
			return s_bag.Value.AnyGeneratedCodeInputAssistantItemProviderProvider.TryCreate(typeGuid);
		}
	}

	/// <summary>
	/// Holds the injected providers; each setter is private, so the values come only from the
	/// injection call in the constructor.
	/// </summary>
	internal class DependencyBag : IDependencyInjectable
	{
		public DependencyBag()
		{
			// Injection runs inside the constructor so that every property is already set when
			// Lazy hands out the bag; without it each provider property would still be null.
			ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

		#region injections

		#region FeatureSettingsMgrProvider
		/// <summary>
		/// Shared = true marks a provider whose single instance is shared; Optional = true lets
		/// injection proceed when no feature settings manager is available.
		/// </summary>
		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IFeatureSettingsManager> FeatureSettingsMgrProvider
		{
			get;
			private set;
		}
		#endregion
		#region TargetSettingsMgrProvider
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsManager> TargetSettingsMgrProvider
		{
			get;
			private set;
		}

		#endregion
		#region InputAssistant
		/// <summary>
		/// The GUID string asks for one specific registered implementation of the interface, not
		/// whichever default the container would pick.
		/// </summary>
		[InjectSpecificInstance("{d21a3fc9-711a-4446-bc4f-afdb13d4d084}")]
		public ISingleInstanceProvider<IPOUsInputAssistantCategory> POUsInputAssistantCategoryProvider
		{
			get;
			private set;
		}

		[InjectSpecificInstance("{f769cd81-01ce-4a23-b68f-9da743f87fd5}")]
		public ISingleInstanceProvider<IVariablesInputAssistantCategory> VariablesInputAssistantCategoryProvider
		{
			get;
			private set;
		}

		[InjectSpecificInstance("{da319510-d724-48b0-8081-eef7095df53d}")]
		public ISingleInstanceProvider<IIntelliSenseBuilder> IntelliSenseBuilderProvider
		{
			get;
			private set;
		}
		#endregion
		#region ObjectMgrProvider
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider
		{
			get;
			private set;
		}
		#endregion
		#region ManagedLibgraryMgrProvider
		/// <summary>
		/// Combines a specific implementation GUID with Shared = true, so a particular library
		/// manager is requested and then shared.
		/// </summary>
		[InjectSpecificInstance("{2846ad45-4ab1-4511-8fb7-fa0376c588d6}", Shared = true)]
		public ISharedSingleInstanceProvider<IManagedLibraryManager> ManagedLibraryMgrProvider
		{
			get;
			private set;
		}
		#endregion
		#region OptionStorageProvider
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider
		{
			get;
			private set;
		}
		#endregion
		#region EngineProvider
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine> EngineProvider
		{
			get;
			private set;
		}
		#endregion
		#region LanguageModelMgrProvider
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager22> LanguageModelMgrProvider
		{
			get;
			private set;
		}
		#endregion
		#region Form
		[InjectFrameForm]
		public IWinFormWrapperProxy FrameFormProxy
		{
			get;
			private set;
		}
		#endregion
		/// <summary>
		/// An any-instance provider lets APEnvironment pick an implementation at call time by type
		/// Guid, instead of fixing one at injection time.
		/// </summary>
		[InjectAnyInstance()]
		public IAnyInstanceProvider<IGeneratedCodeInputAssistantItemProvider> AnyGeneratedCodeInputAssistantItemProviderProvider
		{
			get;
			private set;
		}
		#endregion

		#region IDependencyInjectable Members

		/// <summary>
		/// Called once injection has finished; the bag does no post-processing because its
		/// properties are only read lazily later.
		/// </summary>
		public void InjectionComplete()
		{
		}

		#endregion
	}
}
