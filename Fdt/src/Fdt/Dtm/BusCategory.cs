// Missing vendor code (FDT interfaces), written for this build with only the members that part 134 uses; not the
// vendor's library.
namespace Fdt.Dtm
{
    /// <summary>
    /// Fieldbus protocol a device type is asked for.
    /// </summary>
    public enum BusCategory
    {
    }
}
