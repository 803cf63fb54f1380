// Stand-in of the host (IDE core) type IAddressAssignmentStrategy3: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>How a device assigns I/O addresses, able to redo the assignment when manual addresses come or go.</summary>
    public interface IAddressAssignmentStrategy3
    {
        /// <summary>Reassigns the addresses of the devices where needed; true when it did.</summary>
        bool UpdateAddresses(LList<IIoProvider> devices, bool bManualAddressesNow, bool bManualAddressesBefore);
    }
}
