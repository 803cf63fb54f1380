/*
 * Collects in one object the platform services that the device test driver needs. The constructor
 * passes the new instance and its runtime type to the component model singleton, which fills each
 * attributed property through its private setter. The attribute on each property says how that
 * property is supplied: a shared or unshared single instance, a specific instance picked by
 * identifier, the frame form, or all instances of a type. Callers create the bag and then read the
 * providers from its properties.
 */
#region Using Directives

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TestManager.Factories;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.LanguageModel;

#endregion

namespace PELTELOR.ElreVia.TestDriverDevices
{
    #region class DependencyBag

    internal class DependencyBag : IDependencyInjectable
    {
        /// <summary>
        /// Injection runs inside the constructor, so the properties are filled as part of
        /// construction. Passing GetType() rather than a fixed type lets injection see the runtime
        /// type of the instance.
        /// </summary>
        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        #region IDependencyInjectable Members

        public void InjectionComplete()
        {
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine9> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager10> OnlineMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider { get; private set; }

        /// <summary>
        /// This property has its own attribute and no provider wrapper, so it holds the frame form
        /// proxy directly.
        /// </summary>
        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; }

        /// <summary>
        /// This entry is requested by a specific identifier with no Shared flag. It is typed as a
        /// plain single-instance provider, not the shared one.
        /// </summary>
        [InjectSpecificInstance("{1FD4471B-ADB6-4d84-8785-9D787115F666}")]
        public ISingleInstanceProvider<ITestDataAccess> TestDataAccessProvider { get; private set; }

        /// <summary>
        /// Unlike most entries, this one is requested with Shared set to false, and Optional is
        /// written out explicitly as false.
        /// </summary>
        [InjectSingleInstance(Shared = false, Optional = false)]
        public ISingleInstanceProvider<IMultipartDataAccess> MultipartDataAccessProvider { get; private set; }

        [InjectSpecificInstance("{FA128F1C-8E99-49f7-AA5E-B6D4A81E21DF}", Shared = true)]
        public ISharedSingleInstanceProvider<IArgumentsHelper> ArgumentsHelperProvider { get; private set; }

        [InjectSpecificInstance("{DA4C9DA1-2AEA-4677-9C8F-8697C36744B8}", Shared = true)]
        public ISharedSingleInstanceProvider<ITestExecutionHelper> TestExecutionHelperProvider { get; private set; }

        [InjectSpecificInstance("{6472ACBB-8ADC-4468-985E-2396B9225761}", Shared = true)]
        public ISharedSingleInstanceProvider<ILoggerHelper> LoggerHelperProvider { get; private set; }

        [InjectSpecificInstance("{511672DD-6AA8-40A5-8A81-E642DB9D1523}", Shared = true)]
        public ISharedSingleInstanceProvider<ITestConfigurationHelper2> TestConfigurationHelperProvider { get; private set; }

        [InjectSpecificInstance("{C6E6A304-40D8-468C-B0B9-0EE39AA5C9BB}", Shared = true)]
        public ISharedSingleInstanceProvider<ITestConfigurationFactory> TestConfigurationFactoryProvider { get; private set; }

        [InjectSpecificInstance("{821FF4B7-18A7-467E-B7CC-D8498ACE9A64}", Shared = true)]
        public ISharedSingleInstanceProvider<ITestManagerMessageFactory> TestManagerMessageFactoryProvider { get; private set; }

        [InjectSpecificInstance("{2122751C-C0CE-4DE1-ADC6-D70B165E8193}", Shared = true)]
        public ISharedSingleInstanceProvider<ISaveGuiToConfigHelper> SaveGuiToConfigHelperProvider { get; private set; }

        /// <summary>
        /// This property and the next both ask for IObjectFactory and differ only in their
        /// identifiers. They are the only two entries marked Optional = true.
        /// </summary>
        [InjectSpecificInstance("{84d12aa5-3225-473b-9df6-18af40889bdf}", Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IObjectFactory> DeviceObjectFactoryProvider { get; private set; }

        [InjectSpecificInstance("{7E96B4F7-B1A1-4097-943D-86B81F4ABC23}", Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IObjectFactory> LogicalIODeviceFactoryProvider { get; private set; }

        [InjectSpecificInstance("{F4DCE7E6-4E9C-4E7F-9FB6-6B193C0C1B5E}")]
        public ISingleInstanceProvider<ISelectObjectControl> SelectObjectControlProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceRepository> DeviceRepositoryProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceController> DeviceControllerProvider { get; private set; }

        /// <summary>
        /// This is the only entry that asks for every registered instance of its type rather than a
        /// single one.
        /// </summary>
        [InjectMultipleInstances]
        public IMultipleInstancesProvider<IDeviceCatalogue> DeviceCataloguesProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ISecurityManager2> SecurityMgrProvider { get; private set; }

        #endregion  // IDependencyInjectable Members

    }

    #endregion  // class DependencyBag
}
