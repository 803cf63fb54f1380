/*
 * Exposes a single Subversion-managed project to scripts by implementing a stack of
 * versioned-project interfaces, each call being forwarded to the shared project services. Most
 * operations first turn the script's selection into object ids. When none are given, that is
 * either the project node itself or every object in the project. The ids then go through the
 * current context's validation for that action, and the result goes to the matching service call
 * with the common reporter. Overloads that take a string URL or omit a trailing flag build a Uri
 * or supply the default, then re-dispatch through an interface cast, so each behavior lives in one
 * overload. Configuration properties fetch a fresh project-configuration object on every access.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.SubversionIntegration;

namespace PELTELOR.ElreVia.ScriptDriverSvn
{
    using ScriptDriver = PELTELOR.ElreVia.SubversionIntegration.ScriptDriver;

    /// <summary>
    /// Declares no fields of its own. Every member works from the inherited project reference and
    /// object id, so each call re-queries the services rather than caching state.
    /// </summary>
    internal sealed class VersionedProject : AbstractObjectIdOwner,
        ScriptDriver.IVersionedProject7, ScriptDriver.IVersionedProject6, ScriptDriver.IVersionedProject5,
        ScriptDriver.IVersionedProject4, ScriptDriver.IVersionedProject3, ScriptDriver.IVersionedProject2,
        ScriptDriver.IVersionedProject, ScriptDriver.IProvidesIsVersioned
    {
        /// <summary>
        /// The base keeps the project, which later members reach as `_project` and `ObjectId`.
        /// </summary>
        internal VersionedProject(IScriptProject project)
            : base(project)
        {
        }

        /// <summary>
        /// A new one-element array on every read, used where a collection of ids is required but
        /// only the project node itself should be targeted.
        /// </summary>
        internal ISvnObjectId[] ObjectIdAsArray
        {
            get
            {
                return new ISvnObjectId[] { ObjectId };
            }
        }

        public void commit(string message, IEnumerable<object> objects, bool bKeepLocks, bool bKeepChangelists)
        {
            IEnumerable<ISvnObjectId> ids;
            // A null or empty selection commits the whole project by creating ids for all its
            // objects, not just the project node.
            if (objects == null || Common.IsEmpty(objects))
            {
                ids = Common.CreateAllObjectIds(_project);
            }
            else
            {
                ids = Common.GetObjectIds(objects);
            }

            // Validation returns the set actually committed, so it replaces the ids; anything it
            // drops is never sent to Commit.
            ids = Svn.CurrentContext.ValidateObjects(SvnSelectionVerificationAction.Commit, ids);
            Common.ProjectServices.Commit(ids, message, bKeepLocks, bKeepChangelists, null, Common.Reporter);
        }

        public void disconnect()
        {
            // Acts on the project handle directly, with no selection validation step.
            Common.ProjectServices.DisconnectProject(_project.handle, Common.Reporter, false);
        }

        public void mark_as_resolved()
        {
            // Marks only the project node as resolved, after validating it for the ResolveConflict
            // action.
            Common.ProjectServices.Resolved(Svn.CurrentContext.ValidateObjects(SvnSelectionVerificationAction.ResolveConflict, ObjectIdAsArray), Common.Reporter);
        }

        public void revert(bool bRecursive)
        {
            ICollection<ISvnObjectId> ids;
            // Recursive revert gathers status for the whole tree (infinite depth), consolidates it
            // and then reverts each reported object by its own id.
            if (bRecursive)
            {
                IList<ISvnStatusInfo> infos = Common.ProjectServices.GetStatus(ObjectId, false, SvnDepth.Infinity, false, null, Common.Reporter);
                infos = Common.CommonServices.ConsolidateStatusInfos(infos);
                ids = new List<ISvnObjectId>(infos.Count);
                foreach (ISvnStatusInfo info in infos)
                {
                    ids.Add(info.ObjectInfo.ObjectId);
                }
            }
            else
            {
                ids = ObjectIdAsArray;
            }

            // Only the recursive path can reach this with zero ids, when status reports nothing;
            // returning early skips validation and the revert call entirely.
            if (ids.Count == 0)
            {
                return;
            }

            ids = Svn.CurrentContext.ValidateObjects(SvnSelectionVerificationAction.Revert, ids);
            // Depth is left Undefined because the id list already names every object to revert
            // explicitly.
            Common.ProjectServices.RevertToBase(ids, false, SvnDepth.Undefined, Common.Reporter, false);
        }

        /// <summary>
        /// The cast to the interface reaches the five-argument overload, so this form always
        /// updates with tree-conflict prevention off.
        /// </summary>
        public void update(IEnumerable<object> objects, bool bRecursive, bool bOmitExternals)
        {
            ((ScriptDriver.IVersionedProject7)this).update(objects, bRecursive, bOmitExternals, false);
        }

        public void update(IEnumerable<object> objects, bool bRecursive, bool bOmitExternals, bool bPreventTreeConflicts)
        {
            // Unlike commit, only null falls back, and it falls back to the project node rather
            // than all objects; an empty sequence is passed on as an empty id set.
            ICollection<ISvnObjectId> ids = (objects != null) ? Common.GetObjectIds(objects) : ObjectIdAsArray;
            ISvnRevision revision = Common.HeadRevision;
            // Validation can change both the ids and, through the ref parameter, the revision, so
            // the revision used starts as HEAD but is whatever validation leaves.
            ids = Svn.CurrentContext.ValidateObjectsForUpdate(ids, ref revision, bRecursive, bOmitExternals);
            // Non-recursive updates use Files depth, so the selected items still bring along their
            // immediate file children.
            SvnDepth depth = bRecursive ? SvnDepth.Infinity : SvnDepth.Files;
            Common.ProjectServices.Update(ids, revision, depth, bOmitExternals, Common.Reporter, bPreventTreeConflicts, false, true);
        }

        public void update_to(long revision, IEnumerable<object> objects,
                              bool bRecursive, bool bOmitExternals)
        {
            ((ScriptDriver.IVersionedProject7)this).update_to(revision, objects, bRecursive, bOmitExternals, false);
        }

        public void update_to(long revision, IEnumerable<object> objects,
                              bool bRecursive, bool bOmitExternals, bool bPreventTreeConflicts)
        {
            ICollection<ISvnObjectId> ids = (objects != null) ? Common.GetObjectIds(objects) : ObjectIdAsArray;
            // Same flow as the HEAD update, except that the numeric revision is converted first
            // and then passed through validation, which may adjust it.
            ISvnRevision optRevision = Common.ConvertRevision(revision);
            ids = Svn.CurrentContext.ValidateObjectsForUpdate(ids, ref optRevision, bRecursive, bOmitExternals);
            SvnDepth depth = bRecursive ? SvnDepth.Infinity : SvnDepth.Files;
            Common.ProjectServices.Update(ids, optRevision, depth, bOmitExternals, Common.Reporter, bPreventTreeConflicts, false, true);
        }

        public void update_to(DateTime revision, IEnumerable<object> objects,
                              bool bRecursive, bool bOmitExternals)
        {
            ((ScriptDriver.IVersionedProject7)this).update_to(revision, objects, bRecursive, bOmitExternals, false);
        }

        public void update_to(DateTime revision, IEnumerable<object> objects,
                              bool bRecursive, bool bOmitExternals, bool bPreventTreeConflicts)
        {
            ICollection<ISvnObjectId> ids = (objects != null) ? Common.GetObjectIds(objects) : ObjectIdAsArray;
            // A point in time is converted to a revision the same way, and validation may still
            // replace it.
            ISvnRevision optRevision = Common.ConvertRevision(revision);
            ids = Svn.CurrentContext.ValidateObjectsForUpdate(ids, ref optRevision, bRecursive, bOmitExternals);
            SvnDepth depth = bRecursive ? SvnDepth.Infinity : SvnDepth.Files;
            Common.ProjectServices.Update(ids, optRevision, depth, bOmitExternals, Common.Reporter, bPreventTreeConflicts, false, true);
        }

        public void @switch(string stUrl)
        {
            // Throws UriFormatException when the string is not a valid absolute URI, before any
            // switch is attempted.
            Uri url = new Uri(stUrl);
            ((ScriptDriver.IVersionedProject)this).@switch(url);
        }

        public void @switch(Uri url)
        {
            // Switching has no validation step and always targets the project handle at HEAD.
            ISvnRevision rev = Common.HeadRevision;
            Common.ProjectServices.Switch(_project.handle, url, rev, Common.Reporter, false);
        }

        public void @switch(string stUrl, long revision)
        {
            Uri url = new Uri(stUrl);
            ((ScriptDriver.IVersionedProject)this).@switch(url, revision);
        }

        public void @switch(Uri url, long revision)
        {
            ISvnRevision rev = Common.ConvertRevision(revision);
            Common.ProjectServices.Switch(_project.handle, url, rev, Common.Reporter, false);
        }

        public void @switch(string stUrl, DateTime revision)
        {
            Uri url = new Uri(stUrl);
            ((ScriptDriver.IVersionedProject)this).@switch(url, revision);
        }

        public void @switch(Uri url, DateTime revision)
        {
            ISvnRevision rev = Common.ConvertRevision(revision);
            Common.ProjectServices.Switch(_project.handle, url, rev, Common.Reporter, false);
        }

        public void revalidate_locks()
        {
            Common.ProjectServices.RevalidateLocks(_project.handle, Common.Reporter);
        }

        public bool is_versioned
        {
            get
            {
                // Constant true, because this wrapper only ever represents a project that is under
                // version control.
                return true;
            }
        }

        public void merge(string url, SvnMergeFlags flags, object revison_ranges)
        {
            ((ScriptDriver.IVersionedProject2)this).merge(new Uri(url), flags, revison_ranges);
        }

        public void merge(Uri url, SvnMergeFlags flags, object revison_ranges)
        {
            // Null input, or a single value that parses to null, leaves ranges null, and that null
            // is forwarded to Merge unchanged.
            IEnumerable<ISvnRevisionRange> ranges = null;
            // A sequence other than a string is parsed as a sequence of ranges. A string or any
            // other non-enumerable value is parsed as one range.
            if (revison_ranges is IEnumerable && !(revison_ranges is string))
            {
                ranges = Common.ParseRevisionRanges((IEnumerable)revison_ranges);
            }
            else if (revison_ranges != null)
            {
                ISvnRevisionRange range = Common.ParseRevisionRange(revison_ranges);
                if (range != null)
                    ranges = new ISvnRevisionRange[] { range };
            }

            Common.ProjectServices.Merge(_project.handle, url, ranges, flags, Common.Reporter);
        }

        private ISvnProjectConfiguration ProjectConfiguration
        {
            // Fetched anew on each access, so a setter writes to the configuration object returned
            // at that moment.
            get { return Common.ProjectServices.GetProjectConfiguration(_project.handle); }
        }

        public SvnConflictResolutionMode effective_conflict_resolution_mode
        {
            // The effective modes are read-only here, while their project-level counterparts below
            // can also be set.
            get { return this.ProjectConfiguration.EffectiveConflictResolutionMode; }
        }

        public SvnConflictResolutionMode project_conflict_resolution_mode
        {
            get { return this.ProjectConfiguration.ProjectConflictResolutionMode; }
            set { this.ProjectConfiguration.ProjectConflictResolutionMode = value; }
        }

        public SvnAutoLockingMode effective_auto_locking_mode
        {
            get { return this.ProjectConfiguration.EffectiveAutoLockingMode; }
        }

        public SvnAutoLockingMode project_auto_locking_mode
        {
            get { return this.ProjectConfiguration.ProjectAutoLockingMode; }
            set { this.ProjectConfiguration.ProjectAutoLockingMode = value; }
        }

        public SvnConflictUseMarkerMode project_conflict_resolution_use_markers
        {
            get { return this.ProjectConfiguration.ProjectConflictResolutionUseMarkers; }
            set { this.ProjectConfiguration.ProjectConflictResolutionUseMarkers = value; }
        }

        public SvnConflictUseMarkerMode effective_conflict_resolution_use_markers
        {
            get { return this.ProjectConfiguration.EffectiveConflictResolutionUseMarkers; }
        }

        public void @lock(IEnumerable<object> objects, string message, bool steal_lock)
        {
            IEnumerable<ISvnObjectId> ids;
            // Same rule as commit: a null or empty selection locks every object in the project.
            if (objects == null || Common.IsEmpty(objects))
            {
                ids = Common.CreateAllObjectIds(_project);
            }
            else
            {
                ids = Common.GetObjectIds(objects);
            }

            ids = Svn.CurrentContext.ValidateObjects(SvnSelectionVerificationAction.Lock, ids);
            Common.ProjectServices.Lock(ids, message, steal_lock, Common.Reporter);
        }

        public void unlock(IEnumerable<object> objects)
        {
            IEnumerable<ISvnObjectId> ids;
            // A null or empty selection unlocks every object in the project, mirroring lock.
            if (objects == null || Common.IsEmpty(objects))
            {
                ids = Common.CreateAllObjectIds(_project);
            }
            else
            {
                ids = Common.GetObjectIds(objects);
            }

            ids = Svn.CurrentContext.ValidateObjects(SvnSelectionVerificationAction.Unlock, ids);
            Common.ProjectServices.Unlock(ids, Common.Reporter);
        }

        private void Copy(Uri newLocation, string commit_message, ISvnRevision copyRevision, bool switch_to_new_location)
        {
            // The copy completes before any switch, and the switch goes to HEAD of the new
            // location rather than to the revision that was copied.
            Common.ProjectServices.Copy(_project.handle, newLocation, commit_message, copyRevision, Common.Reporter);
            if (switch_to_new_location)
            {
                Common.ProjectServices.Switch(_project.handle, newLocation, Common.HeadRevision, Common.Reporter, false);
            }
        }

        public void copy(Uri newLocation, string commit_message, bool base_revision, bool switch_to_new_location = false)
        {
            // True copies from BASE and false from WORKING, which in Subversion terms includes
            // uncommitted local changes.
            ISvnRevision copyRevision = base_revision ? Common.S_BASE_REVISION.Value : Common.S_WORKING_REVISION.Value;
            Copy(newLocation, commit_message, copyRevision, switch_to_new_location);
        }

        public void copy(string newLocation, string commit_message, bool base_revision, bool switch_to_new_location = false)
        {
            ((ScriptDriver.IVersionedProject6)this).copy(new Uri(newLocation), commit_message, base_revision,
                                                         switch_to_new_location);
        }

        public void copy(Uri newLocation, string commit_message, long source_revision,
                         bool switch_to_new_location = false)
        {
            // A numeric source revision is built by the common services directly rather than
            // through Common.ConvertRevision.
            ISvnRevision copyRevision = APEnvironment.SvnIntegrationOrNull.CommonServices.CreateRevision(source_revision);
            Copy(newLocation, commit_message, copyRevision, switch_to_new_location);
        }

        public void copy(string newLocation, string commit_message, long source_revision,
                         bool switch_to_new_location = false)
        {
            ((ScriptDriver.IVersionedProject6)this).copy(new Uri(newLocation), commit_message, source_revision,
                                                         switch_to_new_location);
        }

        public void copy(Uri newLocation, string commit_message, DateTime source_revision,
                         bool switch_to_new_location = false)
        {
            ISvnRevision copyRevision = APEnvironment.SvnIntegrationOrNull.CommonServices.CreateRevision(source_revision);
            Copy(newLocation, commit_message, copyRevision, switch_to_new_location);
        }

        public void copy(string newLocation, string commit_message, DateTime source_revision,
                         bool switch_to_new_location = false)
        {
            ((ScriptDriver.IVersionedProject7)this).copy(new Uri(newLocation), commit_message, source_revision,
                                                         switch_to_new_location);
        }

        public void copy(Uri newLocation, string commit_message, bool switch_to_new_location = false)
        {
            // With no revision argument the copy is taken from the working revision.
            Copy(newLocation, commit_message, Common.S_WORKING_REVISION.Value, switch_to_new_location);
        }

        public void copy(string newLocation, string commit_message, bool switch_to_new_location = false)
        {
            ((ScriptDriver.IVersionedProject4)this).copy(new Uri(newLocation), commit_message, switch_to_new_location);
        }

        public void revert_project_to_revision(long revision, bool overwrite_local_changes = false)
        {
            ISvnRevision revisionInfo = Common.ConvertRevision(revision);
            RevertProjectToRevision(revisionInfo, overwrite_local_changes);
        }

        public void revert_project_to_revision(DateTime revision, bool overwrite_local_changes = false)
        {
            ISvnRevision revisionInfo = Common.ConvertRevision(revision);
            RevertProjectToRevision(revisionInfo, overwrite_local_changes);
        }

        private void RevertProjectToRevision(ISvnRevision revision, bool overwriteLocalChanges)
        {
            // Unless overwriting is requested, a project whose version summary reports
            // modifications throws InvalidOperationException and nothing is reverted.
            if (!overwriteLocalChanges)
            {
                ISvnWorkingCopyVersionSummary summary = Common.ProjectServices.GetVersionSummary(_project.handle, null, null);
                if (summary.Modified)
                {
                    throw new InvalidOperationException(Resources.ProjectContainsLocalModifications);
                }
            }

            Common.ProjectServices.RevertProjectToRevision(_project.handle, true, revision, Common.Reporter, false, false);
        }

        public ScriptDriver.ISvnInfo info
        {
            get
            {
                // Queries only the project node (Empty depth) with no explicit revision; First
                // throws InvalidOperationException if the service yields no entries.
                IEnumerable<ISvnInfo> infos = Common.ProjectServices.GetInfo(ObjectId, Common.NoneRevision, SvnDepth.Empty, null, null);
                return new SvnInfo(infos.First());
            }
        }

        public ScriptDriver.ISvnVersionSummary get_version_summary()
        {
            ISvnWorkingCopyVersionSummary summary = Common.ProjectServices.GetVersionSummary(_project.handle, null, null);

            // The cast throws InvalidCastException if the service returns a summary that lacks the
            // second summary interface.
            return new SvnVersionSummary((ISvnWorkingCopyVersionSummary2)summary);
        }

        public string check_objects_preventing_safe_merge()
        {
            // Returns the service's text for the project handle unchanged.
            return Common.ProjectServices.CheckObjectsPreventingSafeMerge(_project.handle, null);
        }
    }
}
