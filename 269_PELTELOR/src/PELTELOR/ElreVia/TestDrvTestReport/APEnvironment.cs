/*
 * Gives the test report code static access to engine services through a DependencyBag that the
 * component model fills in when it is constructed. The first read of any APEnvironment member
 * builds the bag, and later reads reuse it. Most members return a provider's Value.
 * CreateTestDataAccess instead calls Create on its provider each time. The profile members read
 * the injected active-profile information directly.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestDrvTestReport;
using System;
namespace PELTELOR.ElreVia.TestDrvTestReport
{
    internal static class APEnvironment
    {
        /// <summary>
        /// Lazy in its default thread-safe mode runs the factory once, even when several threads
        /// read a member at the same time.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        public static IEngine9 Engine => s_bag.Value.EngineProvider.Value;

        public static IObjectManager8 ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;

        public static IOnlineManager OnlineMgr => s_bag.Value.OnlineMgrProvider.Value;

        public static IManagedLibraryManager ManagedLibraryManager => s_bag.Value.ManagedLibraryManagerProvider.Value;

        public static IDeviceRepository DeviceRepository => s_bag.Value.DeviceRepositoryProvider.Value;
        
        public static string ProfileName => s_bag.Value.ProfileInformation.ProfileName;

        public static Profile Profile => s_bag.Value.ProfileInformation.Profile;

        /// <summary>
        /// Goes through Create on a non-shared provider, unlike the Value reads used by the other
        /// members.
        /// </summary>
        public static ITestDataAccess CreateTestDataAccess() => s_bag.Value.TestDataAccessProvider.Create();

        public static IArgumentsHelper ArgumentsHelper => s_bag.Value.ArgumentsHelperProvider.Value;
    }

    /// <summary>
    /// For initializing members in 'bag' object
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {
        /// <summary>
        /// Injection runs inside the constructor, so every attributed property is set before the
        /// Lazy hands out the bag.
        /// </summary>
        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine9> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager8> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }

        [InjectSpecificInstance("{2846AD45-4AB1-4511-8FB7-FA0376C588D6}", Shared = true)]
        public ISharedSingleInstanceProvider<IManagedLibraryManager> ManagedLibraryManagerProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceRepository> DeviceRepositoryProvider { get; private set; }
        
        [InjectActiveProfile]
        public IProfileInformation ProfileInformation { get; private set; }

        [InjectSpecificInstance("{1FD4471B-ADB6-4d84-8785-9D787115F666}")]
        public ISingleInstanceProvider<ITestDataAccess> TestDataAccessProvider { get; private set; }

        [InjectSpecificInstance("{FA128F1C-8E99-49f7-AA5E-B6D4A81E21DF}", Shared = true)]
        public ISharedSingleInstanceProvider<IArgumentsHelper> ArgumentsHelperProvider { get; private set; }

        /// <summary>
        /// Nothing needs to happen after injection, but IDependencyInjectable requires this method.
        /// </summary>
        public void InjectionComplete()
        {
        }
    }
}
