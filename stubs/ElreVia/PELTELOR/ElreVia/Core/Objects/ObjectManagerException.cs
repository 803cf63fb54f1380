// Stand-in of the host (IDE core) type ObjectManagerException: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>An object of a project could not be read, changed or found by the object manager.</summary>
    public class ObjectManagerException : Exception
    {
        public ObjectManagerException(string stMessage)
            : base(stMessage)
        {
        }

        public ObjectManagerException(string stMessage, Exception innerException)
            : base(stMessage, innerException)
        {
        }
    }
}
