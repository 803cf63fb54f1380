// Stand-in of the host (IDE core) type OnlineApplication of the online manager: a plain replacement so the parts run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.OnlineManager
{
    /// <summary>
    /// The online manager's side of an online application: the expressions monitored on it. The stand-in's online
    /// applications derive from it.
    /// </summary>
    public class OnlineApplication : IDisposable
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

        /// <summary>Downloads the application's code (as the download info names it) to the controller, for an online change or in full.</summary>
        internal void DownloadInternal(bool bOnlineChange, BootProjectTransferMode transferMode, PELTELOR.ElreVia.Core.LanguageModel.IDownloadInfo dli)
        {
            if (dli == null)
                throw new ArgumentNullException("dli");
            OnDownload(dli, bOnlineChange, transferMode);
        }

        /// <summary>The controller takes the downloaded code (the stand-in's online applications remember its ids).</summary>
        protected virtual void OnDownload(PELTELOR.ElreVia.Core.LanguageModel.IDownloadInfo dli, bool bOnlineChange, BootProjectTransferMode transferMode)
        {
        }

        /// <summary>Ends the monitoring.</summary>
        public virtual void Dispose()
        {
            _monitoringHelper.Clear();
        }
    }
}
