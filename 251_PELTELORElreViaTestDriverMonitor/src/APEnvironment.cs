/*
 * Gives static access to the engine, the test execution helper and the online manager through a
 * lazily built dependency bag. The first read of any property builds DependencyBag, whose
 * constructor has the component model inject the three provider properties. After that, each
 * property returns its provider's Value on every read and caches nothing here.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.TestManager;
using PELTELOR;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.Forces;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Forces;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.LanguageModelProperties;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Utilities.UncommentedInterfaces;
using PELTELOR.ElreVia.Commands;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.TestDriverMonitoring
{
    internal static class APEnvironment
    {
        public static IEngine9 Engine { get { return s_bag.Value.EngineProvider.Value; } }

        public static ITestExecutionHelper2 TestExecutionHelper { get { return s_bag.Value.TestExecutionHelperProvider.Value; } }

        public static IOnlineManager OnlineMgr { get { return  s_bag.Value.OnlineMgrProvider.Value; } }

        /// <summary>
        /// A Lazy&lt;T&gt; built from a factory uses thread-safe initialization by default, so
        /// concurrent first reads still create and inject only one bag.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }
    
    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Injection has to finish here, before any APEnvironment getter dereferences a
            // provider, because the provider properties are only set by injection.
            Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        // needed interface IDependencyInjectable
        public void InjectionComplete()
        {

        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine9> EngineProvider { get; private set; }

        /// <summary>
        /// Selects the implementation registered under this id rather than the single default
        /// instance.
        /// </summary>
        [InjectSpecificInstance("{DA4C9DA1-2AEA-4677-9C8F-8697C36744B8}", Shared = true)]
        public ISharedSingleInstanceProvider<ITestExecutionHelper2> TestExecutionHelperProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }

    }
}
