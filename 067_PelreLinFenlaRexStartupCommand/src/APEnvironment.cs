/*
 * Gives the startup-command code static access to host services, all resolved through one lazily
 * built DependencyBag. Each property reads the matching provider's Value on every access, while
 * the Create... methods ask a provider for a new object on every call. The bag is built on first
 * use of any member that reads it, so no setup call is needed first. Utility lookups such as
 * EditorHelper go through UtilityAllocator.GetUtility each time.
 */
using System;
using PelreLin.FenlaRex.StartupCommand.Service;
using PelreLin.FenlaRex.Core.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.OnlineCommands;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Online;
using PelreLin.FenlaRex.Core.Interface.Services;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectArchive;
using PELTELOR.ElreVia.Utilities;

namespace PelreLin.FenlaRex.StartupCommand
{
    static class APEnvironment
    {
        #region Utility Components
        /// <summary>
        /// Built by the factory on first Value read; the default Lazy mode lets only one thread run
        /// that factory, and every later read gets the same bag.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        public static IEditorHelper EditorHelper => UtilityAllocator.GetUtility<IEditorHelper>();

        /// <summary>
        /// Has an empty body: the bag is built by first use, not by this call.
        /// </summary>
        public static void Initialize()
        {
        }

        /// <summary>
        /// Used by the utility lookups, which call GetUtility on every property read and do not
        /// keep the result.
        /// </summary>
        public static IUtilityAllocator UtilityAllocator => s_bag.Value.UtilityAllocator.Value;

        public static IProjectStructureHelper PSHelper => UtilityAllocator.GetUtility<IProjectStructureHelper>();

        #endregion

       
        public static IMessageServiceWithKeys MessageService => s_bag.Value.MessageServiceProvider.Value;

        public static ISecurityManager2 SecurityMgr => s_bag.Value.SecurityMgrProvider.Value;

        public static ITargetSettingsProvider TargetSettingsProvider =>
            s_bag.Value.TargetSettingsProviderProvider.Value;

        public static ITargetSettingsManager TargetSettingsMgr => s_bag.Value.TargetSettingsMgrProvider.Value;

        /// <summary>
        /// Calls the provider's Create on each call, so callers get a fresh sequence each time.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<IOfflineBootApplicationFilesProvider>
            CreateOfflineBootApplicationFilesProviders() =>
            s_bag.Value.OfflineBootApplicationFilesProvidersProvider.Create();

        public static ILanguageModelManager30 LanguageModelMgr => s_bag.Value.LanguageModelMgrProvider.Value;

        #region Components
        public static IEngine Engine => s_bag.Value.ElreViaEngineProvider.Value;

        public static IOptionStorage OptionStorage => s_bag.Value.OptionStorageProvider.Value;

        public static IOnlineManager14 OnlineMgr => s_bag.Value.OnlineMgrProvider.Value;

        public static System.Collections.Generic.IEnumerable<IOEMCustomizationProvider> OEMCustomizationProviders =>
            s_bag.Value.OEMCustomizationProvidersProvider.Value;

        /// <summary>
        /// Calls Create on the factory on every read, so two reads give two wrapper objects.
        /// </summary>
        public static ILogWrapper LogWrapper => s_bag.Value.LogWrapperFactory.Value.Create();
        public static IOnlineHelpService2 OnlineHelpService => s_bag.Value.OnlineHelpService.Value;
        public static IObjectManager20 ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;

        #endregion

        /// <summary>
        /// Each call gives a separate archive service from the provider.
        /// </summary>
        public static IProjectArchiveService CreateProjectArchiveService() =>
            s_bag.Value.ProjectArchiveServiceProvider.Create();

        public static System.Collections.Generic.IEnumerable<IProjectArchiveCategory> ProjectArchiveCategories =>
            s_bag.Value.ProjectArchiveCategoriesProvider.Value;

        /// <summary>
        /// Makes the category whose type matches typeGuid; ProjectArchive.CreateArchiveFile calls
        /// it once per category guid.
        /// </summary>
        public static IProjectArchiveCategory CreateProjectArchiveCategory(Guid typeGuid) =>
            s_bag.Value.AnyProjectArchiveCategoryProvider.Create(typeGuid);

        /// <summary>
        /// Gets the SimpleEncryptor.
        /// </summary>
        public static ISimpleEncryptor SimpleEncryptor => s_bag.Value.SimpleEncryptorProvider.Value;

        public static PelreLin.FwPkg.Update.Contract.IPackageServiceProvider PackageServiceProvider => s_bag.Value.PackageServiceProvider.Value;

        public static ILMServiceProvider LMService => s_bag.Value.LMServiceProvider.Value;
    }
}
