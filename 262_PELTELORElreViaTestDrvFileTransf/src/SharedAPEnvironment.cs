/*
 * Gives the test-driver file-transfer code static access to four host services: engine, object
 * manager, arguments helper and online manager. The first read of any property builds one
 * DependencyBag, whose constructor has the component model inject a shared provider for each
 * service. Each property then returns its provider's current Value. s_bag is never reassigned
 * here, so every later read reuses that same bag.
 */
namespace PELTELOR.ElreVia.TestDrvFileTransfer
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.ComponentModel;
    using PELTELOR.ElreVia.Core.Devices;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.TestManager;

    internal class APEnvironment
    {
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        public static IEngine9 Engine => s_bag.Value.EngineProvider.Value;
        public static IObjectManager ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;
        public static IArgumentsHelper ArgumentsHelper => s_bag.Value.ArgumentsHelperProvider.Value;
        public static IOnlineManager OnlineMgr => s_bag.Value.OnlineMgrProvider.Value;
    }

    internal class DependencyBag : IDependencyInjectable
    {
        public void InjectionComplete()
        {
        }

        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine9> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

        /// <summary>
        /// Unlike the other three providers, this one names a specific component GUID in its
        /// injection attribute.
        /// </summary>
        [InjectSpecificInstance("{FA128F1C-8E99-49f7-AA5E-B6D4A81E21DF}", Shared = true)]
        public ISharedSingleInstanceProvider<IArgumentsHelper> ArgumentsHelperProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }
    }
}
