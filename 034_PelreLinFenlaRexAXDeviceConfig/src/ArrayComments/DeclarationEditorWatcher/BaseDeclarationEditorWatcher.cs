/*
 * Tracks declaration editors across application login and logout. On login, each open editor view
 * found for the logged-in application has its declaration editor's Mode property saved under the
 * view caption, and gets a polling timer. Each tick looks for a page in the view. Once the page is
 * found, TimerDoWork acts on it if the application is still online. On logout, matching views that
 * are now offline get their saved Mode written back, and the saved table is emptied. Subscriptions
 * to these events are made only in OnAllSystemInstancesAvailable.
 */
namespace PelreLin.FenlaRex.AXDeviceConfig.ArrayComments.DeclarationEditorWatcher
{
    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.Core.Views;
    using PELTELOR.ElreVia.TabularDeclarationEditor;
    using PelreLin.FenlaRex.AXDeviceConfig.EditorWatcher;
    using PelreLin.FenlaRex.AXDeviceConfig.Itf.EditorWatcher;
    using PelreLin.FenlaRex.CommonUtilities;
    using PelreLin.FenlaRex.Core.Interface;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.Threading;
    using System.Reflection;

    /// <summary>
    /// Per-view polling state handed to the timer callback; Counter counts failed attempts, and
    /// Timer is stored right after the timer is created so the callback can dispose it.
    /// </summary>
    internal class TimerState
    {
        internal int Counter;
        internal IView View;
        internal System.Threading.Timer Timer;
    }

    /// <summary>
    /// Subclasses supply TimerDoWork; GetMatch filters candidate views in both Find methods.
    /// </summary>
    internal abstract class BaseDeclarationEditorWatcher<T, W> : BaseDisposableSubscriber<T, W>
        where T : IEditorWatcherSubscriber
        where W : IEventReplacer
    {
        /// <summary>
        /// Polling runs once per second after a 2000 ms first delay and stops after 50 failed
        /// attempts, so a view whose page never appears is polled for about 51 seconds.
        /// </summary>
        protected const int MONITOR_TIMER_INTERVAL_TIME = 1000;
        protected const int TIMER_RETRY_TIMES = 50;
        private const string EDITOR_MODE = "Mode";
        private const string SWITCHABLE_DECLAR_EDITOR = "SwitchableDeclarationEditor";

        /// <summary>
        /// Static fields of a generic class exist once per closed type, so each distinct &lt;T,
        /// W&gt; pair has its own lock and mode table, shared by all its instances.
        /// </summary>
        protected static readonly object _locker = new object();
        /// <summary>
        /// Maps view caption to the Mode value read by reflection; views with the same caption
        /// share one entry, and the last save wins.
        /// </summary>
        protected static readonly Dictionary<string, object> _editorModeList = new Dictionary<string, object>();

        #region Override Functions

        public override void OnAllSystemInstancesAvailable()
        {
            base.OnAllSystemInstancesAvailable();

            APEnvironment.Engine.Projects.PrimaryProjectSwitched += new PrimaryProjectSwitchedEventHandler(OnPrimaryProjectSwitched);
            APEnvironment.OnlineMgr.AfterApplicationLogin += this.OnAfterApplicationLogin;
            APEnvironment.OnlineMgr.AfterApplicationLogout += this.OnAfterApplicationLogout;
        }

        #endregion

        #region Event Handles

        private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            // A project switch is handled like the control being destroyed, through the base
            // class's OnControlDestroyed.
            this.OnControlDestroyed();
        }

        /// <summary>
        /// Picks the first pane whose runtime type name contains SwitchableDeclarationEditor; this
        /// is a substring test, so longer type names containing that text also match.
        /// </summary>
        private bool FindDeclareEditor(IView view, out Control editor)
        {
            editor = null;

            foreach (Control pane in view.Panes)
            {
                if (pane.GetType().Name.Contains(SWITCHABLE_DECLAR_EDITOR))
                {
                    editor = pane;
                    return true;
                }
            }

            return false;
        }

        protected void SaveEditorOriginalMode(IView view)
        {
            if (!this.FindDeclareEditor(view, out var pane))
            {
                return;
            }

            // Overwrites any earlier value for the same caption, so a second login before logout
            // replaces the saved mode with whatever the editor shows at that moment.
            _editorModeList[view.Caption] = Reflection.GetProperty(pane, EDITOR_MODE);
        }

        private void SetEditorOriginalMode(IView view)
        {
            if (!this.FindDeclareEditor(view, out var pane)) 
            {
                return;
            }

            // No saved entry means the view was not captured at login, so its mode is left
            // untouched.
            if (!_editorModeList.TryGetValue(view.Caption, out var mode)) 
            {
                return;
            }

            Reflection.SetProperty(pane, EDITOR_MODE, mode);
        }

        private void OnAfterApplicationLogin(object sender, OnlineEventArgs e)
        {
            // Only views whose application is already logged in and equals e.GuidObject are
            // returned, so views opened after this event get no timer.
            IList<IEditorView> viewList = this.FindAllLoginEditorView(e.GuidObject);

            foreach (var view in viewList)
            {
                this.SaveEditorOriginalMode(view);
                this.StartMonitorTimer(view);
            }
        }

        private void OnAfterApplicationLogout(object sender, OnlineEventArgs e)
        {
            IList<IEditorView> viewList = this.FindAllLogoutEditorView(e.GuidObject);
            foreach (var view in viewList)
            {
                this.SetEditorOriginalMode(view);
            }

            // The whole table is emptied, including captions that belong to other applications
            // still logged in.
            BaseDeclarationEditorWatcher<T, W>._editorModeList.Clear();
        }

        private void StartMonitorTimer(IView view)
        {
            TimerState state = new TimerState
            {
                Counter = 0,
                View = view
            };

            // The first tick comes after 2000 ms, so the timer is stored in state before the
            // callback reads it. Ticks run on a thread-pool thread, not the UI thread.
            System.Threading.Timer tmr = new System.Threading.Timer(MonitorTimerElapsed, state, 2000, MONITOR_TIMER_INTERVAL_TIME);
            state.Timer = tmr;
        }

        private void MonitorTimerElapsed(object timerState)
        {
            // The static lock serializes ticks from all views of this closed type, so TimerDoWork
            // never runs twice at once.
            lock (_locker)
            {
                try
                {
                    TimerState state = timerState as TimerState;

                    if (this.TryGetPage(state.View.Control.Controls, out var page))
                    {
                        // Work runs only if the view's application is still logged in, since a
                        // logout may have happened during the wait.
                        if (Utility.IsApplicationOnline(this.GetApplicationGuid((IEditorView)state.View)))
                        {
                            this.TimerDoWork(state, page);
                        }
                        // Once a page exists, the timer is stopped whether or not work was done.
                        state.Counter = TIMER_RETRY_TIMES;
                        state.Timer.Dispose();
                    }
                    else
                    {
                        // Each miss counts once; at 50 misses the timer is disposed and the view
                        // is left unhandled.
                        Interlocked.Increment(ref state.Counter);

                        if (state.Counter >= TIMER_RETRY_TIMES)
                        {
                            state.Timer.Dispose();
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Hook that does nothing by default; it is called on the timer thread while _locker is
        /// held, with the page found in the view.
        /// </summary>
        protected virtual void TimerDoWork(TimerState state, Control page) { }

        #endregion

        #region Private services

        /// <summary>
        /// Uses the nearest ancestor application of the edited object, falling back to the primary
        /// project's active application when there is none.
        /// </summary>
        private Guid GetApplicationGuid(IEditorView view)
        {
            var metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(view.Editor.ProjectHandle, view.Editor.ObjectGuid);
            Guid appGuid = Utility.GetAncestorApplicationGuid(metaObject);

            if (appGuid == Guid.Empty)
            {
                appGuid = APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;
            }

            return appGuid;
        }

        /// <summary>
        /// Collects open editor views whose application equals appGuid, is no longer logged in, and
        /// passes GetMatch; with no main frame the list is empty.
        /// </summary>
        protected IList<IEditorView> FindAllLogoutEditorView(Guid appGuid)
        {
            List<IEditorView> targetViews = new List<IEditorView>();
            if (APEnvironment.Engine.Frame == null)
            {
                return targetViews;
            }

            IEnumerable<IEditorView> views = APEnvironment.Engine.Frame.GetEditorViews();

            foreach (IEditorView editorView in views)
            {
                Guid viewAppGuid = this.GetApplicationGuid(editorView);

                if (Utility.IsApplicationOnline(viewAppGuid) || !appGuid.Equals(viewAppGuid))
                {
                    continue;
                }

                if (!GetMatch(editorView))
                {
                    continue;
                }

                targetViews.Add(editorView);
            }

            return targetViews;
        }

        /// <summary>
        /// Same scan as FindAllLogoutEditorView with the online test reversed: the view's
        /// application must be logged in.
        /// </summary>
        protected IList<IEditorView> FindAllLoginEditorView(Guid appGuid)
        {
            List<IEditorView> targetViews = new List<IEditorView>();
            if (APEnvironment.Engine.Frame == null)
            {
                return targetViews;
            }

            IEnumerable<IEditorView> views = APEnvironment.Engine.Frame.GetEditorViews();

            foreach (IEditorView editorView in views)
            {
                Guid viewAppGuid = this.GetApplicationGuid(editorView);

                if (!Utility.IsApplicationOnline(viewAppGuid) || !appGuid.Equals(viewAppGuid))
                {
                    continue;
                }

                if (!GetMatch(editorView))
                {
                    continue;
                }

                targetViews.Add(editorView);
            }

            return targetViews;
        }

        #endregion
    }
}
