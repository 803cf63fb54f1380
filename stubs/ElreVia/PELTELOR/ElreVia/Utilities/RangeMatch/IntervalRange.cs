// Stand-in of the host (IDE core) type IntervalRange<T>: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Utilities.RangeMatch
{
    /// <summary>The closed interval [Lower, Upper].</summary>
    public class IntervalRange<T> : AbstractRange<T> where T : IComparable<T>
    {
        public IntervalRange(T lower, T upper)
        {
            Lower = lower;
            Upper = upper;
        }

        public T Lower { get; }

        public T Upper { get; }

        public override bool Contains(T value)
        {
            return Lower.CompareTo(value) <= 0 && Upper.CompareTo(value) >= 0;
        }

        public override string ToString()
        {
            return "[" + Convert.ToString(Lower) + ", " + Convert.ToString(Upper) + "]";
        }
    }
}
