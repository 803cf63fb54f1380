using System;
using System.Collections.Generic;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.Message;
using PelreLin.FenlaRex.Core.Interface.Services;
using PelreLin.FenlaRex.Core.Utilities;

using PELTELOR.ElreVia.Core;

using PELTELOR.ElreVia.Core.ComponentModel;

using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.AXDeviceConfig.Itf;
using PelreLin.FenlaRex.ModbusEditor.Channel;

namespace PelreLin.FenlaRex.DeviceEditor.ASModules
{
    /// <summary>
    /// This static class provides access to the <see cref="APEnvironment" />
    /// </summary>
    internal static class APEnvironment
    {
        /// <summary>
        /// The s_bag.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(
            () => new DependencyBag());

        #region System provider

        /// <summary>
        /// 初始化环境，目前无需执行任何操作。Initializes the environment.
        /// </summary>
        public static void Initialize()
        {
        }

        #endregion

        #region util provider

        /// <summary>
        /// Gets the log wrapper.
        /// </summary>
        public static ILogWrapper LogWrapper => s_bag.Value.LogWrapperFactory.Value.Create();

        /// <summary>
        /// Gets the utility allocator.
        /// </summary>
        public static IUtilityAllocator UtilityAllocator => s_bag.Value.UtilityAllocator.Value;

        /// <summary>
        /// Gets the device type helper.
        /// </summary>
        public static IDeviceTypeHelper DeviceTypeHelper => UtilityAllocator.GetUtility<IDeviceTypeHelper>();

        /// <summary>
        /// Gets the project structure helper.
        /// </summary>
        public static IProjectStructureHelper PSHelper => UtilityAllocator.GetUtility<IProjectStructureHelper>();

        /// <summary>
        /// Gets the device object helper
        /// </summary>
        public static IDeviceObjectHelper DeviceObjectHelper => UtilityAllocator.GetUtility<IDeviceObjectHelper>();

        /// <summary>
        /// Gets object helper.
        /// </summary>
        public static IObjectHelper ObjectHelper => UtilityAllocator.GetUtility<IObjectHelper>();

        /// <summary>
        /// Gets the validation helper
        /// </summary>
        public static IValidationHelper ValidationHelper => UtilityAllocator.GetUtility<IValidationHelper>();

        #endregion

        #region ElreVia core

        /// <summary>
        /// Gets dia device repository. /// </summary>
        public static IDiaDeviceRepository2 DiaDeviceRepo => s_bag.Value.DiaDeviceRepositoryProvider.Value;

        /// <summary>
        /// Gets object manager.
        /// </summary>
        public static IObjectManager20 ObjectMgr => s_bag.Value.ObjectManagerProvider.Value;

        /// <summary>
        /// Gets engine.
        /// </summary>
        public static PELTELOR.ElreVia.Core.IEngine Engine => s_bag.Value.EngineProvider.Value;
        #endregion

        #region addon plugin(some feature in separate plugin)

        /// <summary>
        /// Gets the device adding checkers.
        /// </summary>
        public static IEnumerable<IDeviceAddingChecker> Checkers => s_bag.Value.DeviceAddingCheckersProvider.Value;


        /// <summary>
        /// Gets the message factory
        /// </summary>
        public static IMessageFactory MessageFactory => s_bag.Value.MessageFactoryProvider.Value;

        /// <summary>
        /// Gets Config Data Factory
        /// </summary>
        public static IConfigDataFactory ConfigDataFactory => s_bag.Value.ConfigDataFactoryProvider.Value;



        /// <summary>
        /// DeviceMgr apis.Get device manager.
        /// </summary>
        public static IDiaDeviceMgrFactory DeviceMgrFactory => s_bag.Value.DeviceMgrFactoryProvider.Value;

        /// <summary>
        /// Gets or sets dia device manager.
        /// </summary>
        public static IDiaDeviceManager2 DeviceMgr
        {
            // Each read calls Create on the factory, so two reads may return different instances;
            // a result that isn't IDiaDeviceManager2 comes back as null.
            get
            {
                // Keep the result in a local when several calls must work on the same manager.
                var instance = DeviceMgrFactory.Create();
                return instance as IDiaDeviceManager2;
            }
        }

        /// <summary>
        /// Gets parameter set monitor factory.
        /// </summary>
        public static IParameterSetMonitorFactory ParameterSetMonitorFactory => s_bag.Value.ParameterSetMonitorFactoryProvider.Value;

        /// <summary>
        /// Tries to create a modbus exchange service for the device type guid.
        /// </summary>
        /// <param name="typeGuid">The device type guid.</param>
        /// <returns>Transfer service.</returns>
        public static IModbusExchangeService TryCreateModbusExchangeService(Guid typeGuid)
        {
            // Picks an implementation by device type guid from all the ones injected; the return
            // value may be null when no implementation matches.
            return s_bag.Value.ModbusExchangeServiceProvider.TryCreate(typeGuid);
        }

        /// <summary>
        /// Tries to create a remote device repository for the device type guid.
        /// </summary>
        /// <param name="typeGuid">The device type guid.</param>
        /// <returns>Remote device repository service.</returns>
        public static IRemoteDevRepository TryCreateRemoteDevRepository(Guid typeGuid)
        {
            // Works the same way as the Modbus lookup: chosen by type guid, and the return value
            // may be null.
            return s_bag.Value.RemoteDevRepositoryProvider.TryCreate(typeGuid);
        }

        /// <summary>
        /// Gets editor publisher factory
        /// </summary>
        public static IEditorPublisherFactory EditorPublisherFactory => s_bag.Value.EditorPublisherFactoryProvider.Value;

        /// <summary>
        /// Gets OEM Customization Providers.
        /// </summary>
        public static IEnumerable<IOEMCustomizationProvider> OEMCustomizationProviders => s_bag.Value.OEMCustomizationProvidersProvider.Value;

        #endregion
    }

    #region service

    /// <summary>
    /// Util dependency bag
    /// </summary>
    internal class DependencyBag : PELTELOR.ElreVia.Core.ComponentModel.IDependencyInjectable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DependencyBag"/> class.
        /// </summary>
        public DependencyBag()
        {
            // Fills the public provider properties through the component model; the Lazy in
            // APEnvironment delays this until first use, so the bag is built only once.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        ///  Call back functino to do post-injection activity.
        /// </summary>
        public void InjectionComplete()
        {
        }

        #region util classes

        /// <summary>
        /// Gets or sets log wrapper factory.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILogWrapperFactory> LogWrapperFactory { get; private set; }

        /// <summary>
        /// Gets or sets utility allocator.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IUtilityAllocator> UtilityAllocator { get; private set; }
        #endregion

        #region DIA base

        /// <summary>
        /// Gets or sets Dia Device Repository.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDiaDeviceRepository2> DiaDeviceRepositoryProvider { get; private set; }
        #endregion

        #region ElreVia core
        /// <summary>
        /// Gets or sets ObjectMgr.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager20> ObjectManagerProvider { get; private set; }

        /// <summary>
        /// Gets or sets Engine.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.IEngine> EngineProvider { get; private set; }
        #endregion

        #region addon plugin(some feature in separate plugin)

        /// <summary>
        /// Gets or sets device adding checker.
        /// </summary>
        [InjectMultipleInstances(Shared = true)]
        public ISharedMultipleInstancesProvider<IDeviceAddingChecker> DeviceAddingCheckersProvider { get; private set; }

        /// <summary>
        /// Gets or sets message factory
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageFactory> MessageFactoryProvider { get; private set; }


        /// <summary>
        /// Gets or sets Config Manager
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IConfigDataFactory> ConfigDataFactoryProvider { get; private set; }

        /// <summary>
        /// Gets or sets dia device manager factory.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDiaDeviceMgrFactory> DeviceMgrFactoryProvider { get; private set; }

        /// <summary>
        /// Gets or sets parameter set monitor factory.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IParameterSetMonitorFactory> ParameterSetMonitorFactoryProvider { get; private set; }

        /// <summary>
        /// Gets or sets Modbus exchange srvice provider.
        /// </summary>
        [InjectAnyInstance]
        public IAnyInstanceProvider<IModbusExchangeService> ModbusExchangeServiceProvider { get; private set; }

        /// <summary>
        /// Gets or sets Remote device repository provider.
        /// </summary>
        [InjectAnyInstance]
        public IAnyInstanceProvider<IRemoteDevRepository> RemoteDevRepositoryProvider { get; private set; }

        /// <summary>
        /// Gets or sets editor publisher factory provider
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEditorPublisherFactory> EditorPublisherFactoryProvider { get; private set; }

        /// <summary>
        /// Gets OEM Customization Providers
        /// </summary>
        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<IOEMCustomizationProvider> OEMCustomizationProvidersProvider { get; private set; }
        #endregion

    }
    #endregion
}
