// Missing vendor code (FDT interfaces), written for this build with only the members the callers use; not the vendor library.
namespace Fdt.Dtm
{
    /// <summary>The type of a DTM for a device.</summary>
    public class DeviceTypeInfo : TypeInfo
    {
    }
}
