/*
 * Gives the rest of the extension static access to host services and factories through one lazily
 * built DependencyBag. Every member reads s_bag.Value, so the first access to any of them builds
 * the bag, and that fills its providers by injection. Shared services come back through a
 * provider's Value. Factory-style members instead call Create on each use. The helper utilities
 * are fetched through GetUtility on the utility allocator each time they are read, and nothing is
 * cached in this class.
 */
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.ScanView;
using PelreLin.FenlaRex.Core.Interface.Services;
using PelreLin.FenlaRex.Core.Interface.ShellCmds;
using PelreLin.FenlaRex.Core.Utilities;

using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Parameters;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.DeviceEditorEthercat;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceScan;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.LibManObject;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch
{
    internal static class APEnvironment
    {
        /// <summary>
        /// This method is empty, so calling it does not build the bag. The first read of any other
        /// member is what builds it.
        /// </summary>
        public static void Initialize()
        {
            // Initializing utilizes Lazy pattern; no need to do anything here.
        }

        /// <summary>
        /// This calls Create on every call instead of returning a stored Value, so callers must not
        /// expect one shared factory instance.
        /// </summary>
        public static IObjectFactory CreateDeviceObjectFactory()
        {
            return s_bag.Value.DeviceObjectFactoryProvider.Create();
        }

        public static IObjectManager2 ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;

        public static ILanguageModelManager17 LanguageModelMgr => s_bag.Value.LanguageModelMgrProvider.Value;

        public static IEngine Engine => s_bag.Value.EngineProvider.Value;

        public static IDeviceRepository DeviceRepository => s_bag.Value.DeviceRepositoryProvider.Value;

        /// <summary>
        /// This reads only the provider's TypeGuid and does not create a command.
        /// </summary>
        public static System.Guid PlugDeviceCmdTypeGuid => s_bag.Value.PlugDeviceCmdProvider.TypeGuid;
        public static IStandardCommand CreatePlugDeviceCmd()
        {
            return s_bag.Value.PlugDeviceCmdProvider.Create();
        }
        public static IMessageServiceWithKeys MessageService => s_bag.Value.MessageServiceProvider.Value;
        public static IUtilityAllocator UtilityAllocator => s_bag.Value.UtilityAllocator.Value;
        /// <summary>
        /// There is no caching here: each read of this or the following helper properties repeats
        /// the GetUtility lookup.
        /// </summary>
        public static IObjectHelper ObjectHelper => UtilityAllocator.GetUtility<IObjectHelper>();
        public static IProjectStructureHelper PSHelper => UtilityAllocator.GetUtility<IProjectStructureHelper>();
        public static IMemStreamHelper MemStreamHelper => UtilityAllocator.GetUtility<IMemStreamHelper>();

        public static IEtherCATServices2 ECATService => s_bag.Value.ECATServiceProvider.Value;

        public static IOnlineManager13 OnlineManager => s_bag.Value.OnlineManagerProvider.Value;

        public static IOptionStorage OptionStorage => s_bag.Value.OptionStorageProvider.Value;

        public static IDeviceObjectHelper DeviceObjectHelper => UtilityAllocator.GetUtility<IDeviceObjectHelper>();

        public static IFieldbusHelper FieldbusHelper => s_bag.Value.FieldbusHelperProvider.Value;

        public static IEnumerable<IDeviceScannerFactory> CreateDeviceScannerFactories()
        {
            return s_bag.Value.DeviceScannerFactoriesProvider.Create();
        }

        /// <summary>
        /// Although it looks like a property, every read asks the shared log factory to create a
        /// wrapper, so keep the result instead of reading this repeatedly.
        /// </summary>
        public static ILogWrapper LogWrapper => s_bag.Value.LogWrapperFactory.Value.Create();

        public static IDiaDeviceRepository2 DiaDeviceRepo => s_bag.Value.DiaDeviceRepositoryProvider.Value;
        public static ILibraryLoader13 LibraryLoader => s_bag.Value.LibraryLoaderProvider.Value;

        /// <summary>
        /// This comes from a separate provider of IOnlineManager14. It does not depend on the
        /// IOnlineManager13 provider behind OnlineManager.
        /// </summary>
        public static IOnlineManager14 OnlineMgr => s_bag.Value.OnlineMgrProvider.Value;

        public static IETCServices EtcServices => s_bag.Value.ETCServicesProvider.Value;

        public static IPlcShellCmdExecutorWrapper2 PlcShellCmdExecutorWrapper => s_bag.Value.PlcShellCmdExecutorWrapperProvider.Value;
        /// <summary>
        /// The Lazy&lt;T&gt;(Func&lt;T&gt;) constructor uses ExecutionAndPublication mode, so
        /// concurrent first accesses build only one bag. If that constructor throws, the exception
        /// is cached and rethrown on every later access.
        /// </summary>
        private static System.Lazy<DependencyBag> s_bag = new System.Lazy<DependencyBag>(() => new DependencyBag());
    }
}
