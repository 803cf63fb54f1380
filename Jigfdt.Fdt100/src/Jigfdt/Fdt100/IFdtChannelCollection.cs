// Missing vendor code (FDT 1.2 interfaces), written for this build with only the members the callers use; not the vendor library.
using System.Collections;

namespace Jigfdt.Fdt100
{
    /// <summary>The channels of a DTM (each an <see cref="IFdtChannel"/>).</summary>
    public interface IFdtChannelCollection : IEnumerable
    {
        int Count { get; }
    }
}
