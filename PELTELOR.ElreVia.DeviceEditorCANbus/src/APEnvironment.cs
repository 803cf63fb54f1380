// Written for this build: part of the CAN bus device editor's code that was not shipped with 021 (its access to the host services).
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    /// <summary>The host services the CAN bus editor uses.</summary>
    internal static class APEnvironment
    {
        /// <summary>The type guid of the host's device object factory.</summary>
        static readonly Guid GUID_DEVICEOBJECTFACTORY = new Guid("{A7C3E1F4-2B6D-4E89-9F05-3D8B1C6E4A72}");

        static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        public static IObjectManager ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        public static IDeviceManager DeviceMgr
        {
            get { return s_bag.Value.DeviceMgrProvider.Value; }
        }

        public static ITargetSettingsManager TargetSettingsMgr
        {
            get { return s_bag.Value.TargetSettingsMgrProvider.Value; }
        }

        public static ITargetSettingsProvider TargetSettingsProvider
        {
            get { return s_bag.Value.TargetSettingsProviderProvider.Value; }
        }

        public static IMessageServiceWithKeys MessageService
        {
            get { return SystemInstances.MessageService; }
        }

        public static IEngine Engine
        {
            get { return SystemInstances.Engine; }
        }

        public static IObjectFactory CreateDeviceObjectFactory()
        {
            return ComponentManager.Singleton.CreateInstance<IObjectFactory>(GUID_DEVICEOBJECTFACTORY);
        }
    }
}
