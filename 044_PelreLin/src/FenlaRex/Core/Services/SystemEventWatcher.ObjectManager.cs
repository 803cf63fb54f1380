// Written for this build: the half of SystemEventWatcher that was not shipped. The shipped half calls
// AttachToObjectManager and holds the handlers; this half attaches them to the object manager's events.
using PELTELOR.ElreVia.Core.Objects;

namespace PelreLin.FenlaRex.Core.Services
{
    public partial class SystemEventWatcher
    {
        /// <summary>
        /// Attaches the handlers of this watcher to the project and object events of the object manager (once, when
        /// all system instances are available). A removal the host announces with other arguments than
        /// ObjectRemovingEventArgs is not validated.
        /// </summary>
        private void AttachToObjectManager()
        {
            IObjectManager8 objectMgr = ObjectMgr;
            if (objectMgr == null)
            {
                return;
            }

            objectMgr.ProjectLoading += OnProjectLoading;
            objectMgr.ProjectLoaded += OnProjectLoaded;
            objectMgr.ProjectLoadFinished += OnProjectLoadFinished;
            objectMgr.ProjectSaving += OnProjectSaving;
            objectMgr.ProjectClosing += OnProjectClosing;
            objectMgr.ProjectClosed += OnProjectClosed;
            objectMgr.ObjectAdding += OnObjectAdding;
            objectMgr.ObjectAdded += OnObjectAdded;
            objectMgr.ObjectRemoving += (sender, e) => OnObjectRemoving(sender, e as ObjectRemovingEventArgs);
            objectMgr.ObjectRemoved += OnObjectRemoved;
            objectMgr.ObjectModified += OnObjectModified;
            if (objectMgr is IObjectManager20 objectMgr20)
            {
                objectMgr20.ProjectCreating += OnProjectCreating;
            }
        }
    }
}
