/*
 * Holds the platform services that APEnvironment hands out, filled in by the component model's
 * dependency injection when the bag is constructed. Each property carries an attribute telling the
 * injector what to supply. These are shared single-instance providers read through Value,
 * specific-instance providers picked by a fixed class id, multiple-instance providers for factory
 * lists, the frame form proxy and the active profile. The setters are private, so code outside the
 * bag cannot replace what was injected.
 */
namespace PELTELOR.ElreVia.FdtIntegration
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.ComponentModel;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.Core.Options;
    using PELTELOR.ElreVia.Core.Views;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
    using PELTELOR.ElreVia.FdtCommunicationManager;
    using PELTELOR.ElreVia.FdtOemFrameManager;
    using PELTELOR.ElreVia.UserManagement;

    class DependencyBag : IDependencyInjectable
    {
        #region Construction
        public DependencyBag()
        {
            // Injection targets this instance with its runtime type; the attributed properties
            // below are expected to be populated by this call, before APEnvironment reads any of
            // them.
            ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }
        #endregion

        #region IDependencyInjectable Members

        /// <summary>
        /// Empty because the bag needs no follow-up work once injection is done.
        /// </summary>
        public void InjectionComplete()
        {
        }

        #endregion

        #region Properties

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager6> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }

        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IUserManagement> UserManagementProvider { get; private set; }

        /// <summary>
        /// Optional, like the other factory-list providers and the providers behind the Try and
        /// OrNull members of APEnvironment, which passes their results straight through to callers.
        /// </summary>
        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<IFdtAdditionalControlFactory> FdtAdditionalControlFactoriesProvider { get; private set; }

        [InjectActiveProfile]
        public IProfileInformation ProfileInformation { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceRepository> DeviceRepositoryProvider { get; private set; }

        /// <summary>
        /// Specific-instance providers select one implementation by class id and are used through
        /// Create rather than Value.
        /// </summary>
        [InjectSpecificInstance("{7bac9d1c-3d8c-4ce4-b614-108cf39eeef3}")]
        public ISingleInstanceProvider<IBuilder2> DeviceDescriptionBuilderProvider { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IFdtOemFrameManager> FdtOemFrameMgrProvider { get; private set; }

        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<IFdtCreateDevDescFactory3> FdtCreateDevDescFactoriesProvider { get; private set; }

        [InjectSpecificInstance("{6A6E8514-C71F-4891-B1DE-3CD17CAEA591}", Optional = true)]
        public ISingleInstanceProvider<IFdtCommunicationManager> FdtCommunicationMgrProvider { get; private set; }

        [InjectSpecificInstance("{E073765A-93CB-412B-8909-AD6F0D072868}", Optional = true)]
        public ISingleInstanceProvider<IFdtCustomToolStrip> FdtCustomToolStripProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDpiAdapter> DpiAdapterProvider { get; private set; }

        #endregion
    }
}
