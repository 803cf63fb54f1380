// Written for this build: the print engine's access to the host services it uses (the part is a fragment of the print engine plug-in).
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.PrintEngine
{
    /// <summary>Static access to the host services the print engine uses, injected by the component model at first use.</summary>
    internal static class APEnvironment
    {
        private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        public static IEngine Engine { get { return s_bag.Value.EngineProvider.Value; } }
        public static IObjectManager ObjectMgr { get { return s_bag.Value.ObjectMgrProvider.Value; } }
        public static IOptionStorage OptionStorage { get { return s_bag.Value.OptionStorageProvider.Value; } }
        public static IMessageService MessageService { get { return Engine.MessageService; } }

        /// <summary>The main window, owner of the print dialogs (null without a window).</summary>
        public static Form FrameForm { get { return SystemInstances.FrameForm; } }

        /// <summary>The plug-ins that edit which editor view prints an object (none when no plug-in offers one).</summary>
        public static IEnumerable<ICustomizedEditorViewFactorySelector> CustomizedEditorViewFactorySelectors
        {
            get { return s_bag.Value.CustomizedEditorViewFactorySelectorsProvider?.Value ?? new ICustomizedEditorViewFactorySelector[0]; }
        }

        /// <summary>The project settings dialog, opened on the page setup page by the Page setup command.</summary>
        public static WorkspaceEditor.IWorkspaceEditor CreateWorkspaceEditor()
        {
            return new PageSetupEditorDialog();
        }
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
        public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }
        [InjectMultipleInstances(Optional = true, Shared = true)]
        public ISharedMultipleInstancesProvider<ICustomizedEditorViewFactorySelector> CustomizedEditorViewFactorySelectorsProvider { get; private set; }
    }
}
