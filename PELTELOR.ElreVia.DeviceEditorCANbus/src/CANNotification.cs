// Written for this build: part of the CAN bus device editor's code that was not shipped with 021 (its watch on the CANopen managers).
using System;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    /// <summary>The CANopen managers of the projects.</summary>
    internal static class CANNotification
    {
        static readonly Lazy<IDeviceManagerBuffer> s_masterBuffer = new Lazy<IDeviceManagerBuffer>(() => APEnvironment.DeviceMgr.CreateDeviceBuffer(IsCANopenManager));

        /// <summary>The devices that are CANopen managers.</summary>
        public static IDeviceManagerBuffer MasterBuffer
        {
            get { return s_masterBuffer.Value; }
        }

        static bool IsCANopenManager(IDeviceManagerInfo info)
        {
            IDeviceObject device = info.Object as IDeviceObject;
            return device != null && device.DeviceIdentification != null && device.DeviceIdentification.Type == CANConstants.CANOPEN_MANAGER;
        }
    }
}
