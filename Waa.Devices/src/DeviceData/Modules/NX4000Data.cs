// Missing vendor code (Waa.Devices.DeviceData.Modules), written for this build from its callers (166's
// project-constraints verifier); not the vendor's own file. Compiled into 166_Hadron.
using PELTELOR.ElreVia.DeviceObject;
using Waa.Devices.DeviceData.DevicesBase;

namespace Waa.Devices.DeviceData.Modules
{
    /// <summary>The NX4000 bus expansion module (a device whose id names "NX4000").</summary>
    public class NX4000Data : ModuleDataBase, IBusExpansion
    {
        public NX4000Data(Configuration configuration, IDeviceObject device, RackDataBase rack)
            : base(configuration, device, rack)
        {
        }
    }
}
