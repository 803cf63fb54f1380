// Written for this build: part of the PROFIBUS device editor's code that was not shipped with 092 (its access to the host services).
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using PELTELOR.ElreVia.FdtCommunicationManager;

namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
    /// <summary>The host services the PROFIBUS plug-in uses.</summary>
    internal static class APEnvironment
    {
        /// <summary>The type guid of the host's device description builder.</summary>
        static readonly Guid GUID_DEVICEDESCRIPTIONBUILDER = new Guid("{7bac9d1c-3d8c-4ce4-b614-108cf39eeef3}");

        /// <summary>The type guid of the FDT communication manager's service sender (it sends FDT services to a controller).</summary>
        static readonly Guid GUID_FDTASYNCSERVICE = new Guid("{3D8C8972-DE43-4457-9EBD-4BA59F2AC6B0}");

        public static IEngine3 Engine
        {
            get { return (IEngine3)SystemInstances.Engine; }
        }

        public static IObjectManager ObjectMgr
        {
            get { return SystemInstances.ObjectMgr; }
        }

        public static IOnlineManager OnlineMgr
        {
            get { return SystemInstances.OnlineMgr; }
        }

        public static IMessageStorage MessageStorage
        {
            get { return SystemInstances.MessageStorage; }
        }

        public static IMessageServiceWithKeys MessageService
        {
            get { return SystemInstances.MessageService; }
        }

        /// <summary>The program's device repository.</summary>
        public static IDeviceRepository4 DeviceRepository
        {
            get { return (IDeviceRepository4)ComponentManager.Singleton.GetSystemInstance<IDeviceRepository>(); }
        }

        public static IBuilder2 CreateDeviceDescriptionBuilder()
        {
            return ComponentManager.Singleton.CreateInstance<IBuilder2>(GUID_DEVICEDESCRIPTIONBUILDER);
        }

        public static IFdtAsyncService CreateFdtAsyncService()
        {
            return ComponentManager.Singleton.CreateInstance<IFdtAsyncService>(GUID_FDTASYNCSERVICE);
        }
    }
}
