// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
using System.Collections.Generic;

namespace OEMFDTContainer.Runtime
{
    /// <summary>The process channels of a DTM.</summary>
    public interface IProcessChannelProxyList : IEnumerable<IProcessChannelProxy>
    {
    }
}
