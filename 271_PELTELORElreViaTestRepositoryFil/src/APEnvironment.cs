/*
 * Gives static access to host services (the frame form, the engine, the test manager factory and
 * the test repository helper) and makes import progress dialogs and script reference collectors.
 * Every member reads through one lazily built DependencyBag. The first access to any member builds
 * that bag, and its constructor has the component model fill its attributed properties. Later
 * accesses reuse the same bag. Shared services are read through Value, while the dialog and the
 * collector come from Create on each call and are not cached here.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Controls;
using PELTELOR.ElreVia.TestManager.Factories;
using System;

namespace PELTELOR.ElreVia.TestRepositoryFileSystem
{
    internal class APEnvironment
    {
        public static IWinFormWrapper FrameForm { get { return s_bag.Value.FrameFormProxy.FrameForm; } }
        public static IEngine9 Engine { get { return s_bag.Value.EngineProvider.Value; } }
        public static ITestManagerFactory TestManagerFactory { get { return s_bag.Value.TestManagerFactoryProvider.Value; } }
        public static ITestRepositoryHelper2 TestRepositoryHelper { get { return s_bag.Value.TestRepositoryHelperProvider.Value; } }

        public static IImportProgressDialog CreateImportProgressDialog()
        {
            return s_bag.Value.ImportProgressDialogProvider.Create();
        }

        public static IScriptReferenceCollector CreateScriptReferenceCollector()
        {
            return s_bag.Value.ScriptReferenceCollectorProvider.Create();
        }

        /// <summary>
        /// With this constructor Lazy uses its default thread-safe mode, so concurrent first
        /// accesses still build only one bag. If injection throws, the Lazy caches that exception
        /// and every later access rethrows it.
        /// </summary>
        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => { return new DependencyBag(); });
    }

    class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Injection fills every property below before APEnvironment reads any of them, because
            // the bag only becomes reachable after this constructor returns.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// There is nothing to do after injection; the IDependencyInjectable contract only needs
        /// the callback.
        /// </summary>
        public void InjectionComplete() {}

        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine9> EngineProvider { get; private set; }

        /// <summary>
        /// Each string selects the specific implementation to inject. Shared = true goes with the
        /// ISharedSingleInstanceProvider properties, which are read via Value. The two properties
        /// without it are read via Create.
        /// </summary>
        [InjectSpecificInstance("{55049FC1-6B9B-485A-8C6C-D75EA613CA7B}", Shared = true)]
        public ISharedSingleInstanceProvider<ITestRepositoryHelper2> TestRepositoryHelperProvider { get; private set; }

        [InjectSpecificInstance("{249123DE-EF52-4E01-B2ED-A51FA55EF8FC}", Shared = true)]
        public ISharedSingleInstanceProvider<ITestManagerFactory> TestManagerFactoryProvider { get; private set; }

        [InjectSpecificInstance("{60476261-CDF9-4B62-A8A3-A247C5F8E565}")]
        public ISingleInstanceProvider<IImportProgressDialog> ImportProgressDialogProvider { get; private set; }

        [InjectSpecificInstance("{0E295D54-132F-429A-AA68-C09E49121A13}")]
        public ISingleInstanceProvider<IScriptReferenceCollector> ScriptReferenceCollectorProvider { get; private set; }
    }

}
