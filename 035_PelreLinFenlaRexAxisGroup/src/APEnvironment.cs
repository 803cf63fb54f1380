/*
 * Gives the rest of the assembly static access to environment services, each read going through
 * one DependencyBag that is built lazily on the first property access and then reused. Properties
 * backed by shared providers return the provider's Value, while members backed by plain
 * single-instance providers call Create on every read, so repeated reads reach the provider again
 * each time. The project-structure, device-type and device-object helpers are not held in the bag
 * but are looked up through the utility allocator on each read. Any of these members, including
 * the allocator-based ones, triggers construction of the bag and its dependency injection if that
 * has not happened yet.
 */
namespace PelreLin.FenlaRex.AxisGroup 
{
    using System;
    using System.Collections.Generic;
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

    // ************************************************************************
    /// <summary>
    /// Utility class for accessing objects provided from the ElreVia environment.
    /// </summary>
    internal static class APEnvironment
    {
        // ---------------------------------------------------------------- Fields

        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        // --------------------------------------------------------------- Methods


        public static void Initialize()
        {
        }

        // ------------------------------------------------------------ Properties

        public static ILanguageModelManager22 LanguageModelMgr { get { return s_bag.Value.LanguageModelMgrProvider.Value; } }

        /// <summary>
        /// Every member here reads s_bag.Value, so the first one touched pays for building the bag;
        /// Lazy's default thread-safety mode lets only one thread run the DependencyBag
        /// constructor.
        /// </summary>
        public static IEngine Engine { get { return s_bag.Value.ElreViaEngineProvider.Value; } }

        /// <summary>
        /// Calls Create on the non-shared login provider on each invocation; nothing is stored in
        /// this class.
        /// </summary>
        public static ILoginService CreateLoginService()
        {
            return s_bag.Value.LoginServiceProvider.Create();
        }

        public static IObjectManager8 ObjectMgr { get { return s_bag.Value.ObjectMgrProvider.Value; } }

        public static IOnlineManager OnlineMgr { get { return s_bag.Value.OnlineMgrProvider.Value; } }

        public static IDiaAxisGroupPositionHelper AxisGroupPositionHelper { get { return s_bag.Value.AxisGroupPositionHelperProvider.Value; } }

        public static ILibraryLoader13 LibraryLoader { get { return s_bag.Value.LibraryLoaderProvider.Value; } }

        /// <summary>
        /// Unlike most neighbouring properties, this getter and the next call Create, so two reads
        /// of GenericDiffView go to the provider twice.
        /// </summary>
        public static IDiffGenericViewer GenericDiffView { get { return s_bag.Value.GenericDiffViewProvider.Create(); } }

        public static IDiffGenericModificationsTable DiffModificationsTable { get { return s_bag.Value.DiffModificationsTableProvider.Create(); } }

        public static IOptionStorage OptionStorage { get { return s_bag.Value.OptionStorageProvider.Value; } }

        public static IDiaLanguageModelService LanguageModelService
        {
            get
            {
                return s_bag.Value.LanguageModelService.Value;
            }
        }

        /// <summary>
        /// Backed by a multiple-instances provider, so the value is the whole injected set for this
        /// interface rather than one service.
        /// </summary>
        public static IEnumerable<IDiaKinematicProvider> KinematicProviders
        {
            get
            {
                return s_bag.Value.KinematicProviders.Value;
            }
        }

        /// <summary>
        /// Reads the bag property named ObjectHelperProviders, which holds a single shared
        /// instance; ObjectHelper below returns this same value.
        /// </summary>
        public static IDiaObjectHelperProvider AxisGroupObjectHelper
        {
            get
            {
                return s_bag.Value.ObjectHelperProviders.Value;
            }
        }

        /// <summary>
        /// Create runs on each read, the same pattern as VariablesInputAssistantCategory and
        /// VarDeclObject.
        /// </summary>
        public static IInputAssistantService InputAssistantService
        {
            get
            {
                return s_bag.Value.InputAssistantServiceProvider.Create();
            }
        }

        public static IVariablesInputAssistantCategory VariablesInputAssistantCategory
        {
            get
            {
                return s_bag.Value.VariablesInputAssistantCategoryProvider.Create();
            }
        }

        public static IRefactoringService RefactoringService
        {
            get { return s_bag.Value.RefactoringServiceProvider.Value; }
        }

        public static IAxisGroupOnlineAccess AxisGroupOnlineAccess
        {
            get { return s_bag.Value.AxisGroupOnlineAccess.Value; }
        }

        public static IEnumerable<IDiaKinematicPrinter> KinematicPrinters
        {
            get { return s_bag.Value.KinematicPrinters.Value; }
        }

        public static IEnumerable<IDiaKinematicComparer> KinematicComparers
        {
            get { return s_bag.Value.KinematicComparers.Value; }
        }

        /// <summary>
        /// PSHelper, DeviceTypeHelper and DeviceObjectHelper are not injected; each calls
        /// GetUtility on this allocator every time it is read.
        /// </summary>
        public static IUtilityAllocator UtilityAllocator { get { return s_bag.Value.UtilityAllocator.Value; } }
        public static IProjectStructureHelper PSHelper { get { return UtilityAllocator.GetUtility<IProjectStructureHelper>(); } }
        /// <summary>
        /// Alias of AxisGroupObjectHelper, so both names return the same shared instance.
        /// </summary>
        public static IDiaObjectHelperProvider ObjectHelper { get { return APEnvironment.AxisGroupObjectHelper; } }
        public static IDeviceTypeHelper DeviceTypeHelper { get { return UtilityAllocator.GetUtility<IDeviceTypeHelper>(); } }

        public static IEnumerable<IDiaKinematicSearchReplace> KinematicSearchReplaceProviders
        {
            get { return s_bag.Value.KinematicSearchReplaceProviders.Value; }
        }

        /// <summary>
        /// Each read calls Create on the declaration-object provider and returns that result
        /// without keeping it.
        /// </summary>
        public static ITextVarDeclObject VarDeclObject
        {
            get
            {
                return s_bag.Value.VarDeclObjectProvider.Create();
            }
        }

        public static IManagedLibraryManager ManagedLibraryMgr { get { return s_bag.Value.ManagedLibraryMgrProvider.Value; } }

        public static IDiaDeviceRepository2 DiaDeviceRepository { get { return s_bag.Value.DiaDeviceRepositoryProvider.Value; } }

        public static ISoftMotionProfileMgr SoftMotionProfileMgr { get { return s_bag.Value.SoftMotionProfileMgrProvider.Value; } }

        /// <summary>
        /// Same GetUtility lookup as PSHelper; the helper is fetched again on every read.
        /// </summary>
        public static IDeviceObjectHelper DeviceObjectHelper
        {
            get
            {
                return UtilityAllocator.GetUtility<IDeviceObjectHelper>();
            }
        }
    }
}
