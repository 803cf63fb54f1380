// Missing vendor code (ALDARIO.Combivis.Utilities), written for part 086: creates device summaries.
using PELTELOR.ElreVia.DeviceObject;

namespace ALDARIO.Combivis.Utilities
{
    /// <summary>Creates the summary of an ALDARIO device (part 086, ALDARIODeviceObjectInfoFactory).</summary>
    public interface IKEBDeviceObjectInfoFactory
    {
        IKEBDeviceObjectInfo Create(IDeviceObject aldarioDevice);
    }
}
