// Missing vendor code (FDT interfaces), written for this build with only the members the callers use; not the vendor library.
namespace Fdt.Dtm
{
    /// <summary>The type of a DTM for a module of a device.</summary>
    public class ModuleTypeInfo : TypeInfo
    {
    }
}
