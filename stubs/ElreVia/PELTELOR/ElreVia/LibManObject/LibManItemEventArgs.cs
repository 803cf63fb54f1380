// Stand-in of the host (IDE core) type LibManItemEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>Names the library reference an event of the library manager is about.</summary>
    public class LibManItemEventArgs : EventArgs
    {
        public LibManItemEventArgs(ILibManItem item)
        {
            Item = item;
        }

        public ILibManItem Item { get; }
    }
}
