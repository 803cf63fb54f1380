/*
 * Exposes Subversion state and operations on one project object to scripts. Status properties read
 * flag bits from the cached status for the object's ObjectId. Write operations gather object ids,
 * pass them through a selection-verification step (ValidateObjects or ConsolidatedObjectIds) for a
 * named action, and give the result to Common.ProjectServices along with Common.Reporter.
 * copied_to and GetObjectFor turn version-control virtual nodes back into script-visible objects.
 */
namespace PELTELOR.ElreVia.ScriptDriverSvn {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using PELTELOR.ElreVia;

    using PELTELOR.ElreVia.RevisionControlHooks;
    using PELTELOR.ElreVia.ScriptEngine;
    using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
    using PELTELOR.ElreVia.SubversionIntegration;
    using PELTELOR.ElreVia.SubversionIntegration.ScriptDriver;

    /// <summary>
    /// Abstract base that implements all five versions of the script-facing versioned-object
    /// interface with one set of members; each constructor only forwards to the base class.
    /// </summary>
    internal abstract class VersionedObject : ObjectInVersionedProject, IVersionedObject5, IVersionedObject4, IVersionedObject3, IVersionedObject2, IVersionedObject {
        public VersionedObject(IScriptObject obj)
            : base(obj) {
        }

        public VersionedObject(DeletedScriptObject obj)
            : base(obj) {
        }

        public VersionedObject(IScriptObject obj, ISvnObjectId id)
            : base(obj, id) {
        }

        public bool ignore_on_commit {
            get {
                // Every read asks the status cache again, so two reads can disagree if the cache
                // changes between them.
                ISvnCachedStatus status = Common.StatusCache.GetStatus(ObjectId);
                return (status.Flags & SvnCachedStatusFlags.IgnoreOnCommit) != 0;
            }
            // Setting true adds the ids verified for the ignore-on-commit action to the changelist
            // named "ignore-on-commit". Setting false removes the verified ids through
            // RemoveFromChangelist, which is given no changelist name.
            set {
                if (value) {
                    Common.ProjectServices.AddToChangeList(ConsolidatedObjectIds(SvnSelectionVerificationAction.ObjectsInIgnoreOnCommit), "ignore-on-commit", Common.Reporter);
                } else {
                    Common.ProjectServices.RemoveFromChangelist(ConsolidatedObjectIds(SvnSelectionVerificationAction.ObjectsNotInIgnoreOnCommit), Common.Reporter);
                }
            }
        }

        public bool is_locked {
            get {
                ISvnCachedStatus status = Common.StatusCache.GetStatus(ObjectId);
                return (status.Flags & SvnCachedStatusFlags.Locked) != 0;
            }
        }

        public bool has_modifications {
            get {
                ISvnCachedStatus status = Common.StatusCache.GetStatus(ObjectId);
                // Reports no modification only when both statuses are Normal, the object is not
                // deleted, and none of the ChangeList, Obstructed or TreeConflict flags is set. So
                // an unchanged file that sits in any changelist still counts as modified.
                if (status.DirectoryStatus == SvnStatus.Normal && status.FileStatus == SvnStatus.Normal && !is_deleted &&
                    (status.Flags & (SvnCachedStatusFlags.ChangeList | SvnCachedStatusFlags.Obstructed | SvnCachedStatusFlags.TreeConflict)) == 0) {
                    return false;
                } else {
                    return true;
                }
            }
        }

        public bool has_deleted_children {
            get {
                ISvnCachedStatus status = Common.StatusCache.GetStatus(ObjectId);
                return (status.Flags & SvnCachedStatusFlags.HasDeletedChildren) != 0;
            }
        }

        public bool is_external {
            get {
                ISvnCachedStatus status = Common.StatusCache.GetStatus(ObjectId);
                return (status.Flags & SvnCachedStatusFlags.OnExternalsDefinition) != 0;
            }
        }

        public void revert(bool recursive) {
            // A deleted node can only be reverted together with its children.
            if (is_deleted && !recursive) {
                // Error: trying to revert one particular deleted node non-recursively
                throw new InvalidOperationException(Resources.TryToRevertADeletedNodeNonRecursively);
            }
            // The object's own id goes first and any children follow. The whole list is then
            // checked for the overwrite action before RevertToBase runs.
            List<ISvnObjectId> ids = new List<ISvnObjectId>();
            ids.Add(ObjectId);
            if (recursive) {
                List<ISvnObjectInfo> children = new List<ISvnObjectInfo>();
                AbstractObjectIdOwner.AddChildren(ObjectId, children);
                ids.AddRange(children.ConvertAll(delegate(ISvnObjectInfo info) { return info.ObjectId; }));
            }
            var current = Svn.CurrentContext.ValidateObjects(SvnSelectionVerificationAction.OverwriteObjects, ids);
            Common.ProjectServices.RevertToBase(current, false, SvnDepth.Unknown, Common.Reporter, false);
        }

        /// <summary>
        /// Unlike revert, this passes only ObjectId with no verification step. The recursive flag
        /// goes straight to ProjectServices.Revert.
        /// </summary>
        public void revert_to_revision(long revision, bool recursive) {
            ISvnRevision rev = Common.ConvertRevision(revision);
            List<ISvnObjectId> ids = new List<ISvnObjectId>();
            ids.Add(ObjectId);
            Common.ProjectServices.Revert(ids, rev, Common.Reporter, recursive, false, true);
        }

        /// <summary>
        /// Same path as the numeric overload; only the conversion of the revision differs.
        /// </summary>
        public void revert_to_revision(DateTime revision, bool recursive) {
            ISvnRevision rev = Common.ConvertRevision(revision);
            List<ISvnObjectId> ids = new List<ISvnObjectId>();
            ids.Add(ObjectId);
            Common.ProjectServices.Revert(ids, rev, Common.Reporter, recursive, false, true);
        }

        public void commit(string message, bool recursive, bool keep_locks, bool keep_changelists) {
            ICollection<ISvnObjectId> ids;

            // When recursive, children are collected first and the object's own id is appended
            // last. Otherwise the one-element ObjectIdAsArray is used.
            if (recursive) {
                ids = AbstractObjectIdOwner.GetChildren(ObjectId, true).ConvertAll<ISvnObjectId>(AbstractObjectIdOwner.GetId);
                ids.Add(ObjectId);
            } else {
                ids = ObjectIdAsArray;
            }

            // Verification may return a different collection, and that collection replaces ids for
            // the commit.
            ids = Svn.CurrentContext.ValidateObjects(SvnSelectionVerificationAction.CommitObjects, ids);
            Common.ProjectServices.Commit(ids, message, keep_locks, keep_changelists, null, Common.Reporter);
        }

        /// <summary>
        /// Instances of this type report true.
        /// </summary>
        public override bool is_versioned {
            get { return true; }
        }

        public IList<object> copied_to {
            get {
                IRcsVirtualProjectNode node = Common.ProjectServices.GetRcsVirtualNode(ObjectId);
                IList<IRcsVirtualProjectNode> copiedTo = node.CopiedTo;
                // With no copies, the result is an empty Python tuple rather than null.
                if (copiedTo == null || copiedTo.Count == 0) {
                    return APEnvironment.ScriptEngine.CreatePythonTuple();
                }

                // OfType<object> drops the nulls that GetObjectFor returns for nodes it cannot
                // map.
                return APEnvironment.ScriptEngine.CreatePythonTuple(copiedTo.Select(GetObjectFor).OfType<object>());
            }
        }

        /// <summary>
        /// Maps a virtual node to a script object. A deleted node becomes a wrapped
        /// DeletedScriptObject built from its deleted PS node. An object node is recreated from its
        /// ObjectGuid. The root node maps to the project. Any other node, or null, gives null.
        /// </summary>
        internal object GetObjectFor(IRcsVirtualProjectNode node) {
            if (node == null) {
                return null;
            }
            if (node.IsDeleted) {
                var id = Common.ProjectServices.GetObjectIdFor(node);
                var psNode = (ISvnDeletedPSNode)Common.ProjectServices.GetPsNodeFor(id);
                IDeletedScriptObject scriptObject = new DeletedScriptObject(psNode, _project);
                return APEnvironment.ScriptEngine.CreateExtendedObject<IDeletedScriptObject>(scriptObject);
            } else {
                IRcsVirtualObjectNode objNode = node as IRcsVirtualObjectNode;
                if (objNode != null) {
                    return APEnvironment.ScriptDriverProjects.CreateScriptObject(_project.Extender, objNode.ObjectGuid);
                } else if (node == node.RootNode) {
                    return _project;
                } else {
                    return null;
                }
            }
        }

        /// <summary>
        /// Ids come from ConsolidatedObjectIds for the lock action, and stealLock is forwarded
        /// unchanged. The overloads that take recursive pass that flag on to Lock or Unlock.
        /// </summary>
        public void @lock(string message, bool stealLock) {
            Common.ProjectServices.Lock(ConsolidatedObjectIds(SvnSelectionVerificationAction.LockObjects), message, stealLock, Common.Reporter);
        }

        public void unlock() {
            Common.ProjectServices.Unlock(ConsolidatedObjectIds(SvnSelectionVerificationAction.UnlockObjects), Common.Reporter);
        }

        public void @lock(string message, bool stealLock, bool recursive) {
            Common.ProjectServices.Lock(ConsolidatedObjectIds(SvnSelectionVerificationAction.LockObjects), message, stealLock, recursive, Common.Reporter);
        }

        public void unlock(bool recursive) {
            Common.ProjectServices.Unlock(ConsolidatedObjectIds(SvnSelectionVerificationAction.UnlockObjects), recursive, Common.Reporter);
        }

        public SubversionIntegration.ScriptDriver.ISvnInfo info {
            get {
                // The query uses depth Files and the "none" revision. The first entry whose kind
                // is File is wrapped and returned, and null is returned if there is no such entry.
                IEnumerable<SubversionIntegration.ISvnInfo> infos = Common.ProjectServices.GetInfo(ObjectId, Common.NoneRevision, SvnDepth.Files, null, null);
                foreach (SubversionIntegration.ISvnInfo info in infos) {
                    if (info.NodeKind == SvnNodeKind.File) {
                        return new SvnInfo(info);
                    }
                }
                return null;
            }
        }

        public bool has_conflict {
            get {
                ISvnCachedStatus status = Common.StatusCache.GetStatus(ObjectId);
                // True when either the file or the directory status is Conflicted or Obstructed.
                // The TreeConflict flag used by has_modifications is not checked here.
                if (status.FileStatus == SvnStatus.Conflicted || status.FileStatus == SvnStatus.Obstructed
                    || status.DirectoryStatus == SvnStatus.Conflicted || status.DirectoryStatus == SvnStatus.Obstructed) {
                    return true;
                }
                return false;
            }
        }
    }
}
