// Stand-in of the host (IDE core) type AddObjectConstraintException: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>An object may not be added where it was asked (a constraint of the parent or the object refuses it).</summary>
    public class AddObjectConstraintException : ObjectManagerException
    {
        public AddObjectConstraintException(string stMessage)
            : base(stMessage)
        {
        }
    }
}
