// The part's access to the host (the generated environment class that each plug-in of the host has; it is not
// in the repository): the engine, the main window and the system instances the part's classes use.
namespace ALDARIO.Combivis
{
    using System;
    using System.Globalization;
    using System.Windows.Forms;

    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Commands;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Options;
    using PELTELOR.ElreVia.Core.Views;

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
    
        public static IObjectManager ObjectMgr
        {
            get { return ComponentManager.Singleton.GetSystemInstance<IObjectManager>(); }
        }

        /// <summary>The main window, with the views it shows.</summary>
        public static IFrame2 Frame
        {
            get { return (IFrame2)Engine.Frame; }
        }

        public static ICommandManager CommandManager
        {
            get { return Engine.CommandManager; }
        }

        public static IOptionStorage OptionStorage
        {
            get { return ComponentManager.Singleton.GetSystemInstance<IOptionStorage>(); }
        }

        public static ILanguageModelManager LanguageModelManager
        {
            get { return ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>(); }
        }

        /// <summary>The device settings of the ALDARIO devices (this part's ALDARIODeviceSettingsHelper).</summary>
        public static IKEBDeviceSettingsHelper DeviceSettingsHelper
        {
            get { return (IKEBDeviceSettingsHelper)ComponentManager.Singleton.GetSystemInstance("IKEBDeviceSettingsHelper"); }
        }

        public static IProgramController ProgramController
        {
            get { return ALDARIOUtilities.ProgramController; }
        }

        public static Profile Profile
        {
            get { return ComponentManager.Singleton.ActiveProfile; }
        }

        public static bool SameStartupCultureAsOS
        {
            get { return ComponentManager.Singleton.SameStartupCultureAsOS; }
        }

        public static CultureInfo EffectiveCulture
        {
            get { return ComponentManager.Singleton.EffectiveCulture; }
        }

        public static bool IsPlugInTypeExisting(Guid typeGuid, out PlugInName plugInName)
        {
            return ComponentManager.Singleton.IsPlugInTypeExisting(typeGuid, out plugInName);
        }

        /// <summary>The loaded plug-in type with the guid (null when none is loaded).</summary>
        public static Type GetPlugInType(Guid typeGuid, bool bThrowOnError)
        {
            Type type = ComponentManager.Singleton.InstanceFactory.GetPlugInType(typeGuid);
            if (type == null && bThrowOnError)
                throw new ArgumentException(string.Format("No plug-in type with guid {0} is loaded.", typeGuid.ToString("B")), "typeGuid");
            return type;
        }

        /// <summary>The type guid of the host's device object factory.</summary>
        static readonly Guid GUID_DeviceObjectFactory = new Guid("{A7C3E1F4-2B6D-4E89-9F05-3D8B1C6E4A72}");

        /// <summary>The host's factory of device objects (created from type, id and version of a device description).</summary>
        public static IObjectFactory CreateDeviceObjectFactory()
        {
            return ComponentManager.Singleton.CreateInstance<IObjectFactory>(GUID_DeviceObjectFactory);
        }

        /// <summary>The host's package engine, or null when the program has none.</summary>
        public static PELTELOR.ElreVia.PackageManagement.IPackageEngine9 PackageEngine
        {
            get { return ComponentManager.Singleton.TryGetSystemInstance<PELTELOR.ElreVia.PackageManagement.IPackageEngine9>(); }
        }

        public static PlugInCache PlugInCache
        {
            get { return ComponentManager.Singleton.PlugInCache; }
        }

        /// <summary>The type guid of the host's device navigator (its structured view shows the devices).</summary>
        public static readonly Guid DeviceNavigatorFactoryTypeGuid = new Guid("{D9B2B2CC-EA99-4C3B-AA42-1E5C49E65B84}");
    }
}
