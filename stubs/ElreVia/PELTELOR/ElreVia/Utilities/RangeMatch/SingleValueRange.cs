// Stand-in of the host (IDE core) type SingleValueRange<T>: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Utilities.RangeMatch
{
    /// <summary>A range holding exactly one value.</summary>
    public class SingleValueRange<T> : AbstractRange<T> where T : IComparable<T>
    {
        public SingleValueRange(T value)
        {
            Value = value;
        }

        public T Value { get; }

        public override bool Contains(T value)
        {
            return Value.CompareTo(value) == 0;
        }

        public override string ToString()
        {
            return Convert.ToString(Value);
        }
    }
}
