// Stand-in of the host (IDE core) type OnlineDevice of the online manager: a plain replacement so the parts run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.OnlineManager
{
    /// <summary>
    /// The online manager's side of an online device: the expressions monitored on it. The stand-in's online
    /// devices derive from it.
    /// </summary>
    public class OnlineDevice : IDisposable
    {
        // Internal, not private: the stand-in's online objects derive from this class, and the field is read by name from them.
        internal readonly MonitoringHelper _monitoringHelper = new MonitoringHelper();

        /// <summary>The watch list the monitoring cycle reads.</summary>
        public MonitoringWatchList WatchList
        {
            get { return _monitoringHelper.WatchList; }
        }

        /// <summary>The values the controller reports as forced.</summary>
        public ForceList ForceList
        {
            get { return _monitoringHelper.ForceList; }
        }

        public void AddMonitoringExpression(IMonitoringExpression monexp)
        {
            _monitoringHelper.Add(monexp);
        }

        public void RemoveMonitoringExpression(IMonitoringExpression monexp)
        {
            _monitoringHelper.Remove(monexp);
        }

        /// <summary>Brings the watch list up to the registered expressions; true when it was rebuilt.</summary>
        public bool UpdateWatchList()
        {
            return _monitoringHelper.UpdateWatchList();
        }

        /// <summary>Ends the monitoring.</summary>
        public virtual void Dispose()
        {
            _monitoringHelper.Clear();
        }
    }
}
