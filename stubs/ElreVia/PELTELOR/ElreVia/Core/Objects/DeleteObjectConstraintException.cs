// Stand-in of the host (IDE core) type DeleteObjectConstraintException: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>An object may not be removed (a constraint of the object or its parent refuses it).</summary>
    public class DeleteObjectConstraintException : ObjectManagerException
    {
        public DeleteObjectConstraintException(string stMessage)
            : base(stMessage)
        {
        }
    }
}
