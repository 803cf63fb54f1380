using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.PackageManagement;

namespace ELREVIA.InstallerIntegration
{
    /// <summary>The host services the plug-in uses, and its own event listener (a system instance).</summary>
    internal static class APEnvironment
    {
        public static IEngine3 Engine
        {
            get { return ComponentManager.Singleton.GetSystemInstance<IEngine3>(); }
        }

        /// <summary>The active profile of this installation.</summary>
        public static Profile Profile
        {
            get { return ComponentManager.Singleton.ActiveProfile; }
        }

        public static IObjectManager8 ObjectMgr
        {
            get { return ComponentManager.Singleton.GetSystemInstance<IObjectManager8>(); }
        }

        public static IPackageEngine9 PackageEngine
        {
            get { return ComponentManager.Singleton.GetSystemInstance<IPackageEngine9>(); }
        }

        public static IOptionStorage OptionStorage
        {
            get { return ComponentManager.Singleton.GetSystemInstance<IOptionStorage>(); }
        }

        public static EventListener EventListener
        {
            get { return ComponentManager.Singleton.GetSystemInstance<EventListener>(); }
        }

        /// <summary>The main window, or null without one.</summary>
        public static Form FrameForm
        {
            get { return SystemInstances.FrameForm; }
        }

        /// <summary>What the plug-in cache knows of the type; null for a type that no loaded plug-in holds.</summary>
        public static TypeInformation TryGetTypeInformation(Guid typeGuid)
        {
            return ComponentManager.Singleton.PlugInCache.GetTypeInformation(typeGuid);
        }
    }
}
