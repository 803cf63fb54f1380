/*
 * Splits an identifier string into a 12-character prefix, an 8-character revision starting at
 * index 12, and a suffix from index 20 onward, and stores a Version with them. Equality and
 * hashing use only the prefix and suffix, ignoring case. The ordering operators also require those
 * parts to match, then compare versions, and only on a tie compare revisions or check against the
 * fixed newest identifier.
 */
using System;

namespace PelreLin.FenlaRex.Core.Utilities
{
    internal class EtherCATId
    {
        private const int REVISION_START_INDEX = 12;
        private const int REVISION_LENGTH = 8;
        private const string R1EC8124_NEWEST_ID = "1DD_0000812400100001";

        public string Id { get; }
        public string PreId { get; }
        public string SufferId { get; }
        public Version Version { get; }
        public string Revision { get; }

        /// <summary>
        /// The id must be at least 20 characters long, or Substring throws; an id of exactly 20
        /// characters gives an empty suffix.
        /// </summary>
        public EtherCATId(string id, Version version)
        {
            this.Id = id;
            this.PreId = id.Substring(0, REVISION_START_INDEX);
            this.SufferId = id.Substring(20, id.Length - REVISION_START_INDEX - REVISION_LENGTH);
            this.Version = version;

            Revision = id.Substring(REVISION_START_INDEX, REVISION_LENGTH);
        }

        public static bool operator <(EtherCATId compareId, EtherCATId comparedId)
        {
            if (ReferenceEquals(compareId, null) ||
              ReferenceEquals(comparedId, null))
            {
                return false;
            }

            if (string.Compare(compareId.PreId, comparedId.PreId, StringComparison.OrdinalIgnoreCase) != 0)
            {
                return false;
            }

            if (string.Compare(compareId.SufferId, comparedId.SufferId, StringComparison.OrdinalIgnoreCase) != 0)
            {
                return false;
            }

            // A null Version on the left gives -1, so that side counts as smaller. A null Version
            // only on the right makes CompareTo return a positive value, so the result is false.
            var result = compareId.Version?.CompareTo(comparedId.Version) ?? -1;
            if (result < 0)
            {
                return true;
            }
            else if (result > 0)
            {
                return false;
            }

            // With equal versions, an id whose prefix matches the constant's first 12 characters
            // counts as smaller unless it is exactly the constant, whatever the right side's
            // revision.
            if (compareId.PreId == R1EC8124_NEWEST_ID.Substring(0, REVISION_START_INDEX))
            {
                return compareId.Id != R1EC8124_NEWEST_ID;
            }
            else
            {
                // Revisions compare as text, ignoring case, so "00100001" < "00100002".
                return string.Compare(compareId.Revision, comparedId.Revision, StringComparison.OrdinalIgnoreCase) < 0;
            }
        }

        /// <summary>
        /// Because the arguments are swapped, &gt; is also false when either side is null or the
        /// prefixes or suffixes differ.
        /// </summary>
        public static bool operator >(EtherCATId compareId, EtherCATId comparedId) => comparedId < compareId;

        public static bool operator ==(EtherCATId compareId, EtherCATId comparedId)
        {
            // Even two null references give false here, so != returns true for them.
            if (ReferenceEquals(compareId, null) ||
              ReferenceEquals(comparedId, null))
            {
                return false;
            }

            // Revision and Version are not compared, so ids that differ only in revision or
            // version are equal.
            var compareResult = string.Compare(compareId.PreId, comparedId.PreId, StringComparison.OrdinalIgnoreCase);

            var compareResult2 = string.Compare(compareId.SufferId, comparedId.SufferId, StringComparison.OrdinalIgnoreCase);

            if (compareResult == 0 && compareResult2 == 0)
            {
                return true;
            }

            return false;
        }

        public static bool operator !=(EtherCATId compareId, EtherCATId comparedId)
        {
            return !(compareId == comparedId);
        }

        public override bool Equals(object obj)
        {
            var item = obj as EtherCATId;
            if (ReferenceEquals(item, null)) return false;
            return this == item;  // reusing our equality operator
        }

        public override int GetHashCode()
        {
            // Hashes the same two parts that == compares, ignoring case, so ids that are equal get
            // the same hash.
            return StringComparer.OrdinalIgnoreCase.GetHashCode(this.PreId + this.SufferId);
        }
    }
}
