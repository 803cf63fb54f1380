// Stand-in of the host (IDE core) type LStack: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>The host's stack class: a plain stack (ToArray lists the top first).</summary>
    public class LStack<T> : Stack<T>
    {
    }
}
