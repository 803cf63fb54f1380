// Stand-in of the host (IDE core) type IVarAdapter2: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A variable adapter that names the devices it holds by default.</summary>
    public interface IVarAdapter2 : IVarAdapter
    {
        /// <summary>The device put at the position by default, or null when there is none.</summary>
        IDeviceIdentification GetDefaultDevice(int nIndex);
    }
}
