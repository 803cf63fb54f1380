namespace PelreLin.FwPkg.Update
{
    using System.Diagnostics.CodeAnalysis;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.Core.Options;
    using PELTELOR.ElreVia.Core.OnlineHelp;
    using PELTELOR.ElreVia.Core.Views;
    using PELTELOR.ElreVia.DeviceObject;
    using PelreLin.FenlaRex.ControlLib;
    using PelreLin.FenlaRex.Core.Interface;
    using PelreLin.FenlaRex.Core.Interface.ShellCmds;
    using PelreLin.FenlaRex.Core.Utilities;

    /// <summary>
    /// Static Class of Application Environment
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1020:AvoidNamespacesWithFewTypes", Justification = "Only Export")]
    internal static class APEnvironment
    {
        /// <summary>
        /// Instance of Online Manager Property
        /// </summary>
        public static IOnlineManager14 OnlineMgr
        {
            // Each property resolves its provider on first access through s_bag, so nothing is
            // looked up until a member is used.
            get { return s_bag.Value.OnlineMgrProvider.Value; }
        }

        /// <summary>
        /// Instance of Message Service Property
        /// </summary>
        public static IMessageServiceWithKeys MessageService
        {
            // Resolved from the dependency bag on each call; the bag itself is created once.
            get { return s_bag.Value.MessageServiceProvider.Value; }
        }
        
        /// <summary>
        /// Main UI window of Application
        /// </summary>
        public static IWinFormWrapper FrameForm
        {
            // Reads through the frame form proxy rather than a lazy provider value.
            get { return s_bag.Value.FrameFormProxy.FrameForm; }
        }

        /// <summary>
        /// Instance of Engine Property
        /// </summary>
        public static IEngine3 Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }

        /// <summary>
        /// Instance of OptionStorage
        /// </summary>
        public static IOptionStorage OptionStorage
        {
            get { return s_bag.Value.OptionStorageProvider.Value; }
        }

        /// <summary>
        /// Instance of Utility Allocator
        /// </summary>
        public static IUtilityAllocator UtilityAllocator
        {
            get { return s_bag.Value.UtilityAllocator.Value; }
        }

        /// <summary>
        /// Property of DeviceTypeHelper
        /// </summary>
        public static IDeviceTypeHelper DeviceTypeHelper
        {
            // Utility properties ask the allocator on every call, so callers should not assume the
            // same instance is returned twice.
            get { return APEnvironment.UtilityAllocator.GetUtility<IDeviceTypeHelper>(); }
        }

        /// <summary>
        /// Property of ProjectStructureHelper
        /// </summary>
        public static IProjectStructureHelper PSHelper
        {
            get { return APEnvironment.UtilityAllocator.GetUtility<IProjectStructureHelper>(); }
        }

        /// <summary>
        /// IOnlineService Property
        /// </summary>
        public static ICustomizedOnlineService CustomizedOnlineService
        {
            // Create() runs on every access, so each read yields a new online service object
            // rather than a shared one.
            get { return s_bag.Value.CustomizedOnlineServiceBrowser.Create(); }
        }

        /// <summary>
        /// EditorHelper Property
        /// </summary>
        public static IEditorHelper EditorHelper
        {
            get { return APEnvironment.UtilityAllocator.GetUtility<IEditorHelper>(); }
        }

        /// <summary>
        /// IOnlineHelpService Property
        /// </summary>
        public static IOnlineHelpService2 OnlineHelpService
        {
            get { return s_bag.Value.OnlineHelpService.Value; }
        }

        /// <summary>
        /// IDiaDeviceRepository Property
        /// </summary>
        public static IDiaDeviceRepository2 DiaDeviceRepo
        {
            get { return s_bag.Value.DiaDeviceRepositoryProvider.Value; }
        }
        
        /// <summary>
        /// Validation Factory Property
        /// </summary>
        public static IValidatorFactory ValidatorFactory
        {
            get { return s_bag.Value.ValidatorFactoryProvider.Value; }
        }

        /// <summary>
        /// IAccessCodeKeeper Property
        /// </summary>
        public static IAccessCodeKeeper AccessCodeKeeper
        {
            get
            {
                // A new keeper is created on every access, always bound to the single
                // AccessCodeKeepTask instance.
                return s_bag.Value.AccessCodeKeeperProvider.Value.Create(PelreLin.FwPkg.Update.PlcShellCommand.AccessCodeKeepTask.Instance);
            }
        }

        /// <summary>
        /// IObjectMgr Property
        /// </summary>
        public static IObjectManager20 ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        /// <summary>
        /// IDeviceRepository Property
        /// </summary>
        public static IDeviceRepository7 ElreViaDeviceRepo
        {
            get { return s_bag.Value.ElreViaDevRepoProvider.Value; }
        }

        /// <summary>
        /// IPlcShellCmdExecutor Property
        /// </summary>
        public static IPlcShellCmdExecutorWrapper2 PlcShellCmdExecutorWrapper
        {
            get { return s_bag.Value.PlcShellCmdExecutorWrapperProvider.Value; }
        }

        /// <summary>
        /// IObjectHelper Property
        /// </summary>
        public static IObjectHelper ObjectHelper
        {
            get { return APEnvironment.UtilityAllocator.GetUtility<IObjectHelper>(); }
        }

        /// <summary>
        /// IEtherCATDeviceHelper Property
        /// </summary>
        public static IEtherCATDeviceHelper EtherCATDeviceHelper
        {
            get { return APEnvironment.UtilityAllocator.GetUtility<IEtherCATDeviceHelper>(); }
        }

        /// <summary>
        /// AxDeviceConfigHelper Property
        /// </summary>
        public static IAxDeviceConfigHelper AxDeviceConfigHelper
        {
            get
            {
                // Goes to the bag's allocator directly instead of through the UtilityAllocator
                // property; both resolve the same lazy value.
                return s_bag.Value.UtilityAllocator.Value.GetUtility<IAxDeviceConfigHelper>();
            }
        }

        /// <summary>
        /// IValidationHelper Property
        /// </summary>
        public static IValidationHelper ValidationHelper
        {
            // Fetched per call like the other utilities, so hold the result in a local when it is
            // used in a loop.
            get { return APEnvironment.UtilityAllocator.GetUtility<IValidationHelper>(); }
        }

        /// <summary>
        /// IDeviceObjectHelper Property
        /// </summary>
        public static IDeviceObjectHelper DeviceObjectHelper
        {
            get { return APEnvironment.UtilityAllocator.GetUtility<IDeviceObjectHelper>(); }
        }

        /// <summary>
        /// Dependency Bag of Class
        /// </summary>
        private static System.Lazy<DependencyBag> s_bag = new System.Lazy<DependencyBag>(() => new DependencyBag());
    }
}
