using System;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.TestManager;

namespace PELTELOR.ElreVia.TMMonitoring
{
    /// <summary>
    ///     Provides common services used in the Application using ElreVia Automation Platform environment.
    /// </summary>
    // Make it internal for now, unless we want other plugins to share.
    internal static class APEnvironment
    {
        /// <summary>
        /// Every accessor goes through s_bag.Value, so the first access of any of them builds the
        /// bag and runs injection.
        /// </summary>
        public static IEngine9 Engine
		{
			get { return s_bag.Value.EngineProvider.Value; }
		}
		public static IMessageServiceWithKeys MessageService
		{
			get { return s_bag.Value.MessageServiceProvider.Value; }
		}
		public static ILanguageModelManager3 LanguageModelManager
		{
			get { return s_bag.Value.LanguageModelManagerProvider.Value; }
		}
		public static IObjectManager ObjectMgr
		{
			get { return s_bag.Value.ObjectMgrProvider.Value; }
		}
		public static IOnlineManager OnlineMgr
		{
			get { return s_bag.Value.OnlineMgrProvider.Value; }
		}
		/// <summary>
		/// Calls Create on a non-shared provider on each call, rather than reading a shared Value
		/// like the other members.
		/// </summary>
		public static ITestDataAccess CreateTestDataAccess()
		{
			return s_bag.Value.TestDataAccessProvider.Create();
		}
		public static IArgumentsHelper ArgumentsHelper
		{
			get { return s_bag.Value.ArgumentsHelperProvider.Value; }
		}
		public static IDeviceController DeviceController
		{
			get { return s_bag.Value.DeviceControllerProvider.Value; }
		}
		public static IOnlineExpressionInterpreter OnlineExpressionInterpreter
		{
			get { return s_bag.Value.OnlineExpressionInterpreterProvider.Value; }
		}

		/// <summary>
		/// The selection below runs only while the cached field is null, and the chosen instance is
		/// returned on every later access.
		/// </summary>
		public static IMonitoringUtilities MonitoringUtilities
		{
			get
			{
				if (s_monitoringUtilities == null)
				{
					var apProvider = s_bag.Value.APMonitoringUtilitiesProvider;
					// The AP provider is injected with Optional = true, so the provider itself may
					// be null and is checked before reading Value.
					var provider = apProvider != null ? apProvider.Value : null;
					if (provider != null && provider.GetType().Assembly.GetName().Version > s_versionV35SP6)
					{
						s_monitoringUtilities = provider;
					}

					// Reached when the AP implementation is absent, null, or too old, and falls
					// back to the required TM implementation.
					if (s_monitoringUtilities == null)
					{
						s_monitoringUtilities = s_bag.Value.TMMonitoringUtilitiesProvider.Value;
					}
				}

				return s_monitoringUtilities;
			}
		}

		public static ITestExecutionHelper2 TestExecutionHelper
		{
			get { return s_bag.Value.TestExecutionHelperProvider.Value; }
		}



		private static readonly Version s_versionV35SP6 = new System.Version(3, 5, 6, 0);

		/// <summary>
		/// Holds the selected monitoring utilities after the first access.
		/// </summary>
		private static IMonitoringUtilities s_monitoringUtilities = null;

		/// <summary>
		/// Lazy with a factory defaults to thread-safe ExecutionAndPublication mode, so only one
		/// DependencyBag is created and injected.
		/// </summary>
		private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
	}

	// Make it internal for now, unless we want other plugins to share.
	internal class DependencyBag : IDependencyInjectable
	{
		/// <summary>
		/// Filling happens in the constructor, so the providers are set by the time the Lazy hands
		/// out the bag. The runtime type is passed so that the attributed properties are found.
		/// </summary>
		public DependencyBag()
		{
			PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

		/// <summary>
		/// Required by IDependencyInjectable, and there is nothing to do once injection finishes.
		/// </summary>
		public void InjectionComplete()
		{
		}

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager3> LanguageModelManagerProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine9> EngineProvider { get; private set; }
        
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }
        
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }

		/// <summary>
		/// Unlike the others, this attribute has no Shared flag, and the property type is the
		/// non-shared provider used through Create.
		/// </summary>
		[InjectSpecificInstance("{1FD4471B-ADB6-4d84-8785-9D787115F666}")]
		public ISingleInstanceProvider<ITestDataAccess> TestDataAccessProvider { get; private set; }

		[InjectSpecificInstance("{FA128F1C-8E99-49f7-AA5E-B6D4A81E21DF}", Shared = true)]
		public ISharedSingleInstanceProvider<IArgumentsHelper> ArgumentsHelperProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IDeviceController> DeviceControllerProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOnlineExpressionInterpreter> OnlineExpressionInterpreterProvider { get; private set; }
        
		[InjectSpecificInstance("{95738fa6-6255-41b2-a4e7-86210afeb1e9}", Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IMonitoringUtilities> APMonitoringUtilitiesProvider { get; private set; }

		/// <summary>
		/// Optional = false makes this provider the required fallback for MonitoringUtilities.
		/// </summary>
		[InjectSpecificInstance("{0303F812-345C-458A-9647-0DDB69D17C05}", Shared = true, Optional = false)]
		public ISharedSingleInstanceProvider<IMonitoringUtilities> TMMonitoringUtilitiesProvider { get; private set; }

		[InjectSpecificInstance("{DA4C9DA1-2AEA-4677-9C8F-8697C36744B8}", Shared = true)]
		public ISharedSingleInstanceProvider<ITestExecutionHelper2> TestExecutionHelperProvider { get; private set; }
    }
}
