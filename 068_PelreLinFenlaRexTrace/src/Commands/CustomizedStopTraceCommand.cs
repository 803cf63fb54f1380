/*
 * Wraps the stop-trace command so that batch execution stops the active trace by reflection when
 * it is running, then tells the trace process monitor registered for the trace's object that it
 * stopped.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PelreLin.FenlaRex.Trace.Commands
{
    /// <summary>
    /// StopTrace command class.
    /// </summary>
    [TypeGuid("{4704EDF2-94BE-452F-A021-451557C0CCA2}")]
    internal class CustomizedStopTraceCommand : CustomizedBaseTraceCommand
    {
        #region Constants

        private static readonly Guid GUID_STOP_TRACE_COMMAND = new Guid("{33E0E114-0372-4AE2-B97F-2049C5F7B9E6}");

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

        #endregion

        #region Methods

        /// <summary>
        /// Do execute trace command in the batch mode.
        /// </summary>
        /// <param name="activeTrace">Active trace</param>
        protected override void DoExecuteBatch(object activeTrace)
        {
            // A null trace or one whose IsRunning returns false is left alone, so repeating the
            // command neither stops an idle trace again nor notifies the monitor twice.
            if (activeTrace is object aTrace && (bool)PelreLin.FenlaRex.CommonUtilities.Reflection.InvokeMethod(aTrace, "IsRunning", null))
            {
                //Execute original command
                _ = PelreLin.FenlaRex.CommonUtilities.Reflection.InvokeMethod(aTrace, "Stop", null);
                // The monitor is notified only when one is registered under the trace's object
                // guid; otherwise the trace stops without tracking.
                if (this.TryGetTraceProcessMonitor(aTrace, out TraceProcessMonitor traceProcessMonitor, out Guid traceGuid))
                {
                    traceProcessMonitor.Stop(traceGuid);
                }
            }
        }

        #endregion
    }
}
