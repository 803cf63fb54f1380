/*
 * Holds the shared service providers that APEnvironment reads, each exposed as a property marked
 * for single-instance injection. Every property has a private setter and nothing in this class
 * assigns it, so the values come only from the component model's injection run in the constructor.
 * APEnvironment then reads each provider's Value on demand instead of keeping the service.
 */
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.CoEParameterEditor.Itf;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;

namespace PelreLin.FenlaRex.Diagnosis
{
    /// <summary>
    /// Injects references for the services required by this plugin
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {
        // Create the dependency bag and inject dependent services into it
        public DependencyBag()
        {
            // Passing GetType() lets the injector see the runtime type's attributed properties.
            // Injection runs inside the constructor, so the bag is already filled when
            // APEnvironment's Lazy hands it out.
            ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        /// <summary>
        /// Callback required by IDependencyInjectable once injection has finished; nothing further
        /// needs to happen here.
        /// </summary>
        public void InjectionComplete()
        {
        }

        #region Services and providers

        #region APs

        /// <summary>
        /// Access to Function of Online Manager
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager3> OnlineManagerProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// Access to Function of Object Manager
        /// </summary>
        [InjectSingleInstance(Shared=true)]
        public ISharedSingleInstanceProvider<IObjectManager20> ObjectMgrProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// Access to Function of Option Storage
        /// </summary>
        [InjectSingleInstance(Shared=true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// Unlike its neighbours this property has no Provider suffix. APEnvironment reads it as
        /// s_bag.Value.UtilityAllocator.Value and uses it to fetch helper utilities by type.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IUtilityAllocator> UtilityAllocator
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceController3> DeviceControllerProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// Declared for IEngine10, while APEnvironment.Engine exposes the value as IEngine.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine10> ElreViaEngineProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IODManagerFactory> ODManagerFactoryProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// APEnvironment exposes this provider under the name CoEOnlineReadServiceFactory.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICoEOnlineServiceFactory> CoEOnlineReadServiceFactoryProvider
        {
            get;
            private set;
        }
        #endregion
        #endregion
    }
}
