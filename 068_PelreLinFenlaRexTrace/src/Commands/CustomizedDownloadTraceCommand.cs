/*
 * Wraps a trace download command so that batch execution downloads the active trace by reflection
 * and reports the download to the trace process monitor registered for the trace's object. When
 * the trace manager reports packet-online data, completion is taken from the modal loop the
 * download opens: handlers on Application.EnterThreadModal and LeaveThreadModal are attached
 * first, the first entry sets a flag, and the first leave notifies the monitor with the maximum
 * timestamp read before downloading. Otherwise the monitor is told as soon as DownloadTrace
 * returns, and a trace with no monitor is only downloaded.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;

namespace PelreLin.FenlaRex.Trace.Commands
{
    /// <summary>
    /// DownloadTrace command class.
    /// </summary>
    [TypeGuid("{168A0129-4CF9-438E-982C-A4343983CBE0}")]
    internal class CustomizedDownloadTraceCommand : CustomizedBaseTraceCommand
    {
        #region Constants

        private static readonly Guid GUID_STOP_TRACE_COMMAND = new Guid("{1781907e-cf91-424e-a5b3-8a5b34a10194}");

        #endregion

        #region Fields

        /// <summary>
        /// Guards _enteredThreadModal between the reset in DoExecuteBatch and the set in
        /// OnEnterThreadModal.
        /// </summary>
        private readonly object _locker = new object();

        #endregion

        #region Properties

        /// <summary>
        /// Get the original command guid.
        /// </summary>
        public override Guid OriginalCommandGuid
        {
            get
            {
                return GUID_STOP_TRACE_COMMAND;
            }
        }

        /// <summary>
        /// Get or set max timestamp on the last download.
        /// </summary>
        private ulong MaxTimestamp { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Do execute trace command in the batch mode.
        /// </summary>
        /// <param name="activeTrace">Active trace</param>
        protected override void DoExecuteBatch(object activeTrace)
        {
            // With no active trace nothing is downloaded and no monitor is notified.
            if (activeTrace != null)
            {
                //Execute original command
                if (this.TryGetTraceProcessMonitor(activeTrace, out TraceProcessMonitor traceProcessMonitor, out Guid traceGuid))
                {
                    ActiveTraceInfo activeTraceInfo = new ActiveTraceInfo(activeTrace);
                    // The record's maximum timestamp is stored before the download starts and is
                    // what OnLeaveThreadModal later passes to the monitor.
                    if (activeTraceInfo.IsPacketOnline)
                    {
                        //Trace with Data Acquisition Channel
                        this.MaxTimestamp = activeTraceInfo.MaxTimestamp;
                        // Clearing the flag lets OnEnterThreadModal record the first modal entry
                        // of this download even if an earlier download left it set.
                        lock (this._locker)
                        {
                            this._enteredThreadModal = false;
                        }

                        // Both handlers are attached before DownloadTrace is invoked so a modal
                        // loop it opens is seen; each handler detaches itself after its first
                        // effective call.
                        Application.EnterThreadModal += this.OnEnterThreadModal;
                        Application.LeaveThreadModal += this.OnLeaveThreadModal;

                        _ = PelreLin.FenlaRex.CommonUtilities.Reflection.InvokeMethod(activeTrace, "DownloadTrace", null);
                    }
                    else
                    {
                        //Trace without Data Acquisition Channel
                        _ = PelreLin.FenlaRex.CommonUtilities.Reflection.InvokeMethod(activeTrace, "DownloadTrace", null);
                        // Without packet-online data the download counts as finished once
                        // DownloadTrace returns.
                        traceProcessMonitor.Downloaded(traceGuid);
                    }
                }
                else
                {
                    // No monitor is registered for the trace's object, so the trace is downloaded
                    // without any notification.
                    _ = PelreLin.FenlaRex.CommonUtilities.Reflection.InvokeMethod(activeTrace, "DownloadTrace", null);
                }
            }
        }

        /// <summary>
        /// Records only the first modal entry after the reset and then detaches; a repeat call that
        /// finds the flag set returns at once.
        /// </summary>
        private void OnEnterThreadModal(object sender, EventArgs e)
        {
            lock (this._locker)
            {
                if (this._enteredThreadModal)
                {
                    return;
                }
                this._enteredThreadModal = true;
                Application.EnterThreadModal -= this.OnEnterThreadModal;
            }
        }
        /// <summary>
        /// Cleared when each packet-online download starts and set on its first modal entry.
        /// </summary>
        private bool _enteredThreadModal;

        private void OnLeaveThreadModal(object sender, EventArgs e)
        {
            // Detaches on the first modal leave whether or not an entry was seen, so a leave with
            // no recorded entry ends tracking without notifying the monitor.
            Application.LeaveThreadModal -= this.OnLeaveThreadModal;
            if (!this._enteredThreadModal)
            {
                return;
            }

            // The trace is looked up again from the command saved by ExecuteBatch, and the monitor
            // receives the timestamp stored before the download.
            if (GetActiveTrace(OriginalCommand) is object activeTrace
                && TryGetTraceProcessMonitor(activeTrace, out TraceProcessMonitor traceProcessMonitor, out Guid traceGuid))
            {
                traceProcessMonitor.DownloadTrace(traceGuid, MaxTimestamp);
            }
        }

        #endregion

        #region Inner classes

        /// <summary>
        /// Reads the trace's internals by reflection along the chain m_dataSource, then m_tm, then
        /// the Record property; a null at any step makes later steps null, and the public
        /// properties then fall back to false or 0.
        /// </summary>
        internal class ActiveTraceInfo
        {
            internal ActiveTraceInfo(object activeTrace)
            {
                ActiveTrace = activeTrace;
            }

            private object ActiveTrace { get; }

            private object DataSource
            {
                get
                {
                    object activeTrace = ActiveTrace;
                    return activeTrace == null ? null : PelreLin.FenlaRex.CommonUtilities.Reflection.GetPrivateFieldValue(activeTrace, "m_dataSource");
                }
            }

            private object TraceManager
            {
                get
                {
                    object dataSource = this.DataSource;
                    return dataSource == null ? null : PelreLin.FenlaRex.CommonUtilities.Reflection.GetPrivateFieldValue(dataSource, "m_tm");
                }
            }

            private object Record
            {
                get
                {
                    object record = this.TraceManager;
                    return record == null ? null : PelreLin.FenlaRex.CommonUtilities.Reflection.GetPrivateProperty(record, "Record");
                }
            }

            internal bool IsPacketOnline
            {
                get
                {
                    // False when no trace manager is reached; otherwise the result of its
                    // IsPacketOnline method, cast to bool.
                    return TraceManager == null ? false : (bool)PelreLin.FenlaRex.CommonUtilities.Reflection.InvokeMethod(TraceManager, "IsPacketOnline", Array.Empty<object>());
                }
            }

            internal ulong MaxTimestamp
            {
                get
                {
                    object record = this.Record;
                    return record == null ? (ulong)0 : (ulong)PelreLin.FenlaRex.CommonUtilities.Reflection.GetPrivateProperty(record, "MaxTimestamp");
                }
            }

            internal int CountOverflows
            {
                get
                {
                    object record = this.Record;
                    return record == null ? 0 : (int)PelreLin.FenlaRex.CommonUtilities.Reflection.GetPrivateProperty(record, "CountOverflows");
                }
            }

            internal bool Overflow
            {
                get
                {
                    object record = this.Record;
                    return record == null ? false : (bool)PelreLin.FenlaRex.CommonUtilities.Reflection.GetPrivateProperty(record, "Overflow");
                }
            }
        }

        #endregion
    }
}
