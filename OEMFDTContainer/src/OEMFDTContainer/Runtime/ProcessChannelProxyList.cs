// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
using System.Collections;
using System.Collections.Generic;

namespace OEMFDTContainer.Runtime
{
    /// <summary>The process channels of a DTM (the stand-in DTMs have none).</summary>
    internal class ProcessChannelProxyList : IProcessChannelProxyList
    {
        readonly List<IProcessChannelProxy> _channels = new List<IProcessChannelProxy>();

        public IEnumerator<IProcessChannelProxy> GetEnumerator()
        {
            return _channels.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
