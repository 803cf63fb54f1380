// Stand-in of the host (IDE core) type ObjectAddedEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>An object was added: what it was pasted from, if it was pasted.</summary>
    public class ObjectAddedEventArgs : ObjectEventArgs
    {
        public ObjectAddedEventArgs(int nProjectHandle, Guid objectGuid, IPastedObject pastedObject)
            : base(nProjectHandle, objectGuid)
        {
            PastedObject = pastedObject;
        }

        /// <summary>What the object was pasted from; null when it was not pasted.</summary>
        public IPastedObject PastedObject { get; }
    }
}
