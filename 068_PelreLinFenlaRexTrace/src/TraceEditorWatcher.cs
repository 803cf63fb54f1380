/*
 * Keeps auto-save trace config objects in step with the project and attaches a TraceProcessMonitor
 * to each open trace editor. Once all system instances exist, it listens for objects being added
 * and removed and for project load and close. After a load finishes, it ensures config objects for
 * every application under every controller, then monitors the matching views already open. Views
 * opened later get a monitor at once, but only while _isLoadFinished is set. Monitors live in a
 * static dictionary keyed by trace object GUID, and are removed and disposed when the editor
 * control's handle is destroyed.
 */
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Trace.EditorWatcher;
using System;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.Trace
{
    [TypeGuid("{1067E41D-0567-4A66-99B4-6D7052BFFF57}")]
    internal class TraceEditorWatcher : BaseDisposableViewWatcher<TraceEditorMatcher>, IEditorOpenWatcher, IBaseEditorSubscriber
    {
        /// <summary>
        /// The dictionary is created with the first monitor, and a later monitor for the same GUID
        /// replaces the entry.
        /// </summary>
        internal static IDictionary<Guid, TraceProcessMonitor> TraceProcessMonitors { get; set; }

        protected override string TargetEditorPageName => "TraceEditor";
        private bool _isLoadFinished = false;

        public TraceEditorWatcher()
        {
        }

        public override void OnAllSystemInstancesAvailable()
        {
            base.OnAllSystemInstancesAvailable();
            APEnvironment.ObjectMgr.ObjectRemoved += OnObjectRemoved;
            APEnvironment.ObjectMgr.ObjectAdded += OnObjectAdded;
            APEnvironment.EventMgr.AddEventHandler<ProjectLoadFinishedEventArgs>(EventNameConstants.PROJECT_LOAD_FINISHED_POST_EVENT_NAME, OnProjectLoadFinishedPost);
            APEnvironment.EventMgr.AddEventHandler<ProjectClosedEventArgs>(EventNameConstants.PROJECT_CLOSED_EVENT_NAME, OnProjectClosed);
        }

        private void OnObjectRemoved(object sender, ObjectRemovedEventArgs e)
        {
            Utility.TryRemoveAutoSaveTraceConfigObject(e.MetaObject);
        }

        private void OnObjectAdded(object sender, ObjectEventArgs e)
        {
            // The event is skipped unless the object exists in that project.
            if (!APEnvironment.ObjectMgr.ExistsObject(e.ProjectHandle, e.ObjectGuid))
            {
                return;
            }
            Utility.TryCreateAutoSaveTraceConfigObject(e.ProjectHandle, e.ObjectGuid);
        }

        private void OnProjectClosed(object sender, ProjectClosedEventArgs e)
        {
            _isLoadFinished = false;
        }

        private void OnProjectLoadFinishedPost(object sender, ProjectLoadFinishedEventArgs e)
        {
            // A handle of -1 is taken as no current project, so nothing is created.
            if (APEnvironment.PSHelper.GetCurrentProjectHandle() == -1)
            {
                return;
            }
            foreach (var controllerNode in APEnvironment.PSHelper.GetAllControllerNodes())
            {
                foreach (var appNode in APEnvironment.PSHelper.GetAllChildren<IApplicationObject>(controllerNode.ProjectHandle, controllerNode.ObjectGuid))
                {
                    Utility.EnsureCreateAutoSaveTraceConfigObjects(appNode);
                }
            }
            // The flag is set before open views are scanned, so later OnViewOpened calls create
            // their own monitors.
            _isLoadFinished = true;
            foreach (var view in APEnvironment.Engine.Frame.GetViews())
            {
                if (GetMatch(view))
                {
                    CreateTraceProcessMonitor(view);
                }
            }
        }

        private void CreateTraceProcessMonitor(IView view)
        {
            IMetaObject traceObject;
            // Device traces and views without a resolvable meta object get no monitor.
            if (Utility.GetMetaObject(view, out traceObject)
                && !Utility.IsDeviceTrace(view))
            {
                var newTracMonitor = new TraceProcessMonitor(view, traceObject);

                if (TraceProcessMonitors == null)
                {
                    TraceProcessMonitors = new Dictionary<Guid, TraceProcessMonitor>();
                }
                if (TraceProcessMonitors.ContainsKey(traceObject.ObjectGuid))
                {
                    TraceProcessMonitors[traceObject.ObjectGuid] = newTracMonitor;
                }
                else
                {
                    TraceProcessMonitors.Add(traceObject.ObjectGuid, newTracMonitor);
                }
                // HandleControlDestroyed later removes this monitor from the dictionary and
                // disposes it.
                view.Control.HandleDestroyed += HandleControlDestroyed;
            }
        }

        public override void OnViewOpened(IView view)
        {
            if (_isLoadFinished)
            {
                CreateTraceProcessMonitor(view);
            }
        }

        protected override void HandleControlDestroyed(object sender, EventArgs e)
        {
            var editor = sender as IEditor;
            // Only an IEditor sender carries the ObjectGuid needed to find the monitor.
            if (editor == null)
            {
                return;
            }
            var traceObjGuid = editor.ObjectGuid;
            TraceProcessMonitor traceMonitor = null;
            if (TraceProcessMonitors.TryGetValue(traceObjGuid, out traceMonitor))
            {
                TraceProcessMonitors.Remove(traceObjGuid);
                traceMonitor.Dispose();
            }
        }

        /// <summary>
        /// This override does nothing; monitor cleanup is done in HandleControlDestroyed.
        /// </summary>
        protected override void OnControlDestroyed()
        {
        }
    }
}
