// Missing vendor code (Waa.Devices.DeviceData.DevicesBase), written for this build from its callers (166's
// project-constraints verifier); not the vendor's own file. Compiled into 166_Hadron.
using PELTELOR.ElreVia.DeviceObject;
using Waa.Devices.DeviceData;

namespace Waa.Devices.DeviceData.DevicesBase
{
    /// <summary>A module: a device in a slot of a rack.</summary>
    public class ModuleDataBase : DeviceDataBase
    {
        public ModuleDataBase(Configuration configuration, IDeviceObject device, RackDataBase rack)
            : base(configuration, device)
        {
            Rack = rack;
        }

        public RackDataBase Rack { get; }

        public int RackNum => Rack.RackNum;

        public int RackSlot => Rack.SlotOf(DeviceGuid);
    }
}
