using CodeBase.Helper;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core.Objects;

namespace DeviceService
{
    /// <summary>
    /// Collection of dependencies.
    /// </summary>
    class DependencyBag : IDependencyInjectable
    {
        #region Lifecycle

        /// <summary>
        /// The constructor is private so that instances come only from the two factory methods,
        /// with or without injected providers.
        /// </summary>
        DependencyBag()
        { }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the device constraints providers.
        /// </summary>
        /// <value>The device constraints providers provider.</value>
        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<IDeviceConstraintsProvider> DeviceConstraintsProvidersProvider { get; private set; }

        /// <summary>
        /// Gets the device catalogue customs.
        /// </summary>
        /// <value>The IDeviceCatalogueCustomProvides provider.</value>
        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<IDeviceCatalogueCustom> IDeviceCatalogueCustomProvides { get; private set; }

        /// <summary>
        /// Gets the device relationship checkers.
        /// </summary>
        /// <value>The device relationship checkers provider.</value>
        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<IDeviceRelationshipChecker> DeviceRelationshipCheckersProvide { get; private set; }

        /// <summary>
        /// Gets the match device factory.
        /// </summary>
        /// <value>The match device factory.</value>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMatchDeviceFactory> MatchDeviceFactoryProvider { get; private set; }

        /// <summary>
        /// Gets the match connector factory
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMatchConnectorFactory> MatchConnectorFactoryProvider { get; private set; }

        /// <summary>
        /// Gets the match library factory.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMatchLibraryFactory> MatchLibraryFactoryProvider { get; private set; }

        /// <summary>
        /// Gets the device constraints factory.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceConstraintsFactory> DeviceConstraintsFactoryProvider { get; private set; }

        /// <summary>
        /// Gets the device service.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceConstraintsService> DeviceConstraintsServiceProvider { get; private set; }

        /// <summary>
        /// Gets the device repository.
        /// </summary>
        /// <value>The device repository provider.</value>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceRepository> DeviceRepositoryProvider { get; private set; }

        /// <summary>
        /// Gets the display name parser.
        /// </summary>
        /// <value>The display name parser provider.</value>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDisplayNameParser> DisplayNameParserProvider { get; private set; }

        /// <summary>
        /// Gets the language model manager.
        /// </summary>
        /// <value>The language model manager provider.</value>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider { get; private set; }

        /// <summary>
        /// Gets the library constraints factory.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILibraryConstraintsFactory> LibraryConstraintsFactoryProvider { get; private set; }

        /// <summary>
        /// Gets the library loader.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILibraryLoader> LibraryLoaderProvider { get; private set; }

        /// <summary>
        /// Gets the engine.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

        /// <summary>
        /// Gets the object constraints factory.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectConstraintsFactory> ObjectConstraintsFactoryProvider { get; private set; }

        /// <summary>
        /// Gets the object manager.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Creates an instance of this class, dependencies injected
        /// </summary>
        public static DependencyBag CreateWithInjection()
        {
            // The bag is built empty first and then populated by the component model, which sets
            // the private setters of every attributed property.
            var dependencyBag = new DependencyBag();

            // Providers marked Optional may stay unset when no plug-in supplies them, so AP
            // members reading those providers can meet a null provider. The Shared ones hand out
            // one instance to all consumers.
            ComponentModelHelper.InjectDependencies(dependencyBag);

            return dependencyBag;
        }

        /// <summary>
        /// Creates an instance of this class, dependencies NOT injected.
        /// </summary>
        public static DependencyBag CreateWithoutInjection()
        {
            // Without injection every provider property stays null, so any AP member reading such
            // a bag would fail; the result only suits use that never touches the providers.
            return new DependencyBag();
        }

        /// <summary>
        /// Infrastructure. Called when dependency injection has been completed.
        /// </summary>
        public void InjectionComplete()
        { }

        #endregion
    }
}
