// Missing vendor code (CodeBase.Mappings), written for this build from its callers (013's overlap and max-range verifiers, 071's
// outstation mapping); not the vendor's own file. Compiled into 013_CodeBase.
using System;
using System.Collections.Generic;

namespace CodeBase.Mappings
{
    /// <summary>
    /// The range a mapping takes: from <see cref="Index"/>, <see cref="Size"/> entries, within the groups
    /// <see cref="Grouping"/>; <see cref="GroupOverlapping"/> names the groups it may overlap with.
    /// Ranges compare by their start index.
    /// </summary>
    public class MapRange : IComparable<MapRange>
    {
        public IEnumerable<int> Grouping { get; set; } = new int[0];

        public IEnumerable<int> GroupOverlapping { get; set; }

        public int Index { get; set; }

        public int Size { get; set; }

        /// <summary>The text that names the range in messages.</summary>
        public string Range { get; set; }

        /// <summary>The row of the mapping in its list.</summary>
        public int RowOffset { get; set; }

        public int CompareTo(MapRange other)
        {
            return other == null ? 1 : Index.CompareTo(other.Index);
        }
    }
}
