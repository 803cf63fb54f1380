// Stand-in of the host (IDE core) type MultiDimensionalArraysNotSupportedException: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>An archive writer was given an array of more than one dimension.</summary>
    public class MultiDimensionalArraysNotSupportedException : NotSupportedException
    {
        public MultiDimensionalArraysNotSupportedException()
            : base("Arrays of more than one dimension can't be stored.")
        {
        }
    }
}
