// Missing vendor code (FDT interfaces), written for this build with only the members that part 134 uses; not the
// vendor's library.
namespace Fdt.Communication
{
    /// <summary>
    /// How the addresses of child devices are to be set.
    /// </summary>
    public enum SetDeviceAddressMethod
    {
    }
}
