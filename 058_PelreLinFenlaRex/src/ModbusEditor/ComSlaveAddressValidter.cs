/*
 * Gives the Modbus editor static access to platform services through one lazily built dependency
 * bag. The first read of any member that touches s_bag constructs DependencyBag, whose constructor
 * asks the component model to fill its provider properties, and later reads reuse that bag. Most
 * properties return the current Value of a shared single-instance provider. The helper properties
 * ask the utility allocator for a utility on every access. The TryCreate methods pass a guid to an
 * any-instance provider.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.ModbusEditor.Channel;
using System;
using PelreLin.FenlaRex.AXDeviceConfig.Itf;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PelreLin.FenlaRex.ModbusEditor
{
    internal static class APEnvironment
    {
        /// <summary>
        /// Does nothing and does not touch s_bag, so calling it neither builds the bag nor runs
        /// injection; that still waits for the first service access.
        /// </summary>
        public static void Initialize()
        {
        }

        public static ILanguageModelManager LanguageModelMgr
        {
            get
            {
                return s_bag.Value.LanguageModelMgrProvider.Value;
            }
        }

        public static IEditorPublisherFactory EditorPublisherFactory
        {
            get
            {
                return s_bag.Value.EditorPublisherFactoryProvider.Value;
            }
        }

        public static IParameterSetMonitorFactory ParameterSetMonitorFactory
        {
            get
            {
                return s_bag.Value.ParameterSetMonitorFactoryProvider.Value;
            }
        }

        public static IEngine Engine
        {
            get
            {
                return s_bag.Value.ElreViaEngineProvider.Value;
            }
        }

        public static IObjectManager20 ObjectMgr
        {
            get
            {
                return s_bag.Value.ObjectMgrProvider.Value;
            }
        }

        public static IUtilityAllocator UtilityAllocator
        {
            get
            {
                return s_bag.Value.UtilityAllocator.Value;
            }
        }

        public static IProjectStructureHelper PSHelper
        {
            get
            {
                // Resolved through the UtilityAllocator property above on each access: the
                // allocator provider's Value is read first, then asked for the structure helper.
                return UtilityAllocator.GetUtility<IProjectStructureHelper>();
            }
        }

        public static IValidationHelper ValidationHelper
        {
            get
            {
                return UtilityAllocator.GetUtility<IValidationHelper>();
            }
        }

        public static IConfigDataFactory ConfigDataFactory
        {
            get
            {
                return s_bag.Value.ConfigDataFactoryProvider.Value;
            }
        }

        public static IObjectHelper ObjectHelper
        {
            get
            {
                return UtilityAllocator.GetUtility<IObjectHelper>();
            }
        }

        public static IDeviceObjectHelper DeviceObjectHelper
        {
            get
            {
                return UtilityAllocator.GetUtility<IDeviceObjectHelper>();
            }
        }

        /// <summary>
        /// Passes the guid straight to the any-instance channel provider's TryCreate and returns
        /// its result unchanged; this class adds no check of its own.
        /// </summary>
        public static IChannelService TryCreateModbusChannelService(Guid guid)
        {
            return s_bag.Value.ChannelServiceProvider.TryCreate(guid);
        }

        public static IInitChannelService TryChreateModbusInitChannelService(Guid guid)
        {
            return s_bag.Value.InitChannelServiceProvider.TryCreate(guid);
        }

        public static IRemoteDevRepository TryCreateRemoteDeviceRepo(Guid guid)
        {
            return s_bag.Value.RemoteDevRepositoryProvider.TryCreate(guid);
        }

        public static ITargetSettingsManager TargetSettingsMgr
        {
            get
            {
                return s_bag.Value.TargetSettingsMgrProvider.Value;
            }
        }

        public static ITargetSettingsProvider TargetSettingsProvider
        {
            get
            {
                return s_bag.Value.TargetSettingsProviderProvider.Value;
            }
        }

        /// <summary>
        /// Lazy&lt;T&gt; in its default thread-safety mode runs the factory at most once, even if
        /// several threads reach it together, so the injection in DependencyBag happens a single
        /// time for this static field.
        /// </summary>
        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }

    /// <summary>
    /// Holds the providers that the component model injects. Nothing in this code assigns the
    /// private setters; the constructor's injection call is what fills them.
    /// </summary>
    class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Passes this instance and its runtime type so that the component model can read the
            // Inject attributes on the properties below and assign them.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }
        
        /// <summary>
        /// Left empty: no extra work follows injection, so the providers are used exactly as
        /// injected.
        /// </summary>
        public void InjectionComplete()
        {
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEditorPublisherFactory> EditorPublisherFactoryProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IParameterSetMonitorFactory> ParameterSetMonitorFactoryProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> ElreViaEngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager20> ObjectMgrProvider { get; private set; }

        /// <summary>
        /// Unlike its neighbours, this property has no Provider suffix.
        /// APEnvironment.UtilityAllocator reads its Value, and PSHelper, ValidationHelper,
        /// ObjectHelper and DeviceObjectHelper all go through it.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IUtilityAllocator> UtilityAllocator { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IConfigDataFactory> ConfigDataFactoryProvider { get; private set; }

        /// <summary>
        /// Any-instance providers are not read through Value. APEnvironment calls TryCreate on them
        /// with a guid, as it also does for the init channel and remote device repository providers
        /// below.
        /// </summary>
        [InjectAnyInstance]
        public IAnyInstanceProvider<IChannelService> ChannelServiceProvider { get; private set; }

        [InjectAnyInstance]
        public IAnyInstanceProvider<IInitChannelService> InitChannelServiceProvider { get; private set; }

        [InjectAnyInstance]
        public IAnyInstanceProvider<IRemoteDevRepository> RemoteDevRepositoryProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }
    }
}
