// Stand-in of the host (IDE core) type ObjectAlreadyInUseException: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>Thrown when an object is asked for to be changed while someone else is changing it.</summary>
    public class ObjectAlreadyInUseException : Exception
    {
        public ObjectAlreadyInUseException(string stMessage)
            : base(stMessage)
        {
        }
    }
}
