// Missing vendor code (Waa.Devices.DeviceData.DevicesBase), written for this build from its callers (166's
// project-constraints verifier); not the vendor's own file. Compiled into 166_Hadron.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;
using Waa.Devices.DeviceData;

namespace Waa.Devices.DeviceData.DevicesBase
{
    /// <summary>
    /// A rack: a device of the rack category. Its slots are its child objects in order (slot 0 first); the devices below
    /// it are its modules.
    /// </summary>
    public class RackDataBase : DeviceDataBase
    {
        public RackDataBase(Configuration configuration, IDeviceObject device, int rackNum)
            : base(configuration, device)
        {
            RackNum = rackNum;
        }

        /// <summary>The number of the rack in its configuration (0 first).</summary>
        public int RackNum { get; }

        /// <summary>The slots of the rack: its child objects.</summary>
        public int TotalSlots => Device.MetaObject.SubObjectGuids?.Length ?? 0;

        /// <summary>The devices in the rack's slots, in slot order.</summary>
        public IList<Guid> GetDeviceList()
        {
            var devices = new List<Guid>();
            foreach (var guid in Device.MetaObject.SubObjectGuids ?? new Guid[0])
            {
                if (Configuration.GetDevice(guid) != null)
                    devices.Add(guid);
            }

            return devices;
        }

        public bool HasConnectedDevices => GetDeviceList().Count > 0;

        /// <summary>The slot of the child object (-1: not in this rack).</summary>
        public int SlotOf(Guid objectGuid) => Array.IndexOf(Device.MetaObject.SubObjectGuids ?? new Guid[0], objectGuid);
    }
}
