// Part 185's own code that was not shipped, written for this build: the conflict formatter the diff engine creates.
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>
    /// Writes a conflicting range of a three-way merge as: left header, left items, base header, base items, right
    /// header, right items, footer. With bOmitEmptySections, the header of a section without items is left out.
    /// </summary>
    internal class SimpleConflictFormatter
    {
        readonly object _leftHeader;
        readonly object _baseHeader;
        readonly object _rightHeader;
        readonly object _footer;
        readonly bool _bOmitEmptySections;

        internal SimpleConflictFormatter(object leftHeader, object baseHeader, object rightHeader, object footer, bool bOmitEmptySections)
        {
            _leftHeader = leftHeader;
            _baseHeader = baseHeader;
            _rightHeader = rightHeader;
            _footer = footer;
            _bOmitEmptySections = bOmitEmptySections;
        }

        internal IEnumerable<object> Format(IEnumerable<object> leftItems, IEnumerable<object> baseItems, IEnumerable<object> rightItems)
        {
            var result = new List<object>();
            AddSection(result, _leftHeader, leftItems);
            AddSection(result, _baseHeader, baseItems);
            AddSection(result, _rightHeader, rightItems);
            result.Add(_footer);
            return result;
        }

        void AddSection(List<object> result, object header, IEnumerable<object> items)
        {
            List<object> sectionItems = (items ?? Enumerable.Empty<object>()).ToList();
            if (sectionItems.Count > 0 || !_bOmitEmptySections)
                result.Add(header);
            result.AddRange(sectionItems);
        }
    }
}
