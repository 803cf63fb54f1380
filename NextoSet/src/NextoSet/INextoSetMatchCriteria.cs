// Missing vendor code (NextoSet contracts), written for this build with only the members that parts 018, 200 and 201
// use; not the vendor's own library.
using PELTELOR.ElreVia.Core.Device;

namespace NextoSet
{
    /// <summary>Recognises the devices of a set by their role.</summary>
    public interface INextoSetMatchCriteria
    {
        bool IsTargetDevice(IDeviceIdentification deviceIdentification);

        bool IsBusDevice(IDeviceIdentification deviceIdentification);

        bool IsCpuDevice(IDeviceIdentification deviceIdentification);

        bool IsModuleDevice(IDeviceIdentification deviceIdentification);
    }
}
