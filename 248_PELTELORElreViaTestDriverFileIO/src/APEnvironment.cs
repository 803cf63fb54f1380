/*
 * Gives the file IO test actions one static access point to services supplied by the host's
 * component model. A single DependencyBag is built lazily on first use of any APEnvironment
 * member. Its constructor asks ComponentModel.Singleton to fill the attributed provider
 * properties, and every APEnvironment member then reads from that one instance. Static
 * initializers in the test action classes read TestConfigurationFactory, so touching those classes
 * already triggers this construction.
 */
using System;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Factories;

namespace PELTELOR.ElreVia.TestDriverFileIO
{
    internal static class APEnvironment
    {
        /// <summary>
        /// The two Create methods call Create on their provider each time they are invoked, while
        /// the properties below return the provider's Value.
        /// </summary>
        public static ITestDataAccess CreateTestDataAccess() => s_bag.Value.TestDataAccessProvider.Create();
        public static IMultipartDataAccess CreateMultipartDataAccess() => s_bag.Value.MultipartDataAccessProvider.Create();

        public static IArgumentsHelper ArgumentsHelper => s_bag.Value.ArgumentsHelperProvider.Value;
        public static ITestExecutionHelper TestExecutionHelper => s_bag.Value.TestExecutionHelperProvider.Value;

        public static PELTELOR.ElreVia.Core.Views.IWinFormWrapper FrameForm => s_bag.Value.FrameFormProxy.FrameForm;
        public static ITestConfigurationHelper2 TestConfigurationHelper => s_bag.Value.TestConfigurationHelperProvider.Value;
        public static ISaveGuiToConfigHelper SaveGuiToConfigHelper => s_bag.Value.SaveGuiToConfigHelperProvider.Value;
        public static ITestConfigurationFactory TestConfigurationFactory => s_bag.Value.TestConfigurationFactoryProvider.Value;
        public static ITestManagerMessageFactory TestManagerMessageFactory => s_bag.Value.TestManagerMessageFactoryProvider.Value;

        /// <summary>
        /// Lazy built with only a factory uses thread-safe initialization, so concurrent first
        /// callers still share one DependencyBag and one injection pass.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }

    /// <summary>
    /// Properties are filled only through injection: their setters are private and nothing here
    /// assigns them, so a property stays null unless InjectDependencies sets it.
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Injection runs inside the constructor, so the properties are set before the Lazy
            // publishes the bag to callers.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// Empty IDependencyInjectable callback: nothing has to happen after injection here.
        /// </summary>
        public void InjectionComplete()
        {
        }

        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; }

        [InjectSpecificInstance("{1FD4471B-ADB6-4d84-8785-9D787115F666}")]
        public ISingleInstanceProvider<ITestDataAccess> TestDataAccessProvider { get; private set; }

        /// <summary>
        /// Unlike the providers below, which are all marked Shared = true, this one is marked
        /// Shared = false and Optional = false.
        /// </summary>
        [InjectSpecificInstance("{DCB53965-815D-4750-89D9-4A9D47C12B9F}", Optional = false, Shared = false)]
        public ISingleInstanceProvider<IMultipartDataAccess> MultipartDataAccessProvider { get; private set; }

        [InjectSpecificInstance("{FA128F1C-8E99-49f7-AA5E-B6D4A81E21DF}", Shared = true)]
        public ISharedSingleInstanceProvider<IArgumentsHelper> ArgumentsHelperProvider { get; private set; }

        [InjectSpecificInstance("{DA4C9DA1-2AEA-4677-9C8F-8697C36744B8}", Shared = true)]
        public ISharedSingleInstanceProvider<ITestExecutionHelper> TestExecutionHelperProvider { get; private set; }

        [InjectSpecificInstance("{511672DD-6AA8-40A5-8A81-E642DB9D1523}", Shared = true)]
        public ISharedSingleInstanceProvider<ITestConfigurationHelper2> TestConfigurationHelperProvider { get; private set; }

        [InjectSpecificInstance("{2122751C-C0CE-4DE1-ADC6-D70B165E8193}", Shared = true)]
        public ISharedSingleInstanceProvider<ISaveGuiToConfigHelper> SaveGuiToConfigHelperProvider { get; private set; }

        [InjectSpecificInstance("{C6E6A304-40D8-468C-B0B9-0EE39AA5C9BB}", Shared = true)]
        public ISharedSingleInstanceProvider<ITestConfigurationFactory> TestConfigurationFactoryProvider { get; private set; }

        [InjectSpecificInstance("{821FF4B7-18A7-467E-B7CC-D8498ACE9A64}", Shared = true)]
        public ISharedSingleInstanceProvider<ITestManagerMessageFactory> TestManagerMessageFactoryProvider { get; private set; }
    }
}
