/*
 * Gives the test-manager code one static access point to framework services obtained through
 * dependency injection. APEnvironment holds a lazily built DependencyBag, and the first read of
 * any member creates it. The bag's constructor asks ComponentModel.Singleton to fill its
 * attributed provider properties. Most properties then return the provider's Value, while the
 * Create methods and TestConfigurationHelper call the provider's Create. The bag is never replaced
 * here, so every later access goes through the providers injected on that first access.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Compiler;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectArchive;
using PELTELOR.ElreVia.Core.Project;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Controls;
using PELTELOR.ElreVia.TestManager.Exceptions;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Factories;
using PELTELOR.ElreVia.TestManager.Inf;
using PELTELOR.ElreVia.TestManager.MessageService;
using PELTELOR.ElreVia.TMBase;
using PELTELOR.ElreVia.VersionCompatibilityManager;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.TestManager.Online;

namespace PELTELOR.ElreVia.TMBase
{
    internal static class APEnvironment
    {
        /// <summary>
        /// Lazy&lt;T&gt; built with only a factory uses ExecutionAndPublication mode, so concurrent
        /// first reads still run injection once; if the factory throws, that exception is cached
        /// and rethrown on every later access.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        public static IEngine9 Engine { get { return s_bag.Value.EngineProvider.Value; } }
        public static ILanguageModelManager LanguageModelManager { get { return s_bag.Value.LanguageModelManagerProvider.Value; } }
        public static IOnlineManager10 OnlineManager { get { return s_bag.Value.OnlineManagerProvider.Value; } }
        public static IObjectManager ObjectMgr { get { return s_bag.Value.ObjectMgrProvider.Value; } }
        /// <summary>
        /// Backed by the only provider in the bag that is injected with Optional = true, which the
        /// OrNull suffix reflects; callers should check the result before using it.
        /// </summary>
        public static IVersionCompatibilityManager VersionCompatibilityManagerOrNull { get { return s_bag.Value.VersionCompatibilityManagerProvider.Value; } }
        /// <summary>
        /// The Create methods call Create on their provider on every call, unlike the properties,
        /// which read the provider's Value.
        /// </summary>
        public static IProjectArchiveService CreateProjectArchiveService() { return s_bag.Value.ProjectArchiveServiceProvider.Create(); }
        
        public static ITestDataAccess CreateTestDataAccess() { return s_bag.Value.TestDataAccessProvider.Create(); }
        public static IMultipartDataAccess CreateMultipartDataAccess() { return s_bag.Value.MultipartDataAccessProvider.Create(); }
        public static IArgumentsHelper ArgumentsHelper { get { return s_bag.Value.ArgumentsHelperProvider.Value; } }
        public static ITestMessageHandlingFactory TestMessageHandlingFactory { get { return s_bag.Value.TestMessageHandlingFactoryProvider.Value; } }
        public static IMessageHandlingControl CreateMessageHandlingControl() { return s_bag.Value.MessageHandlingControlProvider.Create(); }
        public static ITestExecutionHelper2 TestExecutionHelper { get { return s_bag.Value.TestExecutionHelperProvider.Value; } }
        /// <summary>
        /// Although this is a property, each read calls the provider's Create rather than Value.
        /// </summary>
        public static ITestConfigurationHelper TestConfigurationHelper { get { return s_bag.Value.TestConfigurationHelperProvider.Create(); } }
    }

    /// <summary>
    /// Its provider properties have private setters and are filled only by the injection run in the
    /// constructor.
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Passing the runtime type lets the injector find the attributed properties of this
            // class.
            ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        /// <summary>
        /// Nothing has to happen once injection finishes; the bag is only a holder.
        /// </summary>
        void IDependencyInjectable.InjectionComplete()
        {
        }

        /// <summary>
        /// In this bag, every property marked Shared = true has type ISharedSingleInstanceProvider
        /// and every other one has type ISingleInstanceProvider, so the attribute settings and the
        /// property types change together.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine9> EngineProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelManagerProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager10> OnlineManagerProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IVersionCompatibilityManager> VersionCompatibilityManagerProvider { get; private set; }
        /// <summary>
        /// InjectSpecificInstance names the wanted implementation by an identifier string, whereas
        /// InjectSingleInstance names none.
        /// </summary>
        [InjectSpecificInstance("{F23B52AD-F5EC-4785-BC13-F1FB7F998DB5}")]
        public ISingleInstanceProvider<IProjectArchiveService> ProjectArchiveServiceProvider { get; private set; }

        [InjectSpecificInstance("{1FD4471B-ADB6-4d84-8785-9D787115F666}")]
        public ISingleInstanceProvider<ITestDataAccess> TestDataAccessProvider { get; private set; }
        [InjectSingleInstance()]
        public ISingleInstanceProvider<IMultipartDataAccess> MultipartDataAccessProvider { get; private set; }
        [InjectSpecificInstance("{FA128F1C-8E99-49f7-AA5E-B6D4A81E21DF}", Shared = true)]
        public ISharedSingleInstanceProvider<IArgumentsHelper> ArgumentsHelperProvider { get; private set; }
        [InjectSpecificInstance("{AD5026D1-1B61-4541-B3DC-A2BB0F333325}", Shared = true)]
        public ISharedSingleInstanceProvider<ITestMessageHandlingFactory> TestMessageHandlingFactoryProvider { get; private set; }
        [InjectSpecificInstance("{4C15AC92-4D7A-4039-B83A-274726944B94}")]
        public ISingleInstanceProvider<IMessageHandlingControl> MessageHandlingControlProvider { get; private set; }
        [InjectSpecificInstance("{DA4C9DA1-2AEA-4677-9C8F-8697C36744B8}", Shared = true)]
        public ISharedSingleInstanceProvider<ITestExecutionHelper2> TestExecutionHelperProvider { get; private set; }
        [InjectSingleInstance]
        public ISingleInstanceProvider<ITestConfigurationHelper> TestConfigurationHelperProvider { get; private set; }
    }
}
