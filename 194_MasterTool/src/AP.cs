/*
 * Static entry point to shared services. The first read of any property builds a single
 * DependencyBag through Lazy, and each property then reads that bag's injected provider or proxy.
 * CommandMgr and PrimaryProject go through Engine, so they resolve the engine again on each read.
 */
using CommunityToolkit.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;
using Waa.DiagramEditor.OemSettings;
using Lazy = System.Lazy<MasterTool.DependencyBag>;

namespace MasterTool
{
    internal static class AP
    {
        private static readonly Lazy LazyBag = new Lazy(() => new DependencyBag());

        /// <summary>
        /// Casts the engine's command manager on every read, and throws InvalidCastException if the
        /// manager does not implement ICommandManager2.
        /// </summary>
        public static ICommandManager2 CommandMgr => (ICommandManager2)Engine.CommandManager;

        public static IEngine Engine => LazyBag.Value.EngineProvider.Value;

        public static IWinFormWrapper FrameForm => LazyBag.Value.FrameFormProxy.FrameForm;

        public static IMessageStorage MessageStorage => LazyBag.Value.MessageStorageProvider.Value;

        public static IObjectManager ObjectMgr => LazyBag.Value.ObjectMgrProvider.Value;

        public static IOptionStorage OptionStorage => LazyBag.Value.OptionStorageProvider.Value;

        public static IOemCommonFeatures OemFeatures => LazyBag.Value.OemCommonFeaturesProvider.Value;

        public static IProject PrimaryProject => Engine.Projects.PrimaryProject;
    }
}
