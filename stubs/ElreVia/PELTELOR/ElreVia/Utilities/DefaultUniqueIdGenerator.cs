// Stand-in of the host (IDE core) type DefaultUniqueIdGenerator: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>Hands out ids (from 1 up: 0 means "no id", as the test table (273) reads it) that are not used yet and remembers the used ones.</summary>
    public class DefaultUniqueIdGenerator
    {
        readonly SortedSet<long> _used = new SortedSet<long>();

        public void Reset()
        {
            _used.Clear();
        }

        /// <summary>The lowest id not used yet; marked as used if asked.</summary>
        public long GetNext(bool bMarkAsUsed)
        {
            long nId = 1;
            while (_used.Contains(nId))
                nId++;
            if (bMarkAsUsed)
                _used.Add(nId);
            return nId;
        }

        public void Use(long nId)
        {
            _used.Add(nId);
        }

        public bool IsUsed(long nId)
        {
            return _used.Contains(nId);
        }

        /// <summary>Takes over the used ids from the text StoreToString wrote.</summary>
        public void RestoreFromString(string st)
        {
            _used.Clear();
            if (string.IsNullOrEmpty(st))
                return;
            foreach (string stId in st.Split(','))
                _used.Add(long.Parse(stId, CultureInfo.InvariantCulture));
        }

        /// <summary>The used ids, separated by commas.</summary>
        public string StoreToString()
        {
            return string.Join(",", _used.Select(nId => nId.ToString(CultureInfo.InvariantCulture)));
        }
    }
}
