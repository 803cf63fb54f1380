/*
 * Exposes the engine, object manager and online manager as static properties backed by one lazily
 * built DependencyBag. The first read of any property creates the bag, whose constructor has the
 * component model inject three shared single-instance providers. Each property then returns its
 * provider's Value.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;

namespace PelreLin.FenlaRex.HarmonyExtension.UpdateWatchListPatch
{
    internal static class APEnvironment
    {
        public static void Initialize()
        {
            // Empty to trigger the initialization.
        }

        // Returns the instance of ElreVia engine.
        public static IEngine Engine => s_bag.Value.ElreViaEngineProvider.Value;

        // Returns the instance of object manager.
        public static IObjectManager20 ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;

        // Returns the instance of online manager.
        public static IOnlineManager14 OnlineMgr => s_bag.Value.OnlineMgrProvider.Value;

        /// <summary>
        /// Lazy defers creating the bag, and so the injection, until a property is first read. The
        /// default Lazy mode lets only one thread run the factory, and every later read gets that
        /// same bag.
        /// </summary>
        private static readonly Lazy<DependencyBag> s_bag
            = new Lazy<DependencyBag>(() => { return new DependencyBag(); });
    }

    public class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // The provider properties have private setters and are set nowhere else in the class,
            // so this injection must fill them before any APEnvironment property reads Value.
            PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        public void InjectionComplete()
        {
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> ElreViaEngineProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager20> ObjectMgrProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager14> OnlineMgrProvider
        {
            get;
            private set;
        }
    }
}
