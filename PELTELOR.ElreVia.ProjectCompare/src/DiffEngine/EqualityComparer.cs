// Part 185's own code that was not shipped, written for this build: the equality rule the diff engine compares items by.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>
    /// A caller's item comparer together with what the comparison ignores, as one equality rule (also usable where
    /// an IEqualityComparer of objects is asked for). Two nulls are equal; a null and an item are not.
    /// </summary>
    internal class EqualityComparer : IEqualityComparer<object>
    {
        readonly IDiffComparer _diffComparer;
        readonly bool _bIgnoreWhitespace;
        readonly bool _bIgnoreComments;
        readonly bool _bIgnoreProperties;

        internal EqualityComparer(IDiffComparer diffComparer, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
        {
            if (diffComparer == null)
                throw new ArgumentNullException("diffComparer");
            _diffComparer = diffComparer;
            _bIgnoreWhitespace = bIgnoreWhitespace;
            _bIgnoreComments = bIgnoreComments;
            _bIgnoreProperties = bIgnoreProperties;
        }

        internal EqualityComparer(IDiffComparer diffComparer, DiffFlags flags)
            : this(diffComparer, (flags & DiffFlags.IgnoreWhitespace) != 0, (flags & DiffFlags.IgnoreComments) != 0, (flags & DiffFlags.IgnoreProperties) != 0)
        {
        }

        public new bool Equals(object leftItem, object rightItem)
        {
            if (leftItem == null || rightItem == null)
                return leftItem == null && rightItem == null;
            return _diffComparer.Equals(leftItem, rightItem, _bIgnoreWhitespace, _bIgnoreComments, _bIgnoreProperties);
        }

        public int GetHashCode(object item)
        {
            return item == null ? 0 : _diffComparer.GetHashCode(item, _bIgnoreWhitespace, _bIgnoreComments, _bIgnoreProperties);
        }
    }
}
