// Missing vendor code (FDT interfaces), written for this build with only the members that part 134 uses; not the
// vendor's library.
namespace Fdt.Communication
{
    /// <summary>
    /// Identification data of a device type on a bus.
    /// </summary>
    public class DeviceIdentInfo
    {
    }
}
