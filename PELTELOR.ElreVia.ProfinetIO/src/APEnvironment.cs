// Written for this build: part of the PROFINET IO plug-in's code that was not shipped with 026 (its access to the host services).
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Config;

namespace PELTELOR.ElreVia.ProfinetIO
{
    /// <summary>The host services the PROFINET IO plug-in uses, and its configuration controller.</summary>
    internal static class APEnvironment
    {
        static ConfigController s_configController;

        public static IEngine Engine
        {
            get { return SystemInstances.Engine; }
        }

        public static IObjectManager ObjectMgr
        {
            get { return SystemInstances.ObjectMgr; }
        }

        public static IOnlineManager OnlineMgr
        {
            get { return SystemInstances.OnlineMgr; }
        }

        public static IMessageServiceWithKeys MessageService
        {
            get { return SystemInstances.MessageService; }
        }

        /// <summary>The main window (null when the program runs without one).</summary>
        public static Form FrameForm
        {
            get { return SystemInstances.FrameForm; }
        }

        public static IDeviceManager DeviceMgr
        {
            get { return ComponentManager.Singleton.GetSystemInstance<IDeviceManager>(); }
        }

        /// <summary>The program's device repository.</summary>
        public static IDeviceRepository DeviceRepository
        {
            get { return ComponentManager.Singleton.GetSystemInstance<IDeviceRepository>(); }
        }

        /// <summary>The PROFINET configurations of the open projects (one controller of the plug-in for the program).</summary>
        public static ConfigController ConfigController
        {
            get
            {
                lock (typeof(APEnvironment))
                    return s_configController ?? (s_configController = new ConfigController());
            }
        }
    }
}
