// Stand-in of the host (IDE core) type LQueue: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>The host's queue class: a plain queue.</summary>
    public class LQueue<T> : Queue<T>
    {
        public LQueue()
        {
        }

        public LQueue(IEnumerable<T> collection)
            : base(collection)
        {
        }
    }
}
