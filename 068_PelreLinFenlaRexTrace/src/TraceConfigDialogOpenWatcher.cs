/*
 * Watches for the trace editor's advanced settings dialog so that it can be altered while open.
 * Opening a view hooks the application's thread-modal events. Entering modal state starts a 500 ms
 * timer whose ticks search the open forms for one named AdvancedSettingsDialog. If it appears
 * while the active view is a matching trace editor that is not a device trace,
 * AdvancedSettingsDialogModifier updates its UI and polling stops. Closing that dialog starts
 * polling again, and leaving modal state disposes the timer.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using PelreLin.FenlaRex.Trace.EditorWatcher;
using System;
using System.Linq;
using System.Timers;
using System.Windows.Forms;

namespace PelreLin.FenlaRex.Trace
{
    [TypeGuid("{42AE1F70-3978-4389-8EC4-2AF44A41D5CF}")]
    internal class TraceConfigDialogOpenWatcher : BaseDisposableViewWatcher<TraceEditorMatcher>
    {
        /// <summary>
        /// The lock is static, so every instance of this watcher shares it.
        /// </summary>
        private static readonly object _locker = new object();
        private const double DIALOG_MONITOR_TIMER_INTERVAL_TIME = 500;
        private const string DIALOG_ADVANCED_SETTING_NAME = "AdvancedSettingsDialog";
        /// <summary>
        /// Ticks with fewer open forms than this return without searching.
        /// </summary>
        private const int FORMS_COUNT = 3;

        protected override string TargetEditorPageName => "TraceEditor";

        private bool _enteredThreadModal;
        private bool _found;
        private System.Timers.Timer DialogMonitorTimer { get; set; }

        public override void OnViewOpened(IView view)
        {
            _enteredThreadModal = false;
            Application.EnterThreadModal += OnEnterThreadModal;
            Application.LeaveThreadModal += OnLeaveThreadModal;
        }

        protected override void OnControlDestroyed()
        {
            DisposeTimer();
            Application.EnterThreadModal -= OnEnterThreadModal;
            Application.LeaveThreadModal -= OnLeaveThreadModal;
        }

        private void OnEnterThreadModal(object sender, EventArgs e)
        {
            lock (_locker)
            {
                // Nested modal entries are ignored until OnLeaveThreadModal clears the flag, so
                // only one timer is started.
                if (_enteredThreadModal)
                {
                    return;
                }
                _enteredThreadModal = true;

                _found = false;
                InitTimer();
                DialogMonitorTimer.Start();
            }
        }

        private void OnLeaveThreadModal(object sender, EventArgs e)
        {
            DisposeTimer();
            _enteredThreadModal = false;
        }

        private void DisposeTimer()
        {
            if (DialogMonitorTimer != null)
            {
                DialogMonitorTimer.Stop();
                DialogMonitorTimer.Dispose();
                DialogMonitorTimer = null;
            }
        }

        private void InitTimer()
        {
            if (DialogMonitorTimer != null)
            {
                DisposeTimer();
            }
            DialogMonitorTimer = new System.Timers.Timer();
            DialogMonitorTimer.Elapsed += DialogMonitorTimerElapsed;
            DialogMonitorTimer.AutoReset = true;
            DialogMonitorTimer.Interval = DIALOG_MONITOR_TIMER_INTERVAL_TIME;
        }

        private void DialogMonitorTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // Elapsed runs on a thread-pool thread, so the lock keeps ticks and modal entry from
            // overlapping.
            lock (_locker)
            {
                try
                {
                    if (_found)
                    {
                        return;
                    }
                    var allForms = Application.OpenForms;
                    if (allForms.Count < FORMS_COUNT)
                    {
                        return;
                    }
                    Form advancedSettingsDialog;
                    if (TryGetForm(allForms, out advancedSettingsDialog))
                    {
                        var currentView = APEnvironment.Engine.Frame.ActiveView as IEditorView;
                        IMetaObject metaObject;
                        if (GetMatch(currentView)
                            && Utility.GetMetaObject(currentView, out metaObject)
                            && !Utility.IsDeviceTrace(currentView))
                        {
                            FoundAdvancedSettingsDialog(advancedSettingsDialog, metaObject.ObjectGuid);
                            _found = true;
                        }
                    }
                    if (_found)
                    {
                        DisposeTimer();
                    }
                }
                catch (Exception)
                {
                    // Exceptions in a tick are dropped; with AutoReset on, the next tick tries
                    // again.
                    ;
                }
            }
        }

        private bool TryGetForm(FormCollection forms, out Form targetForm)
        {
            targetForm = null;
            foreach (Form form in forms)
            {
                // The match on the form's Name is exact and case-sensitive, and the first match
                // wins.
                if (form.Name.Equals(DIALOG_ADVANCED_SETTING_NAME, StringComparison.InvariantCulture))
                {
                    targetForm = form;
                    break;
                }
            }

            return targetForm != null;
        }

        private void FoundAdvancedSettingsDialog(Form advancedSettingsDialog, Guid traceObjGuid)
        {
            // Closing the dialog restarts polling through Form_FormClosed, so a later opening is
            // caught too.
            advancedSettingsDialog.FormClosed += Form_FormClosed;
            var dialogModifier = new AdvancedSettingsDialogModifier(advancedSettingsDialog, traceObjGuid);
            dialogModifier.UpdateUI();
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Polling then continues until modal state ends, when OnLeaveThreadModal disposes the
            // timer.
            _found = false;
            InitTimer();
            DialogMonitorTimer.Start();
        }
    }
}
