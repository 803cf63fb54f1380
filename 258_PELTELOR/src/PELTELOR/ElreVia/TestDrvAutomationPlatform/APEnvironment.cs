using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Engine;

namespace PELTELOR.ElreVia.TestDrvAutomationPlatform
{
    #region APEnvironment

    /// <summary>
    /// Static access to injected services. Nothing is injected until a member is first used,
    /// because that is when the bag is created.
    /// </summary>
    internal static class APEnvironment
    {
        #region Dependency injections
        
        /// <summary>
        /// Each property reads the provider's Value on every call; nothing is cached here.
        /// </summary>
        public static IEngine9 Engine { get { return s_bag.Value.EngineProvider.Value; } }

        public static IMessageServiceWithKeys MessageService { get { return s_bag.Value.MessageServiceProvider.Value; } }

        public static IArgumentsHelper2 ArgumentsHelper { get { return s_bag.Value.ArgumentsHelperProvider.Value; } }

        public static ITestManagerEngine2 TestManagerEngine { get { return s_bag.Value.TestManagerEngineProvider.Value; } }

        public static String ProfileName { get { return s_bag.Value.ProfileInformation.ProfileName; } }

        public static Profile Profile { get { return s_bag.Value.ProfileInformation.Profile; } }

        public static Type GetType(Guid typeGuid)
        {
            return s_bag.Value.AnyTypeInfo.GetType(typeGuid);
        }
        #endregion
        /// <summary>
        /// The default Lazy mode builds the bag once even with concurrent first calls, so injection
        /// runs once.
        /// </summary>
        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }
    #endregion


    #region DependencyBag

    class DependencyBag : IDependencyInjectable
    {
        /// <summary>
        /// The component model fills the attributed properties of this instance; they stay null
        /// until InjectDependencies returns.
        /// </summary>
        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// No extra work is needed after injection.
        /// </summary>
        public void InjectionComplete() { }

        /// <summary>
        /// Gets the provider of the <see cref="IEngine9"/> service of the application.
        /// </summary>
        [InjectSingleInstance(Shared = true)]  // always injected, never accessed like a static singleton
        public ISharedSingleInstanceProvider<IEngine9> EngineProvider { get; private set; }

        /// <summary>
        /// Gets the provider of the <see cref="IMessageServiceWithKeys"/> service of the application.
        /// </summary>
        [InjectSingleInstance(Shared = true)]  // always injected, never accessed like a static singleton
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        /// <summary>
        /// Arguments helper.
        /// </summary>
        [InjectSpecificInstance("{FA128F1C-8E99-49f7-AA5E-B6D4A81E21DF}",Shared = true)]   // component declaration file
        public ISharedSingleInstanceProvider<IArgumentsHelper2> ArgumentsHelperProvider { get; private set; }

        /// <summary>
        /// Provider of the test manger engine.
        /// </summary>
        [InjectSingleInstance(Shared = true)]  // always injected, never accessed like a static singleton
        public ISharedSingleInstanceProvider<ITestManagerEngine2> TestManagerEngineProvider { get; private set; }

        [InjectActiveProfile]
        public IProfileInformation ProfileInformation { get; private set; }

        [InjectAnyTypeInformation]
        public IAnyTypeInformation AnyTypeInfo { get; private set; }
    }

    #endregion
}
