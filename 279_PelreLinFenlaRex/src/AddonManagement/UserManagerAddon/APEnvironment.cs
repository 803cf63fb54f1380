/*
 * Gives the add-on static access to the object manager, engine and user management model through
 * one lazily built DependencyBag. The first read of any property builds the bag. Its field
 * initializer creates the user management accessor before the constructor asks the component model
 * to fill in the injected provider properties.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using PelreLin.FenlaRex.UserManagement.Itf;
using System;

namespace PelreLin.FenlaRex.AddonManagement.UserManagerAddon
{
    internal static class APEnvironment
    {
        /// <summary>
        /// Lazy's default thread-safe mode builds the bag at most once, even if several threads
        /// read a property at the same time.
        /// </summary>
        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => { return new DependencyBag{ }; });

        public static void Initialize()
        {
        }

        public static IObjectManager20 ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;
        public static IEngine          Engine => s_bag.Value.ElreViaEngineProvider.Value;

        #region FenlaRexUserCollectionSla-Specific

        /// <summary>
        /// Asks the accessor for the instance on every read rather than keeping a cached copy.
        /// </summary>
        public static IUserManagementModel UserManagement => s_bag.Value.UserManagementAccessor.GetInstance();

        #endregion
    }

    class DependencyBag : IDependencyInjectable
    {
        public IUserManagementAccessor UserManagementAccessor = ComponentManager.Singleton.CreateInstance<IUserManagementAccessor>(new Guid("{51FAF3CE-3187-46F0-8B87-79515D3EA303}"));

        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        public void InjectionComplete()
        {
        }

        #region FenlaRexUserCollectionSla-Specific

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager20> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> ElreViaEngineProvider { get; private set; }

        #endregion
    }
}
