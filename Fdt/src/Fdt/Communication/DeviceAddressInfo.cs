// Missing vendor code (FDT interfaces), written for this build with only the members that part 134 uses; not the
// vendor's library.
namespace Fdt.Communication
{
    /// <summary>
    /// The bus address of a child device.
    /// </summary>
    public class DeviceAddressInfo
    {
    }
}
