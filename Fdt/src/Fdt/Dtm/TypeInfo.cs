// Missing vendor code (FDT interfaces), written for this build with only the members that part 134 uses; not the
// vendor's library.
namespace Fdt.Dtm
{
    /// <summary>
    /// The type of a DTM (what the frame can instantiate).
    /// </summary>
    public class TypeInfo
    {
    }
}
