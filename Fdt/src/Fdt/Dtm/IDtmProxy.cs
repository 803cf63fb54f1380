// Missing vendor code (FDT interfaces), written for this build with only the members that part 134 uses; not the
// vendor's library.
namespace Fdt.Dtm
{
    /// <summary>
    /// Another DTM of the topology, as the frame hands it out.
    /// </summary>
    public interface IDtmProxy
    {
    }
}
