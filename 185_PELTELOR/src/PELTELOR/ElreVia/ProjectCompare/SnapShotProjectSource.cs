/*
 * Exposes the objects of an open source project as a separate snapshot project backed by this
 * source. The constructor builds one node per source object, creates a temporary working directory
 * and a new project in it, then listens to object manager events. Before a source object is
 * modified, renamed, moved or removed, or before the source project closes, the affected node is
 * rescued: the ObjectTakeOverRequired handler receives it, and the node is then marked as taken.
 * Closing the snapshot project disposes this source and deletes the directory on the next idle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using System.IO;

namespace PELTELOR.ElreVia.ProjectCompare
{
    abstract class SnapShotProjectSource<TDS, TNode> : ISnapshotProjectSource
        where TDS : SnapShotProjectSource<TDS, TNode>
        where TNode : class
    {
        readonly string _wcDir;
        int _sourceHandle;
        int _snapshotHandle;
        readonly ProjectSourceFlags _flags;

        public event EventHandler<ObjectTakeOverRequiredEventArgs> ObjectTakeOverRequired;
        readonly Dictionary<Guid, SnapShotNode<TDS, TNode>> _nodesByGuid = new Dictionary<Guid, SnapShotNode<TDS, TNode>>();
        readonly List<IProjectSourceNode> _rootNodes = new List<IProjectSourceNode>();

        public SnapShotProjectSource(int sourceHandle, ProjectSourceFlags flags, params Guid[] attributes)
        {
            // Temporary and persistent caching exclude each other; either one alone, or neither,
            // is accepted.
            if (flags.HasFlag(ProjectSourceFlags.TemporaryCache) && flags.HasFlag(ProjectSourceFlags.PersistentCache))
                throw new ArgumentException("Cannot combine ProjectSourceFlags Temporary and Persistent", "flags");
            this._flags = flags;
            this._sourceHandle = sourceHandle;

            // Snapshots need the IProjects5 interface of the projects service; older engines fail
            // here, before any directory is created.
            IProjects5 newProjects = APEnvironment.Engine.Projects as IProjects5;
            if (newProjects == null)
                throw new InvalidOperationException(Properties.Resources.SnapshotRequiresNewerEngineAndObjectManager);

            var sourceProject = newProjects.GetProjectByHandle(sourceHandle);

            // Nodes are filled before the project is created, so RootObjects and the indexer are
            // populated when this object is handed to CreateProject.
            FillNodes();

            _wcDir = CreateWorkingDirectory();
            string currentProfileName;
            Profile profile;
            // If the source project reports no profile, the environment's current profile and
            // profile name are used instead.
            APEnvironment.ObjectMgr.GetProfile(sourceHandle, out profile, out currentProfileName);
            if (profile == null)
            {
                profile = APEnvironment.Profile;
                currentProfileName = APEnvironment.ProfileName;
            }
            // The snapshot project gets the same file name as the source project, but inside the
            // new working directory.
            IProject project = newProjects.CreateProject(_wcDir, Path.GetFileName(sourceProject.Path), currentProfileName, profile, this, attributes);
            this._snapshotHandle = project.Handle;
            // Subscription comes after the snapshot handle is assigned, because the handlers
            // compare event handles against it.
            SubscribeToEvents();
        }


        public int SourceHandle { get { return this._sourceHandle; } }

        public int SnapshotHandle { get { return this._snapshotHandle; } }

        abstract protected SnapShotNode<TDS, TNode> CreateNode(Guid guid);

        void FillNodes()
        {
            Guid[] objects = APEnvironment.ObjectMgr.GetAllObjects(this._sourceHandle);
            foreach (Guid guid in objects)
            {
                var node = CreateNode(guid);
                // Add throws if the object manager returns a Guid twice.
                this._nodesByGuid.Add(guid, node);
                if (node.IsRootNode)
                    this._rootNodes.Add(node);
            }
        }

        #region Event Handling: Event Forwarding & Rescuing Objects before Deletion or Modification

        void SubscribeToEvents()
        {
            APEnvironment.ObjectMgr.ObjectModifying += new ObjectEventHandler(ObjectMgr_ObjectModifying);
            APEnvironment.ObjectMgr.ObjectPropertyModifying += new ObjectPropertyModifyingEventHandler(ObjectMgr_ObjectPropertyModifying);
            APEnvironment.ObjectMgr.ObjectRemoving += new ObjectCancelEventHandler(ObjectMgr_ObjectRemoving);
            APEnvironment.ObjectMgr.ObjectRenaming += new ObjectRenamingEventHandler(ObjectMgr_ObjectRenaming);
            APEnvironment.ObjectMgr.ObjectMoving += new ObjectMovingEventHandler(ObjectMgr_ObjectMoving);
            APEnvironment.ObjectMgr.ProjectClosing += new ProjectClosingEventHandler(ObjectMgr_ProjectClosing);
            APEnvironment.ObjectMgr.ProjectClosed += new ProjectClosedEventHandler(ObjectMgr_ProjectClosed);
        }

        /// <summary>
        /// ProjectClosed is left subscribed here; ObjectMgr_ProjectClosed removes itself after
        /// calling Dispose.
        /// </summary>
        void UnsubscribeFromEvents()
        {
            APEnvironment.ObjectMgr.ObjectModifying -= new ObjectEventHandler(ObjectMgr_ObjectModifying);
            APEnvironment.ObjectMgr.ObjectPropertyModifying -= new ObjectPropertyModifyingEventHandler(ObjectMgr_ObjectPropertyModifying);
            APEnvironment.ObjectMgr.ObjectRemoving -= new ObjectCancelEventHandler(ObjectMgr_ObjectRemoving);
            APEnvironment.ObjectMgr.ObjectRenaming -= new ObjectRenamingEventHandler(ObjectMgr_ObjectRenaming);
            APEnvironment.ObjectMgr.ObjectMoving -= new ObjectMovingEventHandler(ObjectMgr_ObjectMoving);
            APEnvironment.ObjectMgr.ProjectClosing -= new ProjectClosingEventHandler(ObjectMgr_ProjectClosing);
        }

        /// <summary>
        /// When the snapshot project closes, the source disposes itself and leaves directory
        /// deletion to the next Application.Idle. When the source project closes, only the source
        /// handle is reset to -1, so later source events no longer match.
        /// </summary>
        void ObjectMgr_ProjectClosed(object sender, ProjectClosedEventArgs e)
        {
            if (e.ProjectHandle == _snapshotHandle)
            {
                this.Dispose();
                APEnvironment.ObjectMgr.ProjectClosed -= new ProjectClosedEventHandler(ObjectMgr_ProjectClosed);
                Application.Idle += Application_Idle;
            }
            else if (e.ProjectHandle == _sourceHandle)
                _sourceHandle = -1;
        }

        void Application_Idle(object sender, EventArgs e)
        {
            try
            {
                // Deletion errors are swallowed and the handler unsubscribes anyway, so deletion
                // is attempted on a single idle event only.
                LongPathDirectory.DeleteStubbornly(_wcDir, true, true, true, false, 10);
            }
            catch
            { }
            Application.Idle -= Application_Idle;
        }

        /// <summary>
        /// Every node is rescued while the source project closes; nodes already taken are skipped
        /// in RescueObject.
        /// </summary>
        void ObjectMgr_ProjectClosing(object sender, ProjectClosingEventArgs e)
        {
            if (e.ProjectHandle == _sourceHandle)
                foreach (var node in _nodesByGuid.Values)
                    RescueObject(node);
        }

        void ObjectMgr_ObjectRemoving(object sender, ObjectCancelEventArgs e)
        {
            if (e.ProjectHandle == _sourceHandle)
                RescueObject(e.ObjectGuid);
        }

        void ObjectMgr_ObjectRenaming(object sender, ObjectRenamingEventArgs e)
        {
            if (e.ProjectHandle == _sourceHandle)
                RescueObject(e.ObjectGuid);
        }

        void ObjectMgr_ObjectModifying(object sender, ObjectEventArgs e)
        {
            if (e.ProjectHandle == _sourceHandle)
                RescueObject(e.ObjectGuid);
        }

        void ObjectMgr_ObjectMoving(object sender, ObjectMovingEventArgs e)
        {
            if (e.ProjectHandle == _sourceHandle)
                RescueObject(e.ObjectGuid);
        }

        void ObjectMgr_ObjectPropertyModifying(object sender, ObjectPropertyCancelEventArgs e)
        {
            if (e.ProjectHandle == _sourceHandle)
                RescueObject(e.ObjectGuid);
        }

        /// <summary>
        /// Guids that are not in the snapshot, such as objects created after construction, are
        /// ignored.
        /// </summary>
        void RescueObject(Guid guid)
        {
            SnapShotNode<TDS, TNode> node;
            if (_nodesByGuid.TryGetValue(guid, out node))
                RescueObject(node);
        }

        /// <summary>
        /// Each node is handed over at most once. Without a subscriber, the
        /// InvalidOperationException propagates and the node stays untaken. An
        /// InvalidObjectGuidException from the handler is ignored, and the node is still marked as
        /// taken.
        /// </summary>
        void RescueObject(SnapShotNode<TDS, TNode> node)
        {
            if (node.WasTaken)
                return;

            try
            {
                var handler = ObjectTakeOverRequired;
                if (handler == null)
                    throw new InvalidOperationException("Cannot Push Object when no take over handler is present!");
                handler(this, new ObjectTakeOverRequiredEventArgs(node));
            }
            catch (InvalidObjectGuidException)
            { }
            node.MarkAsTaken();
        }
        #endregion

        /// <summary>
        /// Draws random Guid names under the temp path until one does not exist, then creates that
        /// directory.
        /// </summary>
        static string CreateWorkingDirectory()
        {
            string dir;
            do
            {
                dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.Guid.NewGuid().ToString());
            } while (System.IO.Directory.Exists(dir));
            System.IO.Directory.CreateDirectory(dir);
            return dir;
        }

        #region IProjectSource Members

        public ProjectSourceFlags Flags
        {
            get { return _flags; }
        }

        /// <summary>
        /// Clears the nodes and sets both handles to -1; ToString treats exactly that state as
        /// disposed.
        /// </summary>
        public void Dispose()
        {
            this._nodesByGuid.Clear();
            this._rootNodes.Clear();
            this.UnsubscribeFromEvents();
            this._sourceHandle = -1;
            this._snapshotHandle = -1;
        }

        public ICollection<IProjectSourceNode> RootObjects
        {
            get { return _rootNodes; }
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown Guid and InvalidOperationException for a
        /// taken node.
        /// </summary>
        public IProjectSourceNode this[Guid guid]
        {
            get
            {
                var node = _nodesByGuid[guid];
                node.CheckForgotten(); // we MUST check here, we must NOT spare access to a taken!!! node. Otherwise we are in trouble, because this Item may have been created ad hoc due to parent/child changes!
                return node;
            }
        }

        /// <summary>
        /// Unlike the indexer, this does not check whether the node was taken.
        /// </summary>
        internal SnapShotNode<TDS, TNode> ByGuid(Guid guid)
        {
            return _nodesByGuid[guid];
        }

        /// <summary>
        /// Rescues one untaken node, in dictionary enumeration order, and returns whether any
        /// untaken nodes remain, so callers can loop until it returns false.
        /// </summary>
        public bool PushOneUntakenObject()
        {
            SnapShotNode<TDS, TNode> node = this._nodesByGuid.Values
                .Where(x => !x.WasTaken)
                .FirstOrDefault();
            if (node != null)
                RescueObject(node);
            return this.HasUntakenObjects;
        }

        public bool HasUntakenObjects
        {
            get { return this._nodesByGuid.Values.Any(x => !x.WasTaken); }
        }

        #endregion

        #region ToString
        /// <summary>
        /// Gives, for example, "MOSnapShot(3-&gt;7): 120 (5, 2)": the source and snapshot handles,
        /// the node count, and the accessed and taken counts.
        /// </summary>
        public override string ToString()
        {
            if (_sourceHandle == -1 && _snapshotHandle == -1 && _nodesByGuid.Count == 0)
                return string.Format("{0} (disposed)", GetType().Name);
            return string.Format("{0}({1}->{2}): {3} ({4}, {5})", GetType().Name, _sourceHandle, _snapshotHandle, _nodesByGuid.Count, _nodesByGuid.Values.Where(x => x.Accessed).Count(), _nodesByGuid.Values.Where(x => x.WasTaken).Count());
        }
        #endregion
    }
}
