// Missing code of part 141 (library manager editor), written for this build: the plug-in's access to the host's services
// (injected into a dependency bag on first use, in the manner of the plug-ins' access points).
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ELREVIA.WebBrowserIntegration;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.ProjectInfoObject;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>The host services the plug-in uses; nothing is looked up before the first member is used.</summary>
    internal static class APEnvironment
    {
        public static IEngine3 Engine { get { return s_bag.Value.EngineProvider.Value; } }

        /// <summary>The main window (owner of the dialogs), or null without one.</summary>
        public static IWinFormWrapper FrameForm { get { return s_bag.Value.FrameFormProxy?.FrameForm; } }

        public static IObjectManager ObjectMgr { get { return s_bag.Value.ObjectMgrProvider.Value; } }

        public static IObjectManagerUtilities ObjectMgrUtilities { get { return s_bag.Value.ObjectMgrUtilitiesProvider.Value; } }

        public static ILanguageModelManager LanguageModelMgr { get { return s_bag.Value.LanguageModelMgrProvider.Value; } }

        public static ILMServiceProvider LMServiceProvider { get { return s_bag.Value.LMServiceProviderProvider.Value; } }

        public static ILibraryLoader13 LibraryLoader { get { return s_bag.Value.LibraryLoaderProvider.Value; } }

        public static IManagedLibraryManager10 ManagedLibraryMgr { get { return s_bag.Value.ManagedLibraryMgrProvider.Value; } }

        public static IMessageServiceWithKeys MessageService { get { return s_bag.Value.MessageServiceProvider.Value; } }

        public static IOnlineManager OnlineMgr { get { return s_bag.Value.OnlineMgrProvider.Value; } }

        public static IOnlineUIServices OnlineUIMgr { get { return s_bag.Value.OnlineUIMgrProvider.Value; } }

        public static IProjectInfoServices2 ProjectInfoServices { get { return s_bag.Value.ProjectInfoServicesProvider.Value; } }

        public static ISecurityManager3 SecurityMgr { get { return s_bag.Value.SecurityMgrProvider.Value; } }

        public static ITargetSettingsManager TargetSettingsMgr { get { return s_bag.Value.TargetSettingsMgrProvider.Value; } }

        /// <summary>The library manager plug-in's unbound-placeholder service (part 146).</summary>
        public static UnboundPlaceholderService UnboundPlaceholderService { get { return s_bag.Value.UnboundPlaceholderServiceProvider.Value; } }

        /// <summary>The feature settings, or null when the host has none (then every setting keeps its default).</summary>
        public static IFeatureSettingsManager FeatureSettingsMgrOrNull { get { return s_bag.Value.FeatureSettingsMgrProvider.Value; } }

        /// <summary>The embedded browser service, or null without one.</summary>
        public static IWebBrowserIntegration WebBrowserIntegrationOrNull { get { return s_bag.Value.WebBrowserIntegrationProvider.Value; } }

        /// <summary>The host's generic interface extension provider, or null without one.</summary>
        public static IGenericInterfaceExtensionProvider TryCreateGenericInterfaceExtensionProviderImpl()
        {
            return s_bag.Value.GenericInterfaceExtensionProviderImplProvider.Create();
        }

        /// <summary>A new instance of every extension of the editor that is loaded (none is an empty list).</summary>
        public static IEnumerable<ILibManEditorExtension> CreateLibManEditorExtensions()
        {
            IMultipleInstancesProvider<ILibManEditorExtension> provider = s_bag.Value.LibManEditorExtensionsProvider;
            return provider == null ? new ILibManEditorExtension[0] : (provider.Create() ?? Enumerable.Empty<ILibManEditorExtension>()).ToList();
        }

        /// <summary>An undo manager of the editor's own (its local undo history).</summary>
        public static IUndoManager2 CreateUndoMgr()
        {
            return (IUndoManager2)s_bag.Value.UndoMgrProvider.Create();
        }

        static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }

    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        public void InjectionComplete()
        {
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }

        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManagerUtilities> ObjectMgrUtilitiesProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILMServiceProvider> LMServiceProviderProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILibraryLoader13> LibraryLoaderProvider { get; private set; }

        [InjectSpecificInstance("{2846ad45-4ab1-4511-8fb7-fa0376c588d6}", Shared = true)]
        public ISharedSingleInstanceProvider<IManagedLibraryManager10> ManagedLibraryMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineUIServices> OnlineUIMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IProjectInfoServices2> ProjectInfoServicesProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ISecurityManager3> SecurityMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<UnboundPlaceholderService> UnboundPlaceholderServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IFeatureSettingsManager> FeatureSettingsMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IWebBrowserIntegration> WebBrowserIntegrationProvider { get; private set; }

        [InjectSpecificInstance("{bb638ad5-b61d-4e5e-af2a-c68e0100bfeb}", Optional = true)]
        public ISingleInstanceProvider<IGenericInterfaceExtensionProvider> GenericInterfaceExtensionProviderImplProvider { get; private set; }

        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<ILibManEditorExtension> LibManEditorExtensionsProvider { get; private set; }

        /// <summary>The undo manager (part 142's, by its type guid).</summary>
        [InjectSpecificInstance("{80B00ACE-B8B1-454a-83F8-F96F29308EC6}")]
        public ISingleInstanceProvider<IUndoManager> UndoMgrProvider { get; private set; }
    }
}
