/*
 * Gives the test driver static access to engine and Subversion services by resolving them once
 * through a DependencyBag. The bag is built on the first access to any member of APEnvironment,
 * and its constructor asks the component model to fill in the attributed provider properties.
 * After that, each property returns the provider's shared Value, while each Create method asks its
 * provider for an instance.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;

using PELTELOR.ElreVia.SubversionIntegration;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Factories;

namespace PELTELOR.ElreVia.TestDriverSvn
{
    static class APEnvironment
    {
        /// <summary>
        /// Lazy defers building the bag, and with it the dependency injection, until the first
        /// member is used. The default Lazy mode also lets only one thread run the factory, so
        /// injection happens once.
        /// </summary>
        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        public static IEngine Engine
        { get { return s_bag.Value.EngineProvider.Value; } }

        public static ITestConfigurationFactory TestConfigurationFactory
        { get { return s_bag.Value.TestConfigurationFactoryProvider.Value; } }

        public static ITestManagerMessageFactory TestManagerMessageFactory
        { get { return s_bag.Value.TestManagerMessageFactoryProvider.Value; } }

        public static ISvnIntegration SvnIntegration
        { get { return s_bag.Value.SvnIntegrationProvider.Value; } }

        public static ITestConfigurationHelper2 TestConfigurationHelper
        { get { return s_bag.Value.TestConfigurationHelperProvider.Value; } }

        /// <summary>
        /// The Create methods call Create() on the provider on every call rather than reading a
        /// cached Value. Callers that need their own control or data accessor go through these
        /// methods.
        /// </summary>
        public static ITestDataAccess CreateTestDataAccess()
        { return s_bag.Value.TestDataAccessProvider.Create(); }

        public static ISvnCheckOutControl2 CreateSvnCheckOutControl()
        { return s_bag.Value.SvnCheckOutControlProvider.Create(); }

        public static ISvnRepositoryUrlControl CreateSvnRepositoryUrlControl()
        { return s_bag.Value.SvnRepositoryUrlControlProvider.Create(); }
    }

    // glitzy but common insider-approach for dependency-injections
    class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Injection happens inside the constructor, so the provider properties are already set
            // by the time the Lazy in APEnvironment hands the bag out.
            Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        public void InjectionComplete()
        {
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

        [InjectSpecificInstance("{C6E6A304-40D8-468C-B0B9-0EE39AA5C9BB}", Shared = true)]
        public ISharedSingleInstanceProvider<ITestConfigurationFactory> TestConfigurationFactoryProvider { get; private set; }

        [InjectSpecificInstance("{821FF4B7-18A7-467E-B7CC-D8498ACE9A64}", Shared = true)]
        public ISharedSingleInstanceProvider<ITestManagerMessageFactory> TestManagerMessageFactoryProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ISvnIntegration> SvnIntegrationProvider { get; private set; }

        [InjectSpecificInstance("{511672DD-6AA8-40A5-8A81-E642DB9D1523}", Shared = true)]
        public ISharedSingleInstanceProvider<ITestConfigurationHelper2> TestConfigurationHelperProvider { get; private set; }

        [InjectSpecificInstance("{1FD4471B-ADB6-4d84-8785-9D787115F666}")]
        public ISingleInstanceProvider<ITestDataAccess> TestDataAccessProvider { get; private set; }

        [InjectSpecificInstance("{135bd384-f5fd-462a-9a21-9d735310eb70}")]
        public ISingleInstanceProvider<ISvnCheckOutControl2> SvnCheckOutControlProvider { get; private set; }

        [InjectSpecificInstance("{9d0e5337-4b57-4c11-adc3-b62b0b770e00}")]
        public ISingleInstanceProvider<ISvnRepositoryUrlControl> SvnRepositoryUrlControlProvider { get; private set; }
    }
}
