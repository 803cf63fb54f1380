/*
 * Wraps items in a Subversion working copy as objects for scripts: one class for an unversioned
 * item, one for a versioned item that exists. Each action gathers target ids through
 * ConsolidatedObjectIds or Svn.CurrentContext.ValidateObjectsForUpdate and hands them to
 * Common.ProjectServices, with Common.Reporter receiving progress where it is passed. The three
 * update methods share one sequence: pick a revision, validate the targets (which may replace that
 * revision through ref), turn the recursive flag into a depth, then call Update. Status flags
 * either return a fixed false or read Common.StatusCache.
 */
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.SubversionIntegration;
using PELTELOR.ElreVia.SubversionIntegration.ScriptDriver;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace PELTELOR.ElreVia.ScriptDriverSvn
{
    #region Object Implementation
    /// <summary>
    /// An unversioned item reports false for versioned, deleted and added alike, and its only
    /// action is add.
    /// </summary>
    internal sealed class UnversionedObjectInVersionedProject : ObjectInVersionedProject,
        IUnversionedObjectInVersionedProject2
    {
        #region Constructors
        public UnversionedObjectInVersionedProject(IScriptObject scriptObject, ISvnObjectId id)
            : base(scriptObject, id)
        {
        }
        #endregion

        #region Methods
        #region IUnversionedObjectInVersionedProject2 Members

        public void add()
        {
            // The ids are consolidated for the Add action before the call, so the whole selection
            // goes to ProjectServices.Add in a single call.
            Common.ProjectServices.Add(
                ConsolidatedObjectIds(SvnSelectionVerificationAction.Add));
        }

        #endregion
        #endregion

        #region Properties
        #region IObjectInVersionedProject Members
        public override bool is_versioned
        {
            get { return false; }
        }
        public override bool is_deleted
        {
            get { return false; }
        }
        public override bool is_added
        {
            get { return false; }
        }

        #endregion
        #endregion
    }
    /// <summary>
    /// A versioned item that exists: it offers update, conflict resolution and copy or move origin.
    /// </summary>
    internal sealed class ExistingVersionedObject : VersionedObject, IExistingVersionedObject2
    {
        #region Constructors
        public ExistingVersionedObject(IScriptObject _scriptObject, ISvnObjectId id)
            : base(_scriptObject, id)
        {
        }
        #endregion

        #region Methods
        #region IExistingVersionedObject2 Members

        public void update(bool recursive, bool omit_externals)
        {
            // The revision is passed by ref to the validation, so Update receives whatever
            // revision the validation leaves in it, not necessarily the head read here.
            ISvnRevision head = Common.HeadRevision;
            ICollection<ISvnObjectId> updateTargets =
                Svn.CurrentContext.ValidateObjectsForUpdate(
                ObjectIdAsArray, ref head, recursive, omit_externals);

            // recursive true gives SVN_DEPTH_INFINITY; false gives SVN_DEPTH_FILES.
            SvnDepth depth = recursive ? SvnDepth.SVN_DEPTH_INFINITY : SvnDepth.SVN_DEPTH_FILES;
            Common.ProjectServices.Update(updateTargets,
                head, depth, omit_externals, Common.Reporter, false, false, true);
        }

        public void update_to(long revision, bool recursive, bool omit_externals)
        {
            // A numeric revision is converted through Common.ConvertRevision and then follows the
            // same validate, depth and Update steps as update.
            ISvnRevision targetRev = Common.ConvertRevision(revision);
            ICollection<ISvnObjectId> updateTargets =
                Svn.CurrentContext.ValidateObjectsForUpdate(
                ObjectIdAsArray, ref targetRev, recursive, omit_externals);

            SvnDepth depth = recursive ? SvnDepth.SVN_DEPTH_INFINITY : SvnDepth.SVN_DEPTH_FILES;
            Common.ProjectServices.Update(updateTargets,
                targetRev, depth, omit_externals, Common.Reporter, false, false, true);
        }

        public void update_to(DateTime revision, bool recursive, bool omit_externals)
        {
            // Date overload: the DateTime goes through the ConvertRevision overload for dates, and
            // the later steps match the numeric form.
            ISvnRevision targetRev = Common.ConvertRevision(revision);
            ICollection<ISvnObjectId> updateTargets = Svn.CurrentContext.ValidateObjectsForUpdate(ObjectIdAsArray, ref targetRev, recursive, omit_externals);

            SvnDepth depth = recursive ? SvnDepth.SVN_DEPTH_INFINITY : SvnDepth.SVN_DEPTH_FILES;
            Common.ProjectServices.Update(
                updateTargets, targetRev,
                depth, omit_externals, Common.Reporter, false, false, true);
        }

        public void resolve_conflict(SvnResolution resolution)
        {
            // Resolve takes one id at a time, so each consolidated id gets its own call with the
            // same resolution.
            foreach (ISvnObjectId objectId in ConsolidatedObjectIds(SvnSelectionVerificationAction.ResolveConflict))
            {
                Common.ProjectServices.Resolve
                    (objectId, resolution, Common.Reporter);
            }
        }

        public void mark_as_resolved()
        {
            // Unlike resolve_conflict, the whole consolidated collection goes to Resolved in one
            // call.
            Common.ProjectServices
                .Resolved(
                ConsolidatedObjectIds(SvnSelectionVerificationAction.Resolved), Common.Reporter);
        }
        #endregion
        #endregion

        #region Properties

        #region IObjectInVersionedProject Members
        public override bool is_deleted
        {
            // A versioned item that exists reports itself as not deleted.
            get { return false; }
        }
        #endregion

        #region IExistingVersionedObject Members
        public object copied_from
        {
            get
            {
                // The services object is cast to ISvnProjectServices11; if it does not implement
                // that interface, the cast throws InvalidCastException.
                var node = ((ISvnProjectServices11)Common.ProjectServices).GetRcsVirtualNode(ObjectId);
                return GetObjectFor(node.CopiedFrom);
            }
        }
        public object moved_from
        {
            get
            {
                var node = ((ISvnProjectServices11)Common.ProjectServices).GetRcsVirtualNode(
                    ObjectId);
                return GetObjectFor(node.MovedFrom);
            }
        }
        #endregion

        #region IVersionedObject Members
        public override bool is_added
        {
            get
            {
                ISvnCachedStatus status = Common.StatusCache.GetStatus(ObjectId);
                // Returns true when either the file status or the directory status in the cache is
                // Added.
                return status.FileStatus == SvnStatus.Added ||
                    status.DirectoryStatus == SvnStatus.Added;
            }
        }

        #endregion
        #endregion
    }
    #endregion
}
