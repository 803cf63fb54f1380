// Missing vendor code (Waa.Devices.DeviceData.Modules), written for this build from its callers (166's
// project-constraints verifier); not the vendor's own file. Compiled into 166_Hadron.
using PELTELOR.ElreVia.DeviceObject;
using Waa.Devices.DeviceData.DevicesBase;

namespace Waa.Devices.DeviceData.Modules
{
    /// <summary>The HX8320 bus expansion module (a device whose id names "HX8320").</summary>
    public class HX8320Data : ModuleDataBase, IBusExpansion
    {
        public HX8320Data(Configuration configuration, IDeviceObject device, RackDataBase rack)
            : base(configuration, device, rack)
        {
        }

        /// <summary>Whether the slot right before the module holds a power supply (the module is fed).</summary>
        public bool VerifyPowerSupplyPosition()
        {
            var slot = RackSlot;
            if (slot < 1)
                return false;
            var before = Configuration.GetDevice(Rack.Device.MetaObject.SubObjectGuids[slot - 1]);
            return before != null && before.IsOfCategory(DeviceCategories.PowerSupplyCategoryId);
        }
    }
}
