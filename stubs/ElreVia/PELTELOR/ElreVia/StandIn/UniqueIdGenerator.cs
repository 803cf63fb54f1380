// Stand-in of the host (IDE core) type UniqueIdGenerator: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>Ids of the elements inside an object: the ids used, the next one is the highest used plus one (from 1).</summary>
    internal class UniqueIdGenerator : IUniqueIdGenerator
    {
        readonly HashSet<long> _used = new HashSet<long>();

        public void Reset()
        {
            _used.Clear();
        }

        public long GetNext(bool bMarkAsUsed)
        {
            long nId = _used.Count == 0 ? 1 : _used.Max() + 1;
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

        /// <summary>The used ids as text, separated by commas.</summary>
        public void RestoreFromString(string st)
        {
            _used.Clear();
            foreach (string stId in (st ?? string.Empty).Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries))
                _used.Add(long.Parse(stId, CultureInfo.InvariantCulture));
        }

        public string StoreToString()
        {
            return string.Join(",", _used.OrderBy(n => n).Select(n => n.ToString(CultureInfo.InvariantCulture)));
        }
    }
}
