// Missing vendor code (FDT interfaces), written for this build with only the members that part 134 uses; not the
// vendor's library.
using System.Collections.ObjectModel;

namespace Fdt
{
    /// <summary>
    /// List of FDT data items handed between frame and DTM.
    /// </summary>
    public class FdtList<T> : Collection<T>
    {
    }
}
