/*
 * Re-publishes engine and object manager events through its own events, so subscribers can hook in
 * before those services exist. The constructor attaches to whichever services are already
 * available. If either is missing, it listens for new system instances and retries on each one
 * until both are hooked, then unsubscribes. Two flags keep each service's handlers from being
 * added twice. Every sink method forwards unchanged arguments to its public event and does nothing
 * when no one subscribes.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;


namespace ALDARIO.Combivis.Utilities
{
    [TypeGuid("{96D7ED92-4425-4F45-A152-3A5C563E336F}")]
    class SystemEventsProvider : ISystemEventsProvider
    {
        #region FRAME
        /// <summary>
        /// Raised only through OnFrameCreated, not by any attached service.
        /// </summary>
        public event EventHandler Frame_Created;
        #endregion

        #region ENGINE
        public event EventHandler Engine_Event_UIReady;
        public event EventHandler Engine_Event_Exiting;
        /// <summary>
        /// Carries the old and new project instead of a sender and arguments, and is forwarded as
        /// received.
        /// </summary>
        public event PrimaryProjectSwitchedEventHandler Engine_Event_PrimaryProjectSwitched;
        #endregion

        #region PROJECT METHODS
        /// <summary>
        /// These are forwarded with the manager's own sender and the same argument instance. Any
        /// change a subscriber makes to that object is therefore seen by the object manager after
        /// the handler returns.
        /// </summary>
        public event PELTELOR.ElreVia.Core.Objects.ObjectAddingEventHandler ObjectMgr_Event_ObjectAdding;
        public event PELTELOR.ElreVia.Core.Objects.ObjectEventHandler ObjectMgr_Event_ObjectAdded;
        public event PELTELOR.ElreVia.Core.Objects.ObjectEventHandler ObjectMgr_Event_ObjectLoaded;
        public event PELTELOR.ElreVia.Core.Objects.ObjectModifiedEventHandler ObjectMgr_Event_ObjectModified;
        public event PELTELOR.ElreVia.Core.Objects.ObjectCancelEventHandler ObjectMgr_Event_ObjectRemoving;
        public event PELTELOR.ElreVia.Core.Objects.ObjectRemovedEventHandler ObjectMgr_Event_ObjectRemoved;
        public event PELTELOR.ElreVia.Core.Objects.ObjectRenamedEventHandler ObjectMgr_Event_ObjectRenamed;
        public event PELTELOR.ElreVia.Core.Objects.ProjectClosingEventHandler ObjectMgr_Event_ProjectClosing;
        public event PELTELOR.ElreVia.Core.Objects.ProjectClosedEventHandler ObjectMgr_Event_ProjectClosed;
        public event PELTELOR.ElreVia.Core.Objects.ProjectCreatedEventHandler ObjectMgr_Event_ProjectCreated;
        public event PELTELOR.ElreVia.Core.Objects.ProjectLoadedEventHandler ObjectMgr_Event_ProjectLoaded;
        public event PELTELOR.ElreVia.Core.Objects.ProjectDirtyChangedEventHandler ObjectMgr_Event_ProjectDirtyChanged;
        public event PELTELOR.ElreVia.Core.Objects.ProjectSavedEventHandler ObjectMgr_Event_ProjectSaved;
        public event PELTELOR.ElreVia.Core.Objects.ProjectSavingEventHandler ObjectMgr_Event_ProjectSaving;
        #endregion

        #region Attributes
        /// <summary>
        /// Each flag is set only after all handlers for its service are added. A retry then returns
        /// early and cannot subscribe the same handlers a second time.
        /// </summary>
        private bool _engineAttached;
        private bool _objectManagerAttached;
        #endregion
        
        /// <summary>
        /// Attaches both services first and checks afterwards. If both succeed here, the instance
        /// factory is never subscribed.
        /// </summary>
        public SystemEventsProvider()
        {
            attachToEngine();
            attachToObjectManager();

            if (!allEventsAttached())
                ComponentManager.Singleton.InstanceFactory.SystemInstanceCreated += InstanceFactory_SystemInstanceCreated;
        }

        /// <summary>
        /// True only when both the engine and the object manager have been hooked.
        /// </summary>
        private bool allEventsAttached()
        {
            return
                _engineAttached &&
                _objectManagerAttached;
        }

        /// <summary>
        /// Runs for every newly created system instance. Calling both attach methods again is
        /// cheap, since each returns at once when already attached or still unavailable. If a
        /// service never appears, this handler stays subscribed.
        /// </summary>
        private void InstanceFactory_SystemInstanceCreated(object sender, EventArgs e)
        {
            attachToEngine();
            attachToObjectManager();

            if (allEventsAttached())
                ComponentManager.Singleton.InstanceFactory.SystemInstanceCreated -= InstanceFactory_SystemInstanceCreated;
        }

        #region Attach
        private void attachToEngine()
        {
            // Returns early if already attached, so repeated retries add no duplicate handlers.
            if (_engineAttached == true) return;
            // Checks availability before touching APEnvironment.Engine. If the engine is missing,
            // this returns without setting the flag, so a later retry can attach.
            if (!ComponentManager.Singleton.InstanceFactory.IsSystemInstanceAvailable<IEngine>()) return;

            APEnvironment.Engine.Exiting += Engine_Exiting;
            APEnvironment.Engine.UIReady += Engine_UIReady; 
            // The primary-project switch comes from the engine's project collection, not from the
            // object manager.
            APEnvironment.Engine.Projects.PrimaryProjectSwitched += Projects_PrimaryProjectSwitched;
            _engineAttached = true;
        }

        private void attachToObjectManager()
        {
            // Uses the same guard pattern as attachToEngine, but applied to the object manager.
            if (_objectManagerAttached == true) return;
            if (!ComponentManager.Singleton.InstanceFactory.IsSystemInstanceAvailable<IObjectManager>()) return;

            APEnvironment.ObjectMgr.ObjectAdding += ObjectMgr_ObjectAdding;
            APEnvironment.ObjectMgr.ObjectAdded += ObjectMgr_ObjectAdded;
            APEnvironment.ObjectMgr.ObjectLoaded += ObjectMgr_ObjectLoaded;
            APEnvironment.ObjectMgr.ObjectModified += ObjectMgr_ObjectModified;
            APEnvironment.ObjectMgr.ObjectRemoving += ObjectMgr_ObjectRemoving;
            APEnvironment.ObjectMgr.ObjectRemoved += ObjectMgr_ObjectRemoved;
            APEnvironment.ObjectMgr.ObjectRenamed += ObjectMgr_ObjectRenamed;
            APEnvironment.ObjectMgr.ProjectClosed += ObjectMgr_ProjectClosed;
            APEnvironment.ObjectMgr.ProjectClosing += ObjectMgr_ProjectClosing;
            APEnvironment.ObjectMgr.ProjectCreated += ObjectMgr_ProjectCreated;
            APEnvironment.ObjectMgr.ProjectLoaded += ObjectMgr_ProjectLoaded;
            APEnvironment.ObjectMgr.ProjectDirtyChanged += ObjectMgr_ProjectDirtyChanged;
            APEnvironment.ObjectMgr.ProjectSaved += ObjectMgr_ProjectSaved;
            APEnvironment.ObjectMgr.ProjectSaving += ObjectMgr_ProjectSaving;
            _objectManagerAttached = true;
        }
        #endregion

        #region Virtual event method invocation
        public void OnFrameCreated()
        {
            // Raises the event with this provider as sender. Owner code must call this, since
            // nothing attached raises it.
            if (Frame_Created != null) Frame_Created(this, EventArgs.Empty);
        }
        #endregion

        #region System Event Sink
        #region ENGINE related

        /// <summary>
        /// The engine event has no parameters, so the event is raised with APEnvironment.Engine as
        /// sender and empty arguments.
        /// </summary>
        private void Engine_UIReady()
        {
            if (Engine_Event_UIReady != null) Engine_Event_UIReady(APEnvironment.Engine, EventArgs.Empty);
        }

        /// <summary>
        /// Raised the same way as UIReady, with the engine as sender.
        /// </summary>
        private void Engine_Exiting()
        {
            if (Engine_Event_Exiting != null) Engine_Event_Exiting(APEnvironment.Engine, EventArgs.Empty);
        }

        private void Projects_PrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            if (Engine_Event_PrimaryProjectSwitched != null)
                Engine_Event_PrimaryProjectSwitched(oldProject, newProject);
        }
        #endregion

        #region PROJECT related
        private void ObjectMgr_ObjectAdding(object sender, ObjectAddingEventArgs e)
        {
            if (ObjectMgr_Event_ObjectAdding != null)
                ObjectMgr_Event_ObjectAdding(sender, e);
        }

        private void ObjectMgr_ProjectClosing(object sender, ProjectClosingEventArgs e)
        {
            if (ObjectMgr_Event_ProjectClosing != null)
                ObjectMgr_Event_ProjectClosing(sender, e);
        }

        private void ObjectMgr_ProjectSaved(object sender, ProjectSavedEventArgs e)
        {
            if (ObjectMgr_Event_ProjectSaved != null)
                ObjectMgr_Event_ProjectSaved(sender, e);
        }

        private void ObjectMgr_ProjectSaving(object sender, ProjectSavingEventArgs e)
        {
            if (ObjectMgr_Event_ProjectSaving != null)
                ObjectMgr_Event_ProjectSaving(sender, e);
        }

        private void ObjectMgr_ProjectDirtyChanged(object sender, ProjectDirtyChangedEventArgs e)
        {
            if (ObjectMgr_Event_ProjectDirtyChanged != null)
                ObjectMgr_Event_ProjectDirtyChanged(sender, e);
        }

        private void ObjectMgr_ProjectLoaded(object sender, ProjectLoadedEventArgs e)
        {
            if (ObjectMgr_Event_ProjectLoaded != null)
                ObjectMgr_Event_ProjectLoaded(sender, e);
        }

        private void ObjectMgr_ProjectCreated(object sender, ProjectCreatedEventArgs e)
        {
            if (ObjectMgr_Event_ProjectCreated != null)
                ObjectMgr_Event_ProjectCreated(sender, e);
        }

        private void ObjectMgr_ProjectClosed(object sender, ProjectClosedEventArgs e)
        {
            if (ObjectMgr_Event_ProjectClosed != null)
                ObjectMgr_Event_ProjectClosed(sender, e);
        }

        private void ObjectMgr_ObjectRenamed(object sender, ObjectRenamedEventArgs e)
        {
            if (ObjectMgr_Event_ObjectRenamed != null)
                ObjectMgr_Event_ObjectRenamed(sender, e);
        }

        /// <summary>
        /// Passes the same cancel-arguments object along, so a subscriber's decision on it reaches
        /// the object manager.
        /// </summary>
        private void ObjectMgr_ObjectRemoving(object sender, ObjectCancelEventArgs e)
        {
            if (ObjectMgr_Event_ObjectRemoving != null)
                ObjectMgr_Event_ObjectRemoving(sender, e);
        }

        private void ObjectMgr_ObjectRemoved(object sender, ObjectRemovedEventArgs e)
        {
            if (ObjectMgr_Event_ObjectRemoved != null)
                ObjectMgr_Event_ObjectRemoved(sender, e);
        }

        private void ObjectMgr_ObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            if (ObjectMgr_Event_ObjectModified != null)
                ObjectMgr_Event_ObjectModified(sender, e);
        }

        private void ObjectMgr_ObjectLoaded(object sender, ObjectEventArgs e)
        {
            if (ObjectMgr_Event_ObjectLoaded != null)
                ObjectMgr_Event_ObjectLoaded(sender, e);
        }

        private void ObjectMgr_ObjectAdded(object sender, ObjectEventArgs e)
        {
            if (ObjectMgr_Event_ObjectAdded != null)
                ObjectMgr_Event_ObjectAdded(sender, e);
        }
        #endregion
        #endregion
    }
}
