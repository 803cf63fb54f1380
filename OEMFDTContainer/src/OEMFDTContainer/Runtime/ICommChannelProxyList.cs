// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
using System.Collections.Generic;

namespace OEMFDTContainer.Runtime
{
    /// <summary>The communication channels of a DTM (by position or id).</summary>
    public interface ICommChannelProxyList : IEnumerable<ICommChannelProxy>
    {
        ICommChannelProxy this[int index] { get; }

        ICommChannelProxy this[string channelId] { get; }

        int Count();
    }
}
