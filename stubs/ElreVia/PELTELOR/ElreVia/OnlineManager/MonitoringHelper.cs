// Stand-in of the host (IDE core) type MonitoringHelper of the online manager: a plain replacement so the parts run; not the real host.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.OnlineManager
{
    /// <summary>
    /// The monitoring of an online application or device: the expressions registered for monitoring, the watch list
    /// the monitoring cycle reads (rebuilt from them) and the list of forced values the controller reported.
    /// </summary>
    internal class MonitoringHelper
    {
        readonly List<IMonitoringExpression> _expressions = new List<IMonitoringExpression>();
        readonly ForceList _forceList = new ForceList();
        readonly MonitoringWatchList _watchList = new MonitoringWatchList();

        internal MonitoringWatchList WatchList
        {
            get { return _watchList; }
        }

        internal ForceList ForceList
        {
            get { return _forceList; }
        }

        /// <summary>Registers the expression; it is flagged forced when its variable's address is forced.</summary>
        internal void Add(IMonitoringExpression monexp)
        {
            _expressions.Add(monexp);
            if (monexp.VarRef != null && _forceList.GetForceItem(monexp.VarRef.AddressInfo) != null)
                monexp.Forced = true;
        }

        internal void Remove(IMonitoringExpression monexp)
        {
            _expressions.Remove(monexp);
        }

        /// <summary>Rebuilds the watch list from the registered expressions (each time: the list has no change tracking); true.</summary>
        internal bool UpdateWatchList()
        {
            _watchList.ResetCache();
            _watchList.Clear();
            foreach (IMonitoringExpression monexp in _expressions)
                _watchList.Add(monexp);
            return true;
        }

        internal void Clear()
        {
            _expressions.Clear();
            _watchList.Clear();
        }
    }
}
