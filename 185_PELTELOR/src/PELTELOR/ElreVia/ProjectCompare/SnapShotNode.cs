/*
 * Base for one node of a snapshot project source, identified by an object Guid and tied to its
 * owning source. It reads the object's current state from the source project through the object
 * manager and lazily caches a base node of type TNode. Once the source marks the node as taken,
 * the cached base node is dropped, and from then on GetObject and BaseNode throw
 * InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ProjectCompare
{
    abstract class SnapShotNode<TDS, TNode> : IProjectSourceNode, IVirtualPSNode
        where TDS : SnapShotProjectSource<TDS, TNode>
        where TNode : class
    {
        #region protected members

        protected readonly Guid _guid;
        protected readonly TDS _projectSource;
        TNode _baseNode;

        #endregion protected members
        #region internal interface

        internal abstract bool IsRootNode { get; }

        internal abstract TNode CreateBaseNode();

        #endregion internal interface
        #region IProjectSourceNode implementation

        /// <summary>
        /// Gets the parent project source node or null if the node has no parent (i.e. is a root node)
        /// </summary>
        public abstract IProjectSourceNode Parent { get; }

        /// <summary>
        /// Gets an array with the type of each embedded object or null.
        /// </summary>
        public abstract Type[] EmbeddedObjectTypes { get; }

        /// <summary>
        /// Gets the type of the object.
        /// </summary>
        public abstract Type ObjectType { get; }

        /// <summary>
        /// Gets the object name (without ambient path).
        /// </summary>
        public abstract string Name { get; }

        /// <summary>
        /// Forwards to the owning source, which sets this to -1 once the source project closes or
        /// the snapshot is disposed.
        /// </summary>
        public int SourceHandle { get { return this._projectSource.SourceHandle; } }

        public IObject GetObject()
        {
            CheckForgotten();
            // Accessed is set before the read, so it stays true even if the read throws.
            _accessed = true;
            // Reads from the source project's handle, not the snapshot's, and returns a clone with
            // MetaObject cleared.
            IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(this.SourceHandle, _guid);
            IObject res = (IObject)((ICloneable)mo.Object).Clone();
            res.MetaObject = null;
            return res;
        }

        bool _accessed;

        public bool Accessed { get { return _accessed; } }

        internal void CheckForgotten()
        {
            if (_taken)
                throw new InvalidOperationException("Outdated node in snapshot!");
        }

        bool _taken;

        /// <summary>
        /// Drops the cached base node and makes the node outdated for good; nothing clears the
        /// taken flag again.
        /// </summary>
        public virtual void MarkAsTaken()
        {
            _baseNode = default(TNode);
            this._taken = true;
        }

        public bool WasTaken { get { return _taken; } }

        public Guid ObjectGuid { get { return _guid; } }

        public IProjectSource ProjectSource
        {
            get { return _projectSource; }
        }

        #endregion IProjectSourceNode implementation
        #region IVirtualPSNode Members

        public abstract IEnumerable<IVirtualPSNode> ChildNodes
        {
            get;
        }

        #endregion
        #region IObjectInfo Members

        public abstract IObjectProperty[] GetProperties();

        #endregion
        #region Constructor

        public SnapShotNode(TDS projectSource, Guid guid)
        {
            this._projectSource = projectSource;
            this._guid = guid;
        }
        #endregion

        /// <summary>
        /// CreateBaseNode runs on first access and its result is cached; if it returns null, it
        /// runs again on the next access.
        /// </summary>
        protected TNode BaseNode
        {
            get
            {
                this.CheckForgotten();
                if (this._baseNode == null)
                    this._baseNode = this.CreateBaseNode();
                return this._baseNode;
            }
        }
    }
}
