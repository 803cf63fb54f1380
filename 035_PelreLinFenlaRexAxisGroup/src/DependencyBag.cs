/*
 * Holds the injected providers that APEnvironment reads, filled in once when the constructor
 * passes the instance to the component model singleton for injection. Each property carries an
 * attribute matching its provider type: every InjectSingleInstance with Shared = true sits on an
 * ISharedSingleInstanceProvider, every plain InjectSingleInstance on an ISingleInstanceProvider,
 * and every InjectMultipleInstances on a shared multiple-instances provider whose Value is a
 * sequence. A new member should follow the same pairing so the accessor in APEnvironment can use
 * Value or Create accordingly. Private setters keep code outside this class from replacing a
 * provider after injection.
 */
namespace PelreLin.FenlaRex.AxisGroup
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.ComponentModel;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.Core.Options;
    using PELTELOR.ElreVia.InputAssistant;
    using PELTELOR.ElreVia.LibManObject;
    using PELTELOR.ElreVia.OnlineCommands;
    using PELTELOR.ElreVia.ProjectCompare;
    using PELTELOR.ElreVia.Refactoring;
    using PELTELOR.ElreVia.SoftMotion;
    using PELTELOR.ElreVia.VarDeclObject;
    using PelreLin.FenlaRex.AxisGroup.AxisGroupOnline;
    using PelreLin.FenlaRex.AxisGroup.Itf;
    using PelreLin.FenlaRex.Core.Interface;
    using PelreLin.FenlaRex.Core.Utilities;

    /// <summary>
    /// Implements IDependencyInjectable; the injector receives this.GetType(), so it works from the
    /// attributed properties of the runtime type.
    /// </summary>
    class DependencyBag : IDependencyInjectable
    {
        /// <summary>
        /// Any exception thrown by InjectDependencies leaves this constructor and reaches whoever
        /// first read s_bag.Value in APEnvironment; with Lazy's default mode that exception is
        /// cached and rethrown on later reads.
        /// </summary>
        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        /// <summary>
        /// Callback required by IDependencyInjectable; it is empty, so nothing runs after injection
        /// completes.
        /// </summary>
        public void InjectionComplete() { }

        // ---------------------------------------------------------- Properties

        #region Properties

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager22> LanguageModelMgrProvider { get; private set; }

        /// <summary>
        /// Shared single-instance providers such as this one are read through Value by
        /// APEnvironment.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> ElreViaEngineProvider { get; private set; }

        /// <summary>
        /// Not shared: APEnvironment calls Create on this kind of provider, as it does for the diff
        /// viewer, diff table, input assistant, variables category and declaration object
        /// providers.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<ILoginService> LoginServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager8> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDiaAxisGroupPositionHelper> AxisGroupPositionHelperProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILibraryLoader13> LibraryLoaderProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IDiffGenericViewer> GenericDiffViewProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IDiffGenericModificationsTable> DiffModificationsTableProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

        /// <summary>
        /// Still a provider despite lacking the Provider suffix; APEnvironment.LanguageModelService
        /// returns its Value, and AxisGroupOnlineAccess below is used the same way.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDiaLanguageModelService> LanguageModelService { get; private set; }

        /// <summary>
        /// Multiple-instances provider; APEnvironment hands its Value straight out as an
        /// enumerable, as it does for the printers, comparers and search-replace providers.
        /// </summary>
        [InjectMultipleInstances(Shared = true)]
        public ISharedMultipleInstancesProvider<IDiaKinematicProvider> KinematicProviders { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDiaObjectHelperProvider> ObjectHelperProviders { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IInputAssistantService> InputAssistantServiceProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IVariablesInputAssistantCategory> VariablesInputAssistantCategoryProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IRefactoringService> RefactoringServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IAxisGroupOnlineAccess> AxisGroupOnlineAccess { get; private set; }

        [InjectMultipleInstances(Shared = true)]
        public ISharedMultipleInstancesProvider<IDiaKinematicPrinter> KinematicPrinters { get; private set; }

        [InjectMultipleInstances(Shared = true)]
        public ISharedMultipleInstancesProvider<IDiaKinematicComparer> KinematicComparers { get; private set; }

        /// <summary>
        /// Its Value serves the helpers that APEnvironment fetches with GetUtility instead of
        /// through their own bag properties.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IUtilityAllocator> UtilityAllocator { get; private set; }

        [InjectMultipleInstances(Shared = true)]
        public ISharedMultipleInstancesProvider<IDiaKinematicSearchReplace> KinematicSearchReplaceProviders { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<ITextVarDeclObject> VarDeclObjectProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IManagedLibraryManager> ManagedLibraryMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDiaDeviceRepository2> DiaDeviceRepositoryProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ISoftMotionProfileMgr> SoftMotionProfileMgrProvider { get; private set; }

        #endregion
    }
}
