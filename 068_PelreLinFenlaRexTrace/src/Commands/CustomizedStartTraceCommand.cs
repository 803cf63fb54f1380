/*
 * Wraps the start-trace command so that batch execution starts the active trace by reflection when
 * it is not already running, then tells the trace process monitor registered for the trace's
 * object that it started.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PelreLin.FenlaRex.Trace.Commands
{
    /// <summary>
    /// StartTrace command class.
    /// </summary>
    [TypeGuid("{8DA8EC31-0F71-464A-9BEA-C46983BB24A5}")]
    internal class CustomizedStartTraceCommand : CustomizedBaseTraceCommand
    {
        #region Constants

        private static readonly Guid GUID_START_TRACE_COMMAND = new Guid("{32F81DC9-4D2D-4059-AA2F-FA56E4A0E3AB}");

        #endregion

        #region Properties

        /// <summary>
        /// Get the original command guid.
        /// </summary>
        public override Guid OriginalCommandGuid
        {
            get
            {
                return GUID_START_TRACE_COMMAND;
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
            // A null trace or one whose IsRunning returns true is left alone, so repeating the
            // command neither restarts a running trace nor notifies the monitor twice.
            if (activeTrace is object aTrace && !(bool)PelreLin.FenlaRex.CommonUtilities.Reflection.InvokeMethod(aTrace, "IsRunning", null))
            {
                //Execute original command
                _ = PelreLin.FenlaRex.CommonUtilities.Reflection.InvokeMethod(aTrace, "Start", null);
                // The monitor is notified only when one is registered under the trace's object
                // guid; otherwise the trace starts without tracking.
                if (this.TryGetTraceProcessMonitor(aTrace, out TraceProcessMonitor traceProcessMonitor, out Guid traceGuid))
                {
                    traceProcessMonitor.Start(traceGuid);
                }
            }
        }

        #endregion
    }
}
