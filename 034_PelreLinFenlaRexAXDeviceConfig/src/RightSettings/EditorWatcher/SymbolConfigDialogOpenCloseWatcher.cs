/*
 * Watches for the symbol configuration dialog to open over a matched editor and, once its target
 * widget appears, hands that widget to the event replacer. ReplaceEvent only subscribes to the
 * application's modal enter and leave events; entering a modal state starts a repeating one-second
 * System.Timers.Timer, and each tick looks for a form named SymbolConfigTypeEditor with a direct
 * child named _symbolConfigEditorWidget. The timer is released when the widget is found, when the
 * modal state ends, when the active view stops matching, and on control destruction or disposal.
 * Ticks run on thread pool threads, so _locker keeps ticks from overlapping and _timerLocker
 * guards creating and releasing the timer.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PelreLin.FenlaRex.AXDeviceConfig.EditorWatcher;
using System;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;
using System.Linq;
using PelreLin.FenlaRex.AXDeviceConfig.EventReplacer;
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.AXDeviceConfig.RightSettings.EditorWatcher
{
    [TypeGuid("{F85809D0-97DE-425B-B9E7-8CFB8EA5D3AC}")]
    internal class SymbolConfigDialogOpenCloseWatcher : BaseDisposableSubscriber<SymbolRightsEdtiorMatcher, SymbolRightsEventReplacer>
    {
        /// <summary>
        /// Held by a running tick; Monitor.TryEnter makes a tick that finds it taken skip its turn
        /// instead of waiting.
        /// </summary>
        private readonly object _locker = new object();

        /// <summary>
        /// Guards DialogMonitorTimer so creating it on the UI thread and releasing it from tick
        /// threads do not interleave.
        /// </summary>
        private readonly object _timerLocker = new object();

        /// <summary>
        /// Timer whose tick currently holds _locker; only read by that tick's thread.
        /// </summary>
        private System.Timers.Timer _elapsedTimer;

        /// <summary>
        /// Matched against Control.Name with case-sensitive comparison, like the form name below.
        /// </summary>
        private const string TARGET_CONTROL_TYPE_NAME = "_symbolConfigEditorWidget";

        private const string TARGET_FORM_TYPE_NAME = "SymbolConfigTypeEditor";

        /// <summary>
        /// Milliseconds between ticks.
        /// </summary>
        private const double DIALOG_MONITOR_TIMER_INTERVAL_TIME = 1000;

        /// <summary>
        /// Set once the widget has been handed over, so later ticks in the same modal session do
        /// nothing; reset on each modal enter.
        /// </summary>
        private bool _found;

        private System.Timers.Timer DialogMonitorTimer
        {
            get;
            set;
        }

        protected override string TargetEditorPageName => string.Empty;

        #region Override

        /// <inheritdoc />
        public override void ReplaceEvent(IView view)
        {
            // The view is not used here; matching happens on each tick against the frame's active
            // view.
            Application.EnterThreadModal += OnEnterThreadModal;
            Application.LeaveThreadModal += OnLeaveThreadModal;
        }

        protected override void OnControlDestroyed()
        {
            DisposeTimer();

            Application.EnterThreadModal -= OnEnterThreadModal;
            Application.LeaveThreadModal -= OnLeaveThreadModal;
        }
        #endregion Override

        #region Event

        private void OnEnterThreadModal(object sender, EventArgs e)
        {
            // Each modal session starts a fresh search, even if an earlier session already found
            // the widget.
            _found = false;
            lock (_timerLocker)
            {
                // InitTimer and Start run under one lock so a concurrent DisposeTimer cannot clear
                // the property between them; the lock is reentrant, so the DisposeTimer call
                // inside InitTimer can take it again on this thread.
                InitTimer();
                DialogMonitorTimer.Start();
            }
        }

        private void OnLeaveThreadModal(object sender, EventArgs e)
        {
            DisposeTimer();
        }
        #endregion Event

        #region Timer

        private void InitTimer()
        {
            // An older timer is stopped and released before the new one replaces it.
            if (DialogMonitorTimer != null)
            {
                DisposeTimer();
            }

            DialogMonitorTimer = new System.Timers.Timer();
            DialogMonitorTimer.Elapsed += DialogMonitorTimerElapsed;
            // With AutoReset the timer keeps ticking every second until DisposeTimer stops it.
            DialogMonitorTimer.AutoReset = true;
            DialogMonitorTimer.Interval = DIALOG_MONITOR_TIMER_INTERVAL_TIME;
        }

        private void DialogMonitorTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // A tick that arrives while another still holds _locker is dropped, not queued.
            if (Monitor.TryEnter(_locker))
            {
                try
                {
                    // Records which timer this tick came from so DisposeTimer, called on this
                    // thread, can tell whether that timer is still the current one.
                    _elapsedTimer = sender as System.Timers.Timer;
                    // Checking _found first skips scanning the open forms once the widget has been
                    // handed over.
                    if (!_found && IsTargetDialogOpening(out FormCollection forms))
                    {
                        // Passing the field by ref lets TryReplaceEvent set _found directly.
                        ReplaceEventInForm(forms, ref _found);
                    }
                }
                finally
                {
                    _elapsedTimer = null;
                    Monitor.Exit(_locker);
                }
            }
        }

        private bool IsTargetDialogOpening(out FormCollection forms)
        {
            forms = Application.OpenForms;
            // With only one open form there is nothing to search; false is returned and the timer
            // keeps ticking.
            if (1 == forms.Count)
            {
                return false;
            }

            // If there is no active view or EditorSubscriber does not match it, monitoring for
            // this session stops.
            if (null == APEnvironment.Engine.Frame.ActiveView ||
                !EditorSubscriber.GetMatch(APEnvironment.Engine.Frame.ActiveView))
            {
                DisposeTimer();
                return false;
            }

            return true;
        }

        private void ReplaceEventInForm(FormCollection forms, ref bool found)
        {
            foreach (Form form in forms)
            {
                // Only forms with this exact name are searched, and only their direct Controls.
                if (!form.Name.Equals(TARGET_FORM_TYPE_NAME))
                {
                    continue;
                }

                if (TryReplaceEvent(form.Controls, ref found))
                {
                    break;
                }
            }
        }

        private bool TryReplaceEvent(Control.ControlCollection controls, ref bool found)
        {
            // Only direct children are checked, not nested controls.
            foreach (Control control in controls)
            {
                if (!control.Name.Equals(TARGET_CONTROL_TYPE_NAME))
                {
                    continue;
                }

                // Set before the handover, so later ticks skip the search even if the replacement
                // throws.
                found = true;
                EventReplacer.ReplaceEvent(control);
                // Called on the tick thread while _locker is held; DisposeTimer compares
                // _elapsedTimer to release only the timer this tick came from.
                DisposeTimer();
                return true;
            }

            return false;
        }

        private void DisposeTimer()
        {
            lock (_timerLocker)
            {
                // A tick of an earlier timer must not release the timer of a newer modal session.
                if (Monitor.IsEntered(_locker) && _elapsedTimer != DialogMonitorTimer)
                {
                    return;
                }

                // The property is cleared after Stop and Dispose so InitTimer and later calls see
                // no timer.
                if (null != DialogMonitorTimer)
                {
                    DialogMonitorTimer.Stop();
                    DialogMonitorTimer.Dispose();
                    DialogMonitorTimer = null;
                }
            }
        }

        #endregion Timer

        /// <summary>
        /// Removing a handler that is not attached has no effect, so unsubscribing again after
        /// OnControlDestroyed does no harm.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            Application.EnterThreadModal -= OnEnterThreadModal;
            Application.LeaveThreadModal -= OnLeaveThreadModal;
            DisposeTimer();
            base.Dispose(disposing);
        }

        
    }
}
