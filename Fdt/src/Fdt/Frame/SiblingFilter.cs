// Missing vendor code (FDT interfaces), written for this build with only the members that part 134 uses; not the
// vendor's library.
namespace Fdt.Frame
{
    /// <summary>
    /// Selects which sibling nodes of a DTM the topology returns.
    /// </summary>
    public enum SiblingFilter
    {
    }
}
