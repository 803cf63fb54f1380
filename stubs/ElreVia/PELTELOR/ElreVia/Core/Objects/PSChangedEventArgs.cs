// Stand-in of the host (IDE core) type PSChangedEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class PSChangedEventArgs : EventArgs
    {
        public PSChangedEventArgs(IPSChange[] changes)
        {
            Changes = changes;
        }

        public IPSChange[] Changes { get; }
    }
}
