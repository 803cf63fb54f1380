namespace PelreLin.FenlaRex.StartupCommand
{
    using PELTELOR.ElreVia.ApplicationObject;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Commands;
    using PELTELOR.ElreVia.Core.ComponentModel;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.Core.OnlineHelp;
    using PELTELOR.ElreVia.Core.Options;
    using PELTELOR.ElreVia.Core.Security;
    using PELTELOR.ElreVia.Core.TargetSettings;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.OnlineCommands;
    using PELTELOR.ElreVia.ProjectArchive;
    using PelreLin.FenlaRex.Core.Interface.Services;
    using PelreLin.FenlaRex.Core.Utilities;
    using PelreLin.FenlaRex.StartupCommand.Service;
    using PelreLin.FwPkg.Update.Contract;

    /// <summary>
    /// Dependency bag.
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DependencyBag" /> class.
        /// </summary>
        public DependencyBag()
        {
            // Injection runs in the constructor, so every provider property below is filled as
            // soon as the bag is created; code that reads a provider must not run before
            // construction ends. Providers marked Shared hand out one instance for the whole
            // environment, while the Optional multiple-instance providers may yield no instances
            // at all and have to be treated as possibly empty.
            ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        /// <summary>
        /// Initialization completed.
        /// </summary>
        public void InjectionComplete()
        {
            // nothing to do at the moment
        }

        /// <summary>
        /// Gets the provider for the globally shared utility allocator.
        /// </summary>
        [InjectSingleInstanceAttribute(Shared = true)]
        public ISharedSingleInstanceProvider<IUtilityAllocator> UtilityAllocator { get; private set; }

        /// <summary>
        /// Gets the provider for the globally shared message service.
        /// </summary>
        [InjectSingleInstanceAttribute(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        /// <summary>
        /// Gets the provider for the globally shared ElreVia security manger.
        /// </summary>
        [InjectSingleInstanceAttribute(Shared = true)]
        public ISharedSingleInstanceProvider<ISecurityManager2> SecurityMgrProvider { get; private set; }

        /// <summary>
        /// Gets the provider for the globally shared ElreVia target settings manger.
        /// </summary>
        [InjectSingleInstanceAttribute(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

        /// <summary>
        /// Gets the provider for the globally shared ElreVia target settings provider.
        /// </summary>
        [InjectSingleInstanceAttribute(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }

        /// <summary>
        /// Gets the provider for the ElreVia IOfflineBootApplicationFilesProvider.
        /// </summary>
        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<IOfflineBootApplicationFilesProvider> OfflineBootApplicationFilesProvidersProvider { get; private set; }

        /// <summary>
        /// Gets the provider for the globally shared ElreVia ILanguageModelManager.
        /// </summary>
        [InjectSingleInstanceAttribute(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager30> LanguageModelMgrProvider { get; private set; }

        /// <summary>
        /// Gets the provider for the globally shared ElreVia engine.
        /// </summary>
        [InjectSingleInstanceAttribute(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> ElreViaEngineProvider { get; private set; }

        /// <summary>
        /// Gets the provider for the globally shared ElreVia option storage manager.
        /// </summary>
        [InjectSingleInstanceAttribute(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

        /// <summary>
        /// Gets the provider for the globally shared ElreVia online manager.
        /// </summary>
        [InjectSingleInstanceAttribute(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager14> OnlineMgrProvider { get; private set; }

        /// <summary>
        /// Gets the IOEMCustomization providers.
        /// </summary>
        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<IOEMCustomizationProvider> OEMCustomizationProvidersProvider { get; private set; }

        /// <summary>
        /// Gets the log wrapper.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILogWrapperFactory> LogWrapperFactory { get; private set; }

        /// <summary>
        /// Gets the provider for the globally shared ElreVia OnlineHelp Manager.
        /// </summary>
        [InjectSingleInstanceAttribute(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineHelpService2> OnlineHelpService { get; private set; }

        /// <summary>
        /// Gets the provider for the globally shared ElreVia object manager.
        /// </summary>
        [InjectSingleInstanceAttribute(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager20> ObjectMgrProvider { get; private set; }

        /// <summary>
        /// Gets the project archive service.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IProjectArchiveService> ProjectArchiveServiceProvider { get; private set; }

        /// <summary>
        /// Gets the provider for project archive categories.
        /// </summary>
        [InjectMultipleInstances(Optional = true, Shared = true)]
        public ISharedMultipleInstancesProvider<IProjectArchiveCategory> ProjectArchiveCategoriesProvider { get; private set; }

        /// <summary>
        /// Gets the provider of any project archive category instance.
        /// </summary>
        [InjectAnyInstance]
        public IAnyInstanceProvider<IProjectArchiveCategory> AnyProjectArchiveCategoryProvider { get; private set; }

        /// <summary>
        /// Gets the provider of <see cref="ISimpleEncryptor"/> service.
        /// </summary>
        [InjectSingleInstanceAttribute(Shared = true)]
        public ISharedSingleInstanceProvider<ISimpleEncryptor> SimpleEncryptorProvider { get; private set; }

        /// <summary>
        /// Gets the provider of package service provider
        /// </summary>
        [InjectSingleInstanceAttribute(Shared = true)]
        public ISharedSingleInstanceProvider<IPackageServiceProvider> PackageServiceProvider { get; private set; }

        /// <summary>
        /// Gets the provider for the ElreVia ILMServiceProvider.
        /// </summary>
        [InjectSingleInstanceAttribute(Shared = true)]
        public ISharedSingleInstanceProvider<ILMServiceProvider> LMServiceProvider { get; private set; }
    }
}
