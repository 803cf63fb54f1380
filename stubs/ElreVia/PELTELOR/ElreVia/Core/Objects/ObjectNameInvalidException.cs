// Stand-in of the host (IDE core) type ObjectNameInvalidException: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>A name is not a valid name for the object.</summary>
    public class ObjectNameInvalidException : ObjectManagerException
    {
        public ObjectNameInvalidException(string stMessage)
            : base(stMessage)
        {
        }
    }
}
