namespace PelreLin.FenlaRex.Trace
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading;
    using System.Timers;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.Core.Views;
    using PelreLin.FenlaRex.CommonUtilities;
    using PelreLin.FenlaRex.Trace.Commands;
    using PelreLin.FenlaRex.Trace.Itf;

    /// <summary>
    /// Process File Save
    /// </summary>
    public class TraceProcessMonitor : IDisposable
    {
        /// <summary>
        /// The timer interval
        /// </summary>
        private const int TIMER_INTERVAL = 2000;

        /// <summary>
        /// 下载失败后，默认重新参试下载的次数
        /// </summary>
        private const int DEFAULT_DOWNLOAD_RETRY_COUNT = 2;

        /// <summary>
        /// The lock
        /// </summary>
        private readonly object _lock = new object();

        /// <summary>
        /// The matcher
        /// </summary>
        private readonly AutoSaveTraceConfigObjectMatcher _matcher = new AutoSaveTraceConfigObjectMatcher();

        /// <summary>
        /// Flag: Has Dispose already been called?
        /// </summary>
        private bool disposedValue = false;

        /// <summary>
        /// Gets or sets the trace saver.
        /// </summary>
        /// <value>
        /// The trace saver.
        /// </value>
        private ITraceSaver TraceSaver { get; set; }

        /// <summary>
        /// Gets the project handle.
        /// </summary>
        /// <value>
        /// The project handle.
        /// </value>
        private int ProjectHandle
        {
            get
            {
                // Read on every access, so it always refers to the current project.
                return APEnvironment.PSHelper.GetCurrentProjectHandle();
            }
        }

        /// <summary>
        /// Gets or sets the trace editor.
        /// </summary>
        /// <value>
        /// The trace editor.
        /// </value>
        private IView TraceEditor { get; set; }

        /// <summary>
        /// Gets or sets the signal values converter.
        /// </summary>
        /// <value>
        /// The signal values converter.
        /// </value>
        internal SignalValuesConverter SignalValuesConverter { get; private set; }

        /// <summary>
        /// Gets or sets the online application.
        /// </summary>
        /// <value>
        /// The online application.
        /// </value>
        private IOnlineApplication OnlineApplication { get; set; }

        /// <summary>
        /// Gets or sets the automatic save trace configuration object.
        /// </summary>
        /// <value>
        /// The automatic save trace configuration object.
        /// </value>
        private IAutoSaveTraceConfigObject AutoSaveTraceConfigObject { get; set; }

        /// <summary>
        /// Gets or sets the trace timer.
        /// </summary>
        /// <value>
        /// The trace timer.
        /// </value>
        private System.Timers.Timer TraceTimer { get; set; }

        /// <summary>
        /// Gets the trace unique identifier.
        /// </summary>
        /// <value>
        /// The trace unique identifier.
        /// </value>
        private Guid TraceGuid { get; }

        /// <summary>
        /// Gets or sets a value indicating whether [maybe downloaded].
        /// </summary>
        /// <value>
        /// <c>true</c> if [maybe downloaded]; otherwise, <c>false</c>.
        /// </value>
        private bool MayBeDownloaded { get; set; }

        /// <summary>
        /// Gets or sets the maximum timestamp.
        /// </summary>
        /// <value>
        /// The maximum timestamp.
        /// </value>
        private ulong? MaxTimestamp { get; set; }

        /// <summary>
        /// Gets the reset try count.
        /// </summary>
        /// <value>
        /// The reset try count.
        /// </value>
        public int ReTryCount { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance is automatic save.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is automatic save; otherwise, <c>false</c>.
        /// </value>
        public bool IsAutoSave { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="TraceProcessMonitor"/> class.
        /// </summary>
        /// <param name="view">The view.</param>
        /// <param name="metaObject">The meta object.</param>
        public TraceProcessMonitor(IView view, IMetaObject metaObject)
        {
            this.TraceEditor = view;

            if (metaObject == null)
            {
                // Without a meta object the instance stays inert: no saver, no events, no timer.
                // Dispose still works because every member it touches is null-checked.
                return;
            }

            this.TraceGuid = metaObject.ObjectGuid;
            this.SignalValuesConverter = Utility.CreateSignalValuesConverter(view);
            // If GetPacketName returns null, ToString throws here and construction fails.
            var packetName = Reflection.InvokePrivateMethod(this.TraceEditor, "GetPacketName").ToString();

            // Must be set before SubscribeProjectEvents, which hooks login and logout only when an
            // online application exists.
            this.OnlineApplication = Utility.GetOnlineApplication(metaObject);

            this.UnSubscribeProjectEventsEvents();

            this.AutoSaveTraceConfigObject = Utility.GetAutoSaveTraceConfigObject(this.TraceGuid, createIfNotFound: true);

            if (this.AutoSaveTraceConfigObject == null)
            {
                // Without a config object, nothing is subscribed and no data is ever saved.
                return;
            }

            this.IsAutoSave = this.AutoSaveTraceConfigObject.IsAutoSave;
            this.TraceSaver = new TraceSaver(packetName, this.AutoSaveTraceConfigObject, this.SignalValuesConverter);

            this.SubscribeProjectEvents();

            // If not yet logged in, the timer is started later by AfterApplicationLogin.
            if (this.AutoSaveTraceConfigObject.IsAutoSave && this.OnlineApplication != null && this.OnlineApplication.IsLoggedIn)
            {
                this.InitTimer();
            }
        }

        /// <summary>
        /// Initializes the timer.
        /// </summary>
        private void InitTimer()
        {
            // The timer is created once and reused. Later calls only restart it after Stop.
            if (this.TraceTimer == null)
            {
                this.TraceTimer = new System.Timers.Timer();
                this.TraceTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.TraceTimerElapsed);
                this.TraceTimer.AutoReset = true;
                this.TraceTimer.Interval = TIMER_INTERVAL;
                this.TraceTimer.Start();
            }

            if (!this.TraceTimer.Enabled)
            {
                this.TraceTimer.Start();
            }
        }

        /// <summary>
        /// Called when [object modified].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ObjectModifiedEventArgs"/> instance containing the event data.</param>
        private void OnObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            // ObjectModified fires for every object in the project. Objects that no longer exist,
            // or a monitor without a saver, are ignored.
            if (!APEnvironment.ObjectMgr.ExistsObject(this.ProjectHandle, e.ObjectGuid) || this.TraceSaver == null)
            {
                return;
            }

            var metaObject = APEnvironment.ObjectMgr.GetObjectToRead(this.ProjectHandle, e.ObjectGuid);

            if (!this._matcher.GetMatch(metaObject.Object))
            {
                return;
            }

            IAutoSaveTraceConfigObject matchedAutoSaveTraceConfigObject;

            if (!this.IsSameTrace(metaObject.Object, this.TraceGuid, out matchedAutoSaveTraceConfigObject))
            {
                return;
            }

            // Acts only when the auto-save flag differs from IsAutoSave.
            if (!matchedAutoSaveTraceConfigObject.IsAutoSave.Equals(this.IsAutoSave))
            {
                if (matchedAutoSaveTraceConfigObject.IsAutoSave)
                {
                    // Turning auto-save on resets the saver with 0, as at login. The timer starts
                    // only while logged in; otherwise the login handler starts it.
                    this.TraceSaver.Reset(0);

                    if (this.OnlineApplication != null && this.OnlineApplication.IsLoggedIn)
                    {
                        this.InitTimer();
                    }
                }
                else
                {
                    // Turning auto-save off stops the timer and writes whatever is buffered to a
                    // new file.
                    this.Stop(this.TraceGuid);
                }
            }

            // The new config is stored and passed on even when the flag is unchanged, so other
            // setting changes reach the saver.
            this.AutoSaveTraceConfigObject = matchedAutoSaveTraceConfigObject;
            this.IsAutoSave = matchedAutoSaveTraceConfigObject.IsAutoSave;
            this.TraceSaver.ConfigChanged(this.AutoSaveTraceConfigObject);
        }

        /// <summary>
        /// Determines whether [is same trace] [the specified object].
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="traceGuid">The trace unique identifier.</param>
        /// <param name="autoSaveTraceConfigObject">The automatic save trace configuration object.</param>
        /// <returns>
        ///   <c>true</c> if [is same trace] [the specified object]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsSameTrace(IObject obj, Guid traceGuid, out IAutoSaveTraceConfigObject autoSaveTraceConfigObject)
        {
            autoSaveTraceConfigObject = obj as IAutoSaveTraceConfigObject;

            // A config whose TraceObjectGuid is empty is bound to no trace and never matches.
            return autoSaveTraceConfigObject != null && !autoSaveTraceConfigObject.TraceObjectGuid.Equals(Guid.Empty) && autoSaveTraceConfigObject.TraceObjectGuid == traceGuid;
        }

        /// <summary>
        /// Subscribes the project events.
        /// </summary>
        private void SubscribeProjectEvents()
        {
            APEnvironment.ObjectMgr.ObjectModified += new ObjectModifiedEventHandler(this.OnObjectModified);

            if (this.OnlineApplication != null)
            {
                this.OnlineApplication.AfterApplicationLogin += new AfterApplicationLoginEventHandler(this.AfterApplicationLogin);
                this.OnlineApplication.AfterApplicationLogout += new AfterApplicationLogoutEventHandler(this.AfterApplicationLogout);
            }
        }

        /// <summary>
        /// Uns the subscribe project events events.
        /// </summary>
        private void UnSubscribeProjectEventsEvents()
        {
            APEnvironment.ObjectMgr.ObjectModified -= new ObjectModifiedEventHandler(this.OnObjectModified);

            if (this.OnlineApplication != null)
            {
                this.OnlineApplication.AfterApplicationLogin -= new AfterApplicationLoginEventHandler(this.AfterApplicationLogin);
                this.OnlineApplication.AfterApplicationLogout -= new AfterApplicationLogoutEventHandler(this.AfterApplicationLogout);
            }
        }

        /// <summary>
        /// Afters the application logout.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="OnlineEventArgs"/> instance containing the event data.</param>
        private void AfterApplicationLogout(object sender, OnlineEventArgs e)
        {
            this.Stop(this.TraceGuid);
        }

        /// <summary>
        /// Afters the application login.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="OnlineEventArgs"/> instance containing the event data.</param>
        private void AfterApplicationLogin(object sender, OnlineEventArgs e)
        {
            this.Start(this.TraceGuid);
        }

        /// <summary>
        /// Traces the timer elapsed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ElapsedEventArgs"/> instance containing the event data.</param>
        private void TraceTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // System.Timers.Timer raises Elapsed on thread-pool threads with no synchronizing
            // object. A tick that runs past the interval can overlap the next one, so the lock
            // serializes them.
            lock (this._lock)
            {
                // A tick queued just before Stop can still arrive, so the Enabled check drops it.
                // Nothing is stored while the editor's periodic refresh is off.
                if (!this.IsRefreshActive() || this.TraceTimer == null || !this.TraceTimer.Enabled)
                {
                    return;
                }

                // While a download is armed, each tick checks for it first; a confirmed download
                // resets the saver inside Downloaded, and the tick returns without reading
                // signals. With the retry count of 2, at most two ticks (about 4 s at 2000 ms)
                // check before the check is dropped.
                if (this.MayBeDownloaded && this.ReTryCount > 0 && this.IsDownloaded())
                {
                    return;
                }

                // Reads the editor's internals by member name. If "GetRecord" or "m_signals" is
                // renamed, this fails at run time, not at build.
                var record = Reflection.InvokeMethod(this.TraceEditor, "GetRecord");
                var signals = (IList)Reflection.GetPrivateFieldValue(record, "m_signals");

                if (this.TraceSaver != null)
                {
                    this.TraceSaver.StoreTraceVariableData(signals);

                    // Once 20000 entries are buffered, 10000 of them are written to the current
                    // file rather than a new one.
                    if (this.TraceSaver.DataCount >= 20000)
                    {
                        this.TraceSaver.ExportCurrentData(10000, newFile: false);
                    }
                }
            }
        }

        /// <summary>
        /// Determines whether the trace downloaded.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if the trace downloaded; otherwise, <c>false</c>.
        /// </returns>
        private bool IsDownloaded()
        {
            var activeTraceInfo = new CustomizedDownloadTraceCommand.ActiveTraceInfo(this.TraceEditor);

            // A maximum timestamp below the one captured in DownloadTrace is taken as proof that
            // the download replaced the trace data.
            if (this.MaxTimestamp.HasValue && activeTraceInfo.MaxTimestamp < this.MaxTimestamp.Value)
            {
                this.Downloaded(this.TraceGuid);
                return true;
            }

            // Each unconfirmed tick uses up one retry. At zero the check is disarmed, and later
            // ticks store data normally.
            this.ReTryCount--;

            if (this.ReTryCount == 0)
            {
                this.MayBeDownloaded = false;
            }

            return false;
        }

        /// <summary>
        /// Determines whether the trace refresh active.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if the trace refresh active; otherwise, <c>false</c>.
        /// </returns>
        private bool IsRefreshActive()
        {
            object periodicRefreshActive = FenlaRex.CommonUtilities.Reflection.GetPrivateProperty(TraceEditor, "PeriodicRefreshActive");
            // A missing or non-bool property counts as inactive, which pauses saving.
            return periodicRefreshActive != null && periodicRefreshActive is bool && (bool)periodicRefreshActive;
        }

        /// <summary>
        /// Stops the periodic download and save to file.
        /// </summary>
        /// <param name="traceGuid">The trace unique identifier.</param>
        internal void Stop(Guid traceGuid)
        {
            // Callers may pass any trace's guid, and calls for other traces are ignored.
            if (!traceGuid.Equals(this.TraceGuid))
            {
                return;
            }

            // The timer is stopped before the remaining buffer is written to a new file.
            lock (this._lock)
            {
                this.TraceTimer?.Stop();

                this.SaveCurrentData();
            }
        }

        /// <summary>
        /// Starts the periodic download and save to file.
        /// </summary>
        /// <param name="traceGuid">The trace unique identifier.</param>
        internal void Start(Guid traceGuid)
        {
            if (!traceGuid.Equals(this.TraceGuid) || this.AutoSaveTraceConfigObject == null || !this.AutoSaveTraceConfigObject.IsAutoSave || this.TraceSaver == null)
            {
                return;
            }

            this.TraceSaver.Reset(0);
            this.InitTimer();
        }

        /// <summary>
        /// Downloads the trace.
        /// </summary>
        /// <param name="traceGuid">The trace unique identifier.</param>
        /// <param name="maxTimestamp">The maximum timestamp.</param>
        internal void DownloadTrace(Guid traceGuid, ulong maxTimestamp)
        {
            // Arms download detection for the next ticks. It starts the timer even when the
            // monitor is not logged in.
            if (!traceGuid.Equals(this.TraceGuid) || this.AutoSaveTraceConfigObject == null || !this.AutoSaveTraceConfigObject.IsAutoSave)
            {
                return;
            }

            this.ReTryCount = DEFAULT_DOWNLOAD_RETRY_COUNT;
            this.MayBeDownloaded = true;
            this.MaxTimestamp = maxTimestamp;

            this.InitTimer();
        }

        /// <summary>
        /// The trace has been downloaded.
        /// </summary>
        /// <param name="traceGuid">The trace unique identifier.</param>
        internal void Downloaded(Guid traceGuid)
        {
            if (!traceGuid.Equals(this.TraceGuid) || this.AutoSaveTraceConfigObject == null || !this.AutoSaveTraceConfigObject.IsAutoSave || this.TraceSaver == null)
            {
                return;
            }

            // Stop runs first so that data gathered before the download is flushed before the
            // saver and its CSV writer are reset.
            this.Stop(this.TraceGuid);
            // The detection state is disarmed here because Downloaded is also reached from a timer
            // tick through IsDownloaded.
            this.MayBeDownloaded = false;
            this.ReTryCount = 0;
            this.MaxTimestamp = null;

            var activeTraceInfo = new CustomizedDownloadTraceCommand.ActiveTraceInfo(this.TraceEditor);

            // The saver is reset with the trace's new maximum timestamp; Start resets it with 0
            // and restarts the timer.
            this.TraceSaver.Reset(activeTraceInfo.MaxTimestamp);
            this.TraceSaver.ResetCSVWriter();

            this.Start(this.TraceGuid);
        }

        /// <summary>
        /// Saves the current data.
        /// </summary>
        private void SaveCurrentData()
        {
            // With nothing buffered, no export is made.
            if (this.TraceSaver == null || this.TraceSaver.DataCount <= 0)
            {
                return;
            }

            this.TraceSaver.ExportCurrentData(this.TraceSaver.DataCount, newFile: true);
        }

        /// <summary>
        /// Disposes the timer.
        /// </summary>
        private void DisposeTimer()
        {
            if (this.TraceTimer != null)
            {
                this.TraceTimer.Stop();
                this.TraceTimer.Dispose();
            }
        }

        /// <summary>
        /// This code added to correctly implement the disposable pattern.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    // Events are unhooked first so that a login or config change cannot restart
                    // saving during teardown.
                    this.UnSubscribeProjectEventsEvents();
                    this.DisposeTimer();
                    // Stop still needs TraceSaver to flush the last data, so the saver is cleared
                    // only afterwards.
                    this.Stop(this.TraceGuid);
                    this.TraceSaver = null;
                }

                this.disposedValue = true;
            }
        }

        /// <summary>
        /// This code added to correctly implement the disposable pattern.
        /// </summary>
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
