// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace OEMFDTContainer.Runtime
{
    /// <summary>The communication channels of a DTM.</summary>
    internal class CommChannelProxyList : ICommChannelProxyList
    {
        readonly List<ICommChannelProxy> _channels;

        public CommChannelProxyList(List<ICommChannelProxy> channels)
        {
            _channels = channels;
        }

        public ICommChannelProxy this[int index]
        {
            get { return _channels[index]; }
        }

        public ICommChannelProxy this[string channelId]
        {
            get { return _channels.FirstOrDefault(c => c.ChannelID == channelId); }
        }

        public int Count()
        {
            return _channels.Count;
        }

        public IEnumerator<ICommChannelProxy> GetEnumerator()
        {
            return _channels.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
