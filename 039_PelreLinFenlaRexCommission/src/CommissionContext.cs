/*
 * Tracks controller requests that are still waiting for an answer and reports them as errors once
 * they have been pending longer than one second. The constructor resolves the commissioning object
 * and builds the app state watcher, and Initialize must then be called to hook its login and
 * logout events. After a login, a housekeeping thread starts only when the watched application is
 * hidden. It polls a locked snapshot of the pending requests every 50 ms, counts the timed-out
 * ones, and removes or cleans them up. Logout and Dispose stop the thread by setting a flag and
 * joining it.
 */
using PelreLin.FenlaRex.Sdk.Online;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Globalization;

namespace PelreLin.FenlaRex.Commission
{
   internal class CommissionContext : Context, ICommissionContext
    {
        #region Protected Fields
        protected AppStateWatcher _appWatcher;
        #endregion
        #region Private Fields
        /// <summary>
        /// The <see cref="_disposed" /> is to check whether this has been disposed.
        /// </summary>
        private bool _disposed = false;

        /// <summary>
        /// Injected manager; when null, the CommissioningObjMgr property fills it lazily from
        /// APEnvironment.
        /// </summary>
        protected ICommissioningObjectManager commissioningObjMgr = null;

        private Thread _houseKeepingThread;

        /// <summary>
        /// Defines whether the housekeeping thread needs to be stopped
        /// </summary>
        private bool _bStopHouseKeeping;

        /// <summary>
        /// Indicates number of error objects
        /// </summary>
        private int _errorObjectCount;

        /// <summary>
        /// A lock parameter is used to synchronize access to pendingObjects
        /// </summary>
        private readonly object _syncObject = new object();
        #endregion
        /// <summary>
        /// One outstanding request, keyed in _pendingObjects by a fresh Guid per AddPendingObject
        /// call.
        /// </summary>
        internal class PendingObject
        {
            public PendingObject(string operation, ManualResetEvent evetObj, IOnlineVarRef onlineVarRef, Action cleanAct = null, Action autoCleanAct = null)
            {
                // The one-second timeout used by ErrorInfo and HouseKeeping is measured from this
                // creation time.
                TimeStamp = DateTime.Now;
                EventObject = evetObj;
                OnlineVarRef = onlineVarRef;
                Operation = operation;
                CleanAction = cleanAct;
                AutoCleanAction = autoCleanAct;
            }

            public DateTime TimeStamp { get; private set; }

            public ManualResetEvent EventObject { get; private set; }

            public IOnlineVarRef OnlineVarRef { get; private set; }

            public string Operation { get; private set; }

            public Action CleanAction { get; private set; }

            public Action AutoCleanAction { get; private set; }

            /// <summary>
            /// Auto-clean entries are disposed and removed by housekeeping as soon as they time
            /// out; the others stay until ClearError is requested.
            /// </summary>
            public bool AutoClean => AutoCleanAction != null;
        }

        private readonly Dictionary<Guid, PendingObject> _pendingObjects = new Dictionary<Guid, PendingObject>();
        
        public CommissionContext(int projectHandle, Guid appGuid, Guid objectGuid, IObjectManager objectMgr = null, IOnlineManager onlineMgr = null, ILanguageModelManager languageModelMgr = null, ICompilerVersionManager6 compilerVersionMgr = null, ICommissioningObjectManager commObjMgr = null)
            : base(objectMgr, onlineMgr, languageModelMgr,compilerVersionMgr)
        {
            commissioningObjMgr = commObjMgr;
            // Goes through the property so a null commObjMgr falls back to the global manager; a
            // null result later makes IsError true.
            this.CommissioningObject = CommissioningObjMgr.GetCommissioningObject(objectGuid, appGuid);
            this._appWatcher = new AppStateWatcher(this.ObjectMgr.GetObjectToRead(projectHandle, objectGuid).Object as IDeviceObject);
        }
        public virtual void Initialize()
        {
            // Without this call no login event arrives, so housekeeping never starts.
            this.SubscribeEvents();
        }
        public IAppStateWatcher AppWatcher
        {
            get { return _appWatcher; }
        }

        public ICommissioningObject CommissioningObject { get; private set; }

        

        public string CommissionObjectInstanceName
        {
            get
            {
                var commissionObject = this.CommissioningObject;
                // An unresolved commissioning object yields an empty name instead of a bare
                // prefix.
                if (commissionObject == null)
                    return string.Empty;
                return string.Format(CultureInfo.InvariantCulture, "{0}.{1}", "_delta_comm_dd9bf0fc_de86_4192_846a_f36c2b551e65",
                    commissionObject.InstanceName);
            }
        }
        public virtual bool IsError
        {
            get
            {
                // True while the last housekeeping pass saw timed-out requests, or permanently
                // when the commissioning object could not be resolved.
                return _errorObjectCount > 0 || this.CommissioningObject == null;
            }
        }

        public virtual IList<string> ErrorInfo
        {
            get
            {
                List<string> errors = new List<string>();

                if (this.CommissioningObject == null)
                    errors.Add(Resources.FATAL_ERROR_INIT_FAILED);

                lock (_syncObject)
                {
                    var copyRequests = new Dictionary<Guid, PendingObject>(_pendingObjects);
                    var now = DateTime.Now;

                    var timeoutItems = copyRequests
                        .Where((req) => (now - req.Value.TimeStamp) > new TimeSpan(0, 0, 1))
                        .OrderBy((kv) => kv.Value.TimeStamp);
                    

                    foreach (var item in timeoutItems)
                    {
                        string info = string.Format(CultureInfo.InvariantCulture, Resources.CALIBRATION_FAILED_OPERATION, _pendingObjects[item.Key].Operation);
                        // Only drops a message equal to the one just added, so with timed-out
                        // operations A, A, B ordered by time the list gets two entries, but A, B,
                        // A keeps all three.
                        if (errors.Any() && errors[errors.Count - 1].Equals(info, StringComparison.InvariantCulture))
                            continue;
                        errors.Add(info);
                    }
                }
                return errors;
            }
        }

        /// <summary>
        /// Base defaults; derived contexts override these.
        /// </summary>
        public virtual bool Started { get { return false; } }

        public virtual bool IsCommandInProgress { get { return false; } }

        /// <summary>
        /// Consumed by the housekeeping loop, which clears the timed-out requests on its next pass
        /// and resets the flag; it has no effect while no housekeeping thread runs.
        /// </summary>
        public bool ClearTimeoutedRequests { get; set; }

        public virtual void ClearError()
        {
            ClearTimeoutedRequests = true;
        }

        /// <summary>
        /// acceptAct becomes CleanAction, used only on an explicit clear, and rejectAct becomes
        /// AutoCleanAction, whose presence makes the entry auto-clean on timeout.
        /// </summary>
        protected void AddPendingObject(string operation, ManualResetEvent eventObj, IOnlineVarRef varRef, Action  acceptAct = null, Action rejectAct = null)
        {
            lock (_syncObject)
            {
                _pendingObjects.Add(Guid.NewGuid(), new PendingObject(operation, eventObj, varRef, acceptAct, rejectAct));
            }
        }

        protected virtual void OnBeforeLogout(object sender, EventArgs e)
        {
        }

        protected virtual void OnAfterLogout(object sender, EventArgs e)
        {
            this.StopHouseKeeping();
        }

        protected virtual void OnAfterLogin(object sender, EventArgs e)
        {
            // Housekeeping runs only for hidden applications; for others, pending requests are
            // never timed out, cleaned or counted.
            if (IsHiddenApplication())
                this.StartHouseKeeping();
        }
		protected bool IsHiddenApplication()
        {
            return CommissioningHelper.IsHiddenApplicationObject(ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, AppWatcher.GetAppGuid()));
        }
        private void SubscribeEvents()
        {
            if (this._appWatcher != null)
            {
                this._appWatcher.AfterLogin += OnAfterLogin;
                this._appWatcher.AfterLogout += OnAfterLogout;
                this._appWatcher.BeforeLogout += OnBeforeLogout;

            }
        }
        private void UnsubscribeEvents()
        {
            if (this._appWatcher != null)
            {
                this._appWatcher.AfterLogin -= OnAfterLogin;
                this._appWatcher.AfterLogout -= OnAfterLogout;
                this._appWatcher.BeforeLogout -= OnBeforeLogout;
            }
        }


        private void StopHouseKeeping()
        {
            // Join waits until the loop sees this flag, up to one 50 ms sleep plus the current
            // pass; the flag is reset afterwards so a later start is not stopped at once.
            this._bStopHouseKeeping = true;

            if (this._houseKeepingThread != null)
            {
                this._houseKeepingThread.Join();
                this._houseKeepingThread = null;
                this._bStopHouseKeeping = false;
            }
        }

        private void StartHouseKeeping()
        {
            this._bStopHouseKeeping = false;

            // A new thread is created per login; the previous reference is replaced.
            this._houseKeepingThread = new Thread(HouseKeeping);
            this._houseKeepingThread.Start();
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this._disposed)
            {
                if (disposing)
                {
                    this.UnsubscribeEvents();
                    // Events are removed first so a login during disposal cannot start a new
                    // thread after this join.
                    this.StopHouseKeeping();

                    lock (_syncObject)
                    {
                        this._pendingObjects.Clear();
                    }
                }
                this._disposed = true;
            }
        }

        public void Dispose() 
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void FireStatusChangedEvent(CommissionStatus status)
        {

        }

        private void HouseKeeping()
        {
            // Starts true so the first pass that finds timeouts reports CommunicationError once;
            // it is re-armed only after a clear, so a steady error is not reported again every 50
            // ms.
            bool fireStatusChangeEvent = true;

            while (!this._disposed && !this._bStopHouseKeeping)
            {
                IDictionary<Guid, PendingObject> copyObjects = null;
                lock (_syncObject)
                {
                    copyObjects = new Dictionary<Guid, PendingObject>(_pendingObjects);
                }

                // Entries whose wait handle was already closed elsewhere are abandoned; this lazy
                // query is evaluated inside the lock below.
                var removeAbandonedObjectKeys = copyObjects
                    .Where((req) => (req.Value.EventObject != null) && req.Value.EventObject.SafeWaitHandle.IsClosed)
                    .Select((req) => req.Key);

                // Abandoned entries are still counted here if older than one second, so they add
                // to _errorObjectCount for this pass.
                IEnumerable<KeyValuePair<Guid, PendingObject>> targetObjects = copyObjects.Where((req) => (DateTime.Now > (req.Value.TimeStamp) + new TimeSpan(0, 0, 1)));

                Dictionary<Guid, PendingObject> timeoutObjects = new Dictionary<Guid, PendingObject>();
                foreach (var pair in targetObjects)
                {
                    timeoutObjects.Add(pair.Key, pair.Value);
                }

                lock (_syncObject)
                {
                    this._errorObjectCount = timeoutObjects.Count();

                    foreach (Guid key in removeAbandonedObjectKeys)
                    {
                        this._pendingObjects.Remove(key);
                    }

                    // Callbacks and FireStatusChangedEvent in both branches run while _syncObject
                    // is held, so code they call that takes the same lock from another thread
                    // waits until they return.
                    if (this.ClearTimeoutedRequests)
                    {
                        this.ClearTimeoutReq(timeoutObjects);
                        fireStatusChangeEvent = true;
                    }
                    else
                    {
                        this.RemoveAutoCleanObjs(timeoutObjects);
                    }
                }

                if ((this._errorObjectCount > 0) & fireStatusChangeEvent)
                {
                    this.FireStatusChangedEvent(new CommissionStatus { CommunicationError = true });
                    fireStatusChangeEvent = false;
                }
                Thread.Sleep(50);
            }
        }

        private void RemoveAutoCleanObjs(IDictionary<Guid, PendingObject> timeoutObjs)
        {
            foreach (var pair in timeoutObjs.Where(obj => obj.Value.AutoClean))
            {
                // The snapshot may hold keys removed since it was taken, such as abandoned entries
                // dropped just above.
                if (this._pendingObjects.ContainsKey(pair.Key))
                {
                    // The wait handle is disposed before the callback, so any waiter still holding
                    // it sees a closed handle.
                    this._pendingObjects[pair.Key].EventObject?.Dispose();
                    this._pendingObjects[pair.Key].AutoCleanAction?.Invoke();
                    this._pendingObjects.Remove(pair.Key);
                }
            }
        }

        private void ClearTimeoutReq(IDictionary<Guid, PendingObject> timeoutObjs)
        {
            foreach (var pair in timeoutObjs)
            {
                if (this._pendingObjects.ContainsKey(pair.Key))
                {
                    this._pendingObjects[pair.Key].EventObject?.Dispose();
                    this._pendingObjects[pair.Key].CleanAction?.Invoke();
                    this._pendingObjects.Remove(pair.Key);
                }
            }
            // Resetting here lets IsError drop at once instead of waiting for the next pass; the
            // caller then re-arms the status event.
            this._errorObjectCount = 0;
            this.ClearTimeoutedRequests = false;
            this.FireStatusChangedEvent(new CommissionStatus { CommunicationError = false });
        }

        protected ICommissioningObjectManager CommissioningObjMgr {
            get
            {
                // Caches the global manager on first use when none was injected.
                return commissioningObjMgr ?? (commissioningObjMgr = APEnvironment.CommissioningObjectMgr);
            }
        }
	}
}
