// Stand-in of the host (IDE core) type MultiIntervalRange<T>: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Linq;

namespace PELTELOR.ElreVia.Utilities.RangeMatch
{
    /// <summary>The union of several intervals.</summary>
    public class MultiIntervalRange<T> : AbstractRange<T> where T : IComparable<T>
    {
        readonly IntervalRange<T>[] _intervals;

        public MultiIntervalRange(params IntervalRange<T>[] intervals)
        {
            _intervals = intervals;
        }

        public override bool Contains(T value)
        {
            return _intervals.Any(i => i.Contains(value));
        }

        public override string ToString()
        {
            return string.Join(" ∪ ", _intervals.Select(i => i.ToString()));
        }
    }
}
