// Stand-in of the host (IDE core) type NonZeroLowerBoundNotSupportedException: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>An archive writer was given an array that does not start at index 0.</summary>
    public class NonZeroLowerBoundNotSupportedException : NotSupportedException
    {
        public NonZeroLowerBoundNotSupportedException()
            : base("Arrays that don't start at index 0 can't be stored.")
        {
        }
    }
}
