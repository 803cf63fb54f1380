// Stand-in of the host (IDE core) type BPEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Breakpoints
{
    /// <summary>The breakpoint that was set, cleared or changed.</summary>
    public class BPEventArgs : EventArgs
    {
        public BPEventArgs(IBP breakpoint)
        {
            Breakpoint = breakpoint;
        }

        public IBP Breakpoint { get; }
    }
}
