// Part 185's own code that was not shipped, written for this build: the plug-in's access to the host's services and to
// the other plug-ins (by interface or type guid), resolved once through the component model.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.SourceControl;
using PELTELOR.ElreVia.UserManagement;
using PELTELOR.ElreVia.VersionCompatibilityManager;

namespace PELTELOR.ElreVia.ProjectCompare
{
    internal static class APEnvironment
    {
        static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        /// <summary>The type guid of the "project compare" command.</summary>
        internal static readonly Guid ProjectCompareCommandTypeGuid = TypeGuidAttribute.FromType(typeof(ProjectCompareCommand)).Guid;

        public static IEngine11 Engine => s_bag.Value.EngineProvider.Value;

        public static IObjectManager21 ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;

        public static IMessageService3 MessageService => (IMessageService3)Engine.MessageService;

        public static ILanguageModelManager LanguageModelMgr => s_bag.Value.LanguageModelMgrProvider.Value;

        public static IOptionStorage OptionStorage => s_bag.Value.OptionStorageProvider.Value;

        public static IUserManagement UserManagement => s_bag.Value.UserManagementProvider.Value;

        /// <summary>The version compatibility manager, or null when the profile has none.</summary>
        public static IVersionCompatibilityManager VersionCompatibilityMgrOrNull => s_bag.Value.VersionCompatibilityMgrProvider.Value;

        /// <summary>The source control integration, or null when the profile has none.</summary>
        public static ISourceControl SourceControlOrNull => s_bag.Value.SourceControlProvider.Value;

        /// <summary>The main window (owner of dialogs), or null while there is none.</summary>
        public static IWin32Window FrameForm => s_bag.Value.FrameFormProxy.FrameForm;

        public static Profile Profile => s_bag.Value.ActiveProfile.Profile;

        public static string ProfileName => s_bag.Value.ActiveProfile.ProfileName;

        public static IEnumerable<IObjectMatcher> ObjectMatchers => s_bag.Value.ObjectMatchersProvider.Value;

        public static IStandardCommand CreateProjectCompareCommand() => s_bag.Value.CommandProvider.Create(ProjectCompareCommandTypeGuid);

        public static IFolderObject CreateFolderObject() => s_bag.Value.FolderObjectProvider.Create();

        public static IEnumerable<ICustomizedEmbeddedDiffViewerFactorySelector> CreateCustomizedEmbeddedDiffViewerFactorySelectors() => s_bag.Value.FactorySelectorsProvider.Create();

        public static IEnumerable<IEmbeddedDiffViewerFactory> CreateEmbeddedDiffViewerFactories() => s_bag.Value.DiffViewerFactoriesProvider.Create();

        public static IEmbeddedDiffViewerFactory CreateEmbeddedDiffViewerFactory(Guid typeGuid) => s_bag.Value.DiffViewerFactoryProvider.Create(typeGuid);

        public static IEnumerable<IObjectComparer> CreateObjectComparers() => s_bag.Value.ObjectComparersProvider.Create();

        public static IEnumerable<IObjectPropertyComparer> CreateObjectPropertyComparers() => s_bag.Value.ObjectPropertyComparersProvider.Create();

        public static IEnumerable<IEmbeddedObjectComparer> CreateEmbeddedObjectComparers() => s_bag.Value.EmbeddedObjectComparersProvider.Create();

        public static IEmbeddedObjectComparer CreateEmbeddedObjectComparer(Guid typeGuid) => s_bag.Value.EmbeddedObjectComparerProvider.Create(typeGuid);

        public static IEnumerable<IEmbeddedObject3WayMerger> CreateEmbeddedObject3WayMergers() => s_bag.Value.EmbeddedObject3WayMergersProvider.Create();

        public static IEmbeddedObject3WayMerger CreateEmbeddedObject3WayMerger(Guid typeGuid) => s_bag.Value.EmbeddedObject3WayMergerProvider.Create(typeGuid);
    }
}
