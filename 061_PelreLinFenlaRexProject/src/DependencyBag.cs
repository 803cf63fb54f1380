namespace PelreLin.FenlaRex.Project
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.ComponentModel;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.Core.Options;
    using PELTELOR.ElreVia.Core.Views;
    using Core.Interface;
    using PELTELOR.ElreVia.ApplicationObject;
    using PELTELOR.ElreVia.POUObject;
    using PELTELOR.ElreVia.TaskConfig;
    using PELTELOR.ElreVia.LibManObject;
    using PELTELOR.ElreVia.Core.TargetSettings;
    using PELTELOR.ElreVia.ImplementationObject;

    using AXDeviceConfig;
    using AXDeviceConfig.Itf;

    /// <summary>
    /// Holds the dependencies injected into this package.
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {
        #region Construction and Destruction

        /// <summary>
        /// Standard constructor. Mandatory for all injectable classes!
        /// </summary>
        public DependencyBag()
        {
            // Fills every injected property of this instance. The properties are null until this
            // returns, so no member may be read from inside the constructor before this call.
            ComponentModel.Singleton.InjectDependencies(this, typeof(DependencyBag));
        }

        #endregion

        #region IDependencyInjectable Member

        /// <summary>
        /// Method is called when dependency injection is finished.
        /// </summary>
        public void InjectionComplete()
        {
            // Use this method for initializing data members that are depending on injects
        }

        #endregion


        #region ElreVia singleton instanced injects (to get instanced when GetService<ISingleInstance<T>>() is called)

        /// <summary>
        /// Gets the ElreVia engine.
        /// </summary>
        /// <value>
        /// The ElreVia engine.
        /// </value>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine11> ElreViaEngineProvider { get; private set; }

        /// <summary>
        /// Gets the ElreVia object manager.
        /// </summary>
        /// <value>
        /// The ElreVia object manager.
        /// </value>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager20> ObjectMgrProvider { get; private set; }

        /// <summary>
        /// Gets the ElreVia option storage.
        /// </summary>
        /// <value>
        /// The ElreVia option storage.
        /// </value>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

        /// <summary>
        /// Gets the ElreVia device repository.
        /// </summary>
        /// <value>
        /// The ElreVia device repository.
        /// </value>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceRepository7> ElreViaDevRepoProvider { get; private set; }

        /// <summary>
        /// Gets the ElreVia message service.
        /// </summary>
        /// <value>
        /// The ElreVia message service.
        /// </value>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        /// <summary>
        /// Gets the application main window.
        /// </summary>
        /// <value>
        /// The ElreVia IDE main window.
        /// </value>
        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; }

        #endregion        


        #region SingleInstance based injects (to get instanced when GetService<ISingleInstance<T>>() is called)

        /// <summary>
        /// Gets the device factory
        /// </summary>
        /// <value>
        /// The device factory.
        /// </value>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IObjectFactory> DeviceObjectFactoryProvider { get; private set; }

        /// <summary>
        /// Gets the factory of an application object
        /// </summary>
        /// <value>The factory of an application object.</value>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IApplicationObject> ApplicationObjectProvider { get; private set; }

        /// <summary>
        /// Gets the factory of a POU object
        /// </summary>
        /// <value>The factory of a POU object.</value>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IPOUObject> POUObjectProvider { get; private set; }

        /// <summary>
        /// Gets the factory of a task configuration object
        /// </summary>
        /// <value>The factory of a task configuration object.</value>
        [InjectSingleInstance]
        public ISingleInstanceProvider<ITaskConfigObject> TaskConfigObjectProvider { get; private set; }

        /// <summary>
        /// Gets the factory of a task object
        /// </summary>
        /// <value>The factory of a task object.</value>
        [InjectSingleInstance]
        public ISingleInstanceProvider<ITaskObject> TaskObjectProvider { get; private set; }
               
        /// <summary>
        /// Gets the library loader
        /// </summary>
        /// <value>The library loader.</value>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILibraryLoader6> LibraryLoaderProvider { get; private set; }

        /// <summary>
        /// Gets the target setting
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

        /// <summary>
        /// Gets the target setting provider
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }
                                       
        /// <summary>
        /// Gets the device filter of 3S PLCs
        /// </summary>
        [InjectSingleInstance(Optional = true)]
        public ISingleInstanceProvider<IDeviceCatalogueFilter> PLCFilterProvider { get; private set; }

        /// <summary>
        /// Gets the implementation object factories.
        /// </summary>
        /// <value>The implementation object factories.</value>
        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<IImplementationObjectFactory> ImplementationObjectFactoriesProvider { get; private set; }

        /// <summary>
        /// Gets the config data factory
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IConfigDataFactory> ConfigDataFactoryProvider { get; private set; }

        /// <summary>
        /// Gets the dia devie repository.
        /// </summary>
        /// <value>
        /// The dia device repository.
        /// </value>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDiaDeviceRepository2> DiaDeviceRepositoryProvider { get; private set; }

        #endregion
    }
}
