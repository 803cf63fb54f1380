// Missing vendor code (FDT interfaces), written for this build with only the members that part 134 uses; not the
// vendor's library.
namespace Fdt.Frame
{
    /// <summary>
    /// The parent nodes of a DTM in the frame's topology.
    /// </summary>
    public class ParentTopologyNodes
    {
    }
}
