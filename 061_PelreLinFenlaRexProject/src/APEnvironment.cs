namespace PelreLin.FenlaRex.Project
{
    using System;
    using System.Collections.Generic;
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

    using AXDeviceConfig.Itf;
    using AXDeviceConfig;

    /// <summary>
    /// Provides access to the ElreVia engine environment.
    /// </summary>
    internal static class APEnvironment
    {
        #region Public methods
        /// <summary>
        /// Does nothing itself. Dependencies are resolved lazily the first time any property below
        /// is read, not when this is called.
        /// </summary>
        public static void Initialize()
        {
        }
        #endregion
        #region Local declaration of the ElreVia environment

        /// <summary>
        /// Gets the ElreVia engine
        /// </summary>
        /// <value>The ElreVia engine.</value>
        public static IEngine11 Engine => s_bag.Value.ElreViaEngineProvider.Value;

        /// <summary>
        /// Gets the ElreVia object manager
        /// </summary>
        /// <value>The ElreVia object manager.</value>
        public static IObjectManager20 ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;

        /// <summary>
        /// Gets the ElreVia option storage
        /// </summary>
        /// <value>The ElreVia option storage.</value>
        public static IOptionStorage OptionStorage => s_bag.Value.OptionStorageProvider.Value;

        /// <summary>
        /// Gets the ElreVia device repository
        /// </summary>
        /// <value>The ElreVia device repository.</value>
        public static IDeviceRepository7 ElreViaDevRepo => s_bag.Value.ElreViaDevRepoProvider.Value;
        
        /// <summary>
        /// Gets the ElreVia message service
        /// </summary>
        /// <value>The ElreVia message service.</value>
        public static IMessageServiceWithKeys MessageService => s_bag.Value.MessageServiceProvider.Value;

        /// <summary>
        /// Gets the application main window
        /// </summary>
        /// <value>The ElreVia IDE main window.</value>
        public static IWinFormWrapper FrameForm => s_bag.Value.FrameFormProxy.FrameForm;

        //////////////////////////////////////////////////////////////////////////////
        // Single instance dependencies (Instantiated on GetService() call)
        //////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Gets the device factory
        /// </summary>
        /// <value>The device factory.</value>
        public static IObjectFactory ObjectFactory => s_bag.Value.DeviceObjectFactoryProvider.Create();

        /// <summary>
        /// Gets the factory of an application object
        /// </summary>
        /// <value>The factory of an application object.</value>
        public static IApplicationObject ApplicationObject => s_bag.Value.ApplicationObjectProvider.Create();

        /// <summary>
        /// Gets the factory of a POU object
        /// </summary>
        /// <value>The factory of a POU object.</value>
        public static IPOUObject POUObject => s_bag.Value.POUObjectProvider.Create();

        /// <summary>
        /// Gets the factory of a task configuration object
        /// </summary>
        /// <value>The factory of a task configuration object.</value>
        public static ITaskConfigObject TaskConfigObject => s_bag.Value.TaskConfigObjectProvider.Create();

        /// <summary>
        /// Gets the factory of a task object
        /// </summary>
        /// <value>The factory of a task object.</value>
        public static ITaskObject TaskObject => s_bag.Value.TaskObjectProvider.Create();

        /// <summary>
        /// Gets the library loader
        /// </summary>
        /// <value>The library loader.</value>
        public static ILibraryLoader6 LibraryLoader => s_bag.Value.LibraryLoaderProvider.Value;

        /// <summary>
        /// Gets the target setting manager
        /// </summary>
        public static ITargetSettingsManager TargetSettingsMgr => s_bag.Value.TargetSettingsMgrProvider.Value;

        /// <summary>
        /// Gets the target int setting provider
        /// </summary>
        public static ITargetSettingsProvider TargetSettingsProvider => s_bag.Value.TargetSettingsProviderProvider.Value;

        /// <summary>
        /// Gets the device filter of 3S PLCs
        /// </summary>
        public static IDeviceCatalogueFilter PLCFilter => s_bag.Value.PLCFilterProvider.Create();

        /// <summary>
        /// Gets the implementation object factories
        /// </summary>
        /// <value>The implementation object factories.</value>
        public static IEnumerable<IImplementationObjectFactory> ImplementationObjectFactories => s_bag.Value.ImplementationObjectFactoriesProvider.Create();

        /// <summary>
        /// Gets the config data factory
        /// </summary>
        public static IConfigDataFactory ConfigDataFactory => s_bag.Value.ConfigDataFactoryProvider.Value;

        /// <summary>
        /// Gets the dia devie repository
        /// </summary>
        /// <value>The dia device repository.</value>
        public static IDiaDeviceRepository2 DiaDeviceRepo => s_bag.Value.DiaDeviceRepositoryProvider.Value;
        #endregion
        #region Private static data
        /// <summary>
        /// Lazy makes the bag, and so the dependency injection, happen once, on the first property
        /// access. Lazy's default mode is thread-safe, so concurrent first reads still build only
        /// one bag.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
        #endregion
    }
}
