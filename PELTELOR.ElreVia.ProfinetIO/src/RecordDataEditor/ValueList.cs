// Written for this build: the PROFINET IO plug-in's list of values as a device description writes it ("1..4 7 9": single values and ranges, blank separated).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace PELTELOR.ElreVia.ProfinetIO.RecordDataEditor
{
    /// <summary>The next value after <paramref name="input"/> (used to expand the ranges of a value list).</summary>
    internal delegate T Increment<T>(T input);

    /// <summary>Values and ranges read from a value list attribute; an absent or blank attribute gives an empty list.</summary>
    internal class ValueList<T> where T : IComparable<T>
    {
        readonly List<KeyValuePair<T, T>> _ranges = new List<KeyValuePair<T, T>>();

        /// <summary>Reads "a..b c ..." (numbers decimal, or hexadecimal with 0x) into values of the given type code.</summary>
        public static ValueList<T> Create(object value, TypeCode typeCode)
        {
            ValueList<T> list = new ValueList<T>();
            string text = value as string;
            if (text == null && value != null)
                text = Convert.ToString(value, CultureInfo.InvariantCulture);
            if (string.IsNullOrWhiteSpace(text))
                return list;
            foreach (string item in text.Split(new[] { ' ', '\t', '\r', '\n', ';', ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int dots = item.IndexOf("..", StringComparison.Ordinal);
                T min, max;
                if (dots >= 0)
                {
                    min = Parse(item.Substring(0, dots), typeCode);
                    max = Parse(item.Substring(dots + 2), typeCode);
                }
                else
                    min = max = Parse(item, typeCode);
                if (min.CompareTo(max) > 0)
                    throw new FormatException("Range '" + item + "' ends before it starts.");
                list._ranges.Add(new KeyValuePair<T, T>(min, max));
            }
            return list;
        }

        static T Parse(string text, TypeCode typeCode)
        {
            text = text.Trim();
            object number;
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                number = Convert.ChangeType(ulong.Parse(text.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture), typeCode, CultureInfo.InvariantCulture);
            else
                number = Convert.ChangeType(text, typeCode, CultureInfo.InvariantCulture);
            return (T)number;
        }

        public bool Empty
        {
            get { return _ranges.Count == 0; }
        }

        public bool Contains(T value)
        {
            foreach (KeyValuePair<T, T> range in _ranges)
            {
                if (range.Key.CompareTo(value) <= 0 && value.CompareTo(range.Value) <= 0)
                    return true;
            }
            return false;
        }

        /// <summary>Every value of the list, in the written order, ranges expanded with <paramref name="next"/>.</summary>
        public IEnumerable<T> GetValues(Increment<T> next)
        {
            foreach (KeyValuePair<T, T> range in _ranges)
            {
                T value = range.Key;
                while (true)
                {
                    yield return value;
                    if (value.CompareTo(range.Value) >= 0)
                        break;
                    value = next(value);
                }
            }
        }

        /// <summary>True when both lists hold the same values (null counts as empty).</summary>
        public bool IsEqual(ValueList<T> other)
        {
            HashSet<T> own = new HashSet<T>(Expand(this));
            HashSet<T> theirs = other == null ? new HashSet<T>() : new HashSet<T>(Expand(other));
            return own.SetEquals(theirs);
        }

        static IEnumerable<T> Expand(ValueList<T> list)
        {
            foreach (KeyValuePair<T, T> range in list._ranges)
            {
                // Compared range by range where values cannot be counted through; the ranges a description writes are short.
                if (range.Key.CompareTo(range.Value) == 0)
                {
                    yield return range.Key;
                    continue;
                }
                decimal from = Convert.ToDecimal(range.Key, CultureInfo.InvariantCulture);
                decimal to = Convert.ToDecimal(range.Value, CultureInfo.InvariantCulture);
                for (decimal d = from; d <= to; d++)
                    yield return (T)Convert.ChangeType(d, typeof(T), CultureInfo.InvariantCulture);
            }
        }
    }
}
