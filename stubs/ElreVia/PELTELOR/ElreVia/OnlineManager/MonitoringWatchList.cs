// Stand-in of the host (IDE core) type MonitoringWatchList of the online manager: a plain replacement so the parts run; not the real host.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.OnlineManager
{
    /// <summary>The expressions the monitoring cycle reads, with the cache of their addresses (built on the first read after a reset).</summary>
    public class MonitoringWatchList
    {
        readonly List<IMonitoringExpression> _expressions = new List<IMonitoringExpression>();

        /// <summary>The number of times the list was rebuilt (cleared) since it was made.</summary>
        public int Rebuilds { get; private set; }

        /// <summary>Whether the cached addresses are valid.</summary>
        public bool CacheValid { get; private set; }

        public IList<IMonitoringExpression> Expressions
        {
            get { return _expressions.AsReadOnly(); }
        }

        public void ResetCache()
        {
            CacheValid = false;
        }

        public void Clear()
        {
            _expressions.Clear();
            CacheValid = false;
            Rebuilds++;
        }

        public void Add(IMonitoringExpression monexp)
        {
            _expressions.Add(monexp);
            CacheValid = false;
        }
    }
}
