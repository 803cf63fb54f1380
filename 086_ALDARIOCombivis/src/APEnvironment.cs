// The part's access to the host (the generated environment class that each plug-in of the host has; it is not
// in the repository): the engine, the main window and the system instances the part's classes use.
namespace ALDARIO.Combivis
{
    using System.Windows.Forms;

    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Messages;

    using ALDARIO.Combivis.Utilities;

    /// <exclude/>
    static class APEnvironment
    {
        public static IEngine Engine
        {
            get { return SystemInstances.Engine; }
        }

        /// <summary>The main window.</summary>
        public static Form FrameForm
        {
            get { return Engine.Frame.Form; }
        }

        public static IMessageStorage MessageStorage
        {
            get { return ComponentManager.Singleton.GetSystemInstance<IMessageStorage>(); }
        }

        /// <summary>The add-on package handler, or null when the program has none.</summary>
        public static IPackageHandler PackageHandler
        {
            get { return ComponentManager.Singleton.TryGetSystemInstance<IPackageHandler>(); }
        }

        public static string ProfileName
        {
            get { return ComponentManager.Singleton.ActiveProfileName; }
        }
    }
}
