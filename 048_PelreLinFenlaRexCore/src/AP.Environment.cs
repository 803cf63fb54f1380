/*
 * Gives the rest of the assembly static access to shared platform services. The first read of any
 * bag-backed property builds one DependencyBag, and its constructor asks the component model to
 * fill the provider properties. Most APEnvironment properties then hand back the value of one of
 * those providers. The helper properties instead ask the injected utility allocator for a utility
 * by interface type. UndoMgr, DeviceMgr and ConfigurationManager call a factory's create method on
 * every read and cast the result with `as`, so they return null when the created object lacks the
 * newer interface.
 */
namespace PelreLin.FenlaRex.Core
{
    using System;

    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.IEComRuntime;

    using PelreLin.FenlaRex.Core.Interface;
    using PelreLin.FenlaRex.Core.Utilities;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.ComponentModel;
    using PELTELOR.ElreVia.Core.Options;

    internal static class APEnvironment
    {
        /// <summary>
        /// Lazy built from a delegate uses the thread-safe execution-and-publication mode, so
        /// concurrent first reads still run the constructor, and the injection inside it, only
        /// once.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        public static IProjectTreeUndoManager2 UndoMgr
        {
            get
            {
                // Nothing is cached here: each read asks the factory again. The `as` cast yields
                // null if the factory's object does not implement IProjectTreeUndoManager2, so
                // callers must check the result.
                return UndoMgrFactory.CreateUndoManager() as IProjectTreeUndoManager2;
            }
        }

        public static IConfigUndoManagerFactory UndoMgrFactory
        {
            get { return s_bag.Value.UndoMgrFactoryProvider.Value; }
        }

        public static IDiaDeviceManager3 DeviceMgr
        {
            get
            {
                // Like UndoMgr, each read calls the factory afresh and casts with `as`, giving
                // null when the created manager lacks IDiaDeviceManager3.
                return DeviceMgrFactory.Create() as IDiaDeviceManager3;
            }
        }

        public static IDiaDeviceMgrFactory DeviceMgrFactory
        {
            get { return s_bag.Value.DeviceMgrFactoryProvider.Value; }
        }

        public static IEditorPublisherFactory EditorPublisherFactory
        {
            get { return s_bag.Value.EditorPublisherFactoryProvider.Value; }
        }

        public static IDiaDeviceRepository2 DiaDeviceRepo
        {
            get { return s_bag.Value.DiaDeviceRepositoryProvider.Value; }
        }

        public static PELTELOR.ElreVia.Core.IEngine11 Engine
        {
            get { return s_bag.Value.ElreViaEngineProvider.Value; }
        }

        public static PELTELOR.ElreVia.Core.Objects.IObjectManager20 ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        public static PELTELOR.ElreVia.DeviceObject.IDeviceRepository7 ElreViaDevRepo
        {
            get { return s_bag.Value.ElreViaDevRepoProvider.Value; }
        }

        public static IIECHelper IECHelper
        {
            // Every helper property below that calls GetUtility resolves through the allocator on
            // each read; whether the same instance comes back depends on the allocator.
            get { return UtilityAllocator.GetUtility<IIECHelper>(); }
        }

        public static IDeviceTypeHelper DeviceTypeHelper
        {
            get { return UtilityAllocator.GetUtility<IDeviceTypeHelper>(); }
        }
        public static IDeviceObjectHelper DeviceObjectHelper
        {
            get { return UtilityAllocator.GetUtility<IDeviceObjectHelper>(); }
        }

        public static IConfigureEditorHelper ConfigHelper
        {
            get { return UtilityAllocator.GetUtility<IConfigureEditorHelper>(); }
        }
        public static IProjectStructureHelper ProjectStructureHelper
        {
            get { return UtilityAllocator.GetUtility<IProjectStructureHelper>(); }
        }
        public static IUtilityAllocator UtilityAllocator
        {
            get { return s_bag.Value.UtilityAllocator.Value; }
        }

        public static IValidationHelper ValidationHelper
        {
            get { return UtilityAllocator.GetUtility<IValidationHelper>(); }
        }

        public static IFieldbusHelper FieldbusHelper
        {
            get { return s_bag.Value.FieldbusHelperProvider.Value; }
        }

        public static IConfigurationManager2 ConfigurationManager
        {
            // The injected factory creates a manager on every read, and the cast yields null when
            // the result is not an IConfigurationManager2.
            get { return s_bag.Value.ConigurationMgrFactoryProvider.Value.Create() as IConfigurationManager2; }
        }

        /// <summary>
        /// Performs exactly the same lookup as ProjectStructureHelper, so either property can be
        /// used.
        /// </summary>
        public static IProjectStructureHelper PSHelper
        {
            get { return UtilityAllocator.GetUtility<IProjectStructureHelper>(); }
        }

        public static PELTELOR.ElreVia.Core.Options.IOptionStorage OptionStorage
        {
            get { return s_bag.Value.OptionStorageProvider.Value; }
        }
    }
    
    /// <summary>
    /// Holds the injected providers that APEnvironment reads. The private setters leave injection
    /// as the only writer of these properties in the shown code.
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Injection runs inside the constructor, so Lazy publishes the bag only after its
            // providers have been assigned.
            PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// Empty because the bag needs no extra work once its properties are set; the method only
        /// satisfies IDependencyInjectable.
        /// </summary>
        public void InjectionComplete()
        {
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDiaDeviceMgrFactory> DeviceMgrFactoryProvider { get; private set; }
        
        [InjectSingleInstance(Shared=true)]
        public ISharedSingleInstanceProvider<IEditorPublisherFactory> EditorPublisherFactoryProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDiaDeviceRepository2> DiaDeviceRepositoryProvider { get; private set; }
        
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.IEngine11> ElreViaEngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IObjectManager20> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<PELTELOR.ElreVia.DeviceObject.IDeviceRepository7> ElreViaDevRepoProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IUtilityAllocator> UtilityAllocator { get; private set; }

        [InjectSingleInstance(Shared=true)]
        public ISharedSingleInstanceProvider<IFieldbusHelper> FieldbusHelperProvider { get; private set; }
        /// <summary>
        /// The property name is used as spelled by APEnvironment.ConfigurationManager, so renaming
        /// it means changing that reader too.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IConfigurationMgrFactory> ConigurationMgrFactoryProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IConfigUndoManagerFactory> UndoMgrFactoryProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Options.IOptionStorage> OptionStorageProvider { get; private set; }
    }
}
