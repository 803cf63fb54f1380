// Stand-in of the host (IDE core) type AbstractRange<T>: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Utilities.RangeMatch
{
    /// <summary>A set of values of an ordered type that a value can be tested against.</summary>
    public abstract class AbstractRange<T> where T : IComparable<T>
    {
        /// <summary>Whether the value lies in this range.</summary>
        public abstract bool Contains(T value);
    }
}
