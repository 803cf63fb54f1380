/*
 * Builds a tree-table model that compares a left and a right project object by object, and can
 * write accepted differences back into the left project. UpdateContents copies each project's
 * visible object hierarchy into LightSVNode trees. CreateDiffTree then pairs children level by
 * level: external matchers first, then strong matches, then weak matches, and finally any
 * unmatched right nodes. CompareObjects classifies each matched pair, and the addition, deletion
 * and change counters are updated along the way. The navigation helpers and ApplyAcceptions both
 * walk the resulting rows in depth-first pre-order and rely on each node's IndexInParent.
 * Comparers for object types and property GUIDs are looked up on first use and cached in static
 * dictionaries that all instances share.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.UserManagement;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>
    /// Holds both project references, the comparison options and the running counters. The rows
    /// hang below the base model's Sentinel node, and the public queries at the end of the class
    /// start from Sentinel's children.
    /// </summary>
    internal class ProjectDiffViewModel : DefaultTreeTableModel
    {
        /// <summary>
        /// Keyed by object type plus embedded types and filled on demand by GetObjectComparer. It
        /// is never cleared, so a comparer found once is reused by every instance of this model.
        /// </summary>
        private static readonly LDictionary<ObjectType, IObjectComparer> s_objectComparerCache = new LDictionary<ObjectType, IObjectComparer>();
		/// <summary>
		/// Same on-demand cache for property comparers, keyed by property type GUID. It stores a
		/// GenericObjectComparer when no registered comparer accepts the GUID.
		/// </summary>
		private static readonly LDictionary<Guid, IObjectPropertyComparer> s_objectPropertyComparerCache = new LDictionary<Guid, IObjectPropertyComparer>();

		/// <summary>
		/// Structured view tried second in GetFolderPath, and also chosen there for unfiled objects
		/// whose topmost parent is not a device object.
		/// </summary>
		private static readonly Guid GUID_SVPOUS = new Guid("{21AF5390-2942-461a-BF89-951AAF6999F1}");
		/// <summary>
		/// Structured view tried first in GetFolderPath, and also chosen there for unfiled objects
		/// whose topmost parent is a device object.
		/// </summary>
		private static readonly Guid GUID_SVDEVICES = new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}");
		/// <summary>
		/// Property GUID used to fetch the access property from each stub in
		/// AreObjectAccessRightsEqual.
		/// </summary>
		private static readonly Guid GUID_OBJECTACCESSPROPERTY = new Guid("{66E0AA87-603E-4e95-B7AC-DA3C4A099B35}");

		/// <summary>
		/// Only these four verbs take part in the access-rights comparison; permissions under any
		/// other verb are not compared.
		/// </summary>
		private static readonly string[] OBJECT_ACCESS_VERBS = new string[] { "View", "Modify", "Remove", "AddRemoveChildren" };

        /// <summary>
        /// Project that receives accepted changes; every write in the Apply methods targets this
        /// handle.
        /// </summary>
        private ICompareProject _leftProject;

        /// <summary>
        /// Source side: its objects are only read or cloned from, never modified here.
        /// </summary>
        private readonly ICompareProject _rightProject;

        /// <summary>
        /// Set at the end of a successful UpdateContents; it stays default(DateTime) until the
        /// first update.
        /// </summary>
        private DateTime _timeStamp;

        private readonly bool _bIgnoreWhitespace;

        private readonly bool _bIgnoreComments;

        private readonly bool _bIgnoreProperties;

		private readonly bool _bCollapseRename;

        /// <summary>
        /// Starts false, so the constructor's SynchronizeColumns call builds all three columns.
        /// </summary>
        private bool _bSingleColumn;

        /// <summary>
        /// Reset in UpdateContents; raised once per left-only row and once per descendant that
        /// MarkSubtree counts as added.
        /// </summary>
        private int _nAdditionsCount;

        /// <summary>
        /// Reset in UpdateContents; raised once per right-only row and once per descendant that
        /// MarkSubtree counts as deleted.
        /// </summary>
        private int _nDeletionsCount;

        /// <summary>
        /// Raised once per matched pair whose DiffState is nonzero; the pair's children add to it
        /// through their own comparisons.
        /// </summary>
        private int _nChangesCount;

        /// <summary>
        /// Optional. When it returns true for a matched pair, CompareObjects is skipped and the
        /// pair gets DiffState 0.
        /// </summary>
        private readonly AssumeEqualDelegate _assumeEqualCallback;

        /// <summary>
        /// Optional. A non-null result for a pair forces DiffState 0 on a matched pair, and the
        /// result is stored on the row.
        /// </summary>
        private readonly AssumeFailureDelegate _markAsFailureCallback;

        /// <summary>
        /// Null projects throw ArgumentNullException; both callbacks may be null. The column layout
        /// is set up here, before any content is loaded.
        /// </summary>
        internal ProjectDiffViewModel(ICompareProject leftProject, ICompareProject rightProject,
            bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, bool bCollapseRename,
            AssumeEqualDelegate assumeEqualCallback = null, AssumeFailureDelegate markAsFailureCallback = null)
        {
            if (leftProject == null)
                throw new ArgumentNullException("leftProject");
            if (rightProject == null)
                throw new ArgumentNullException("rightProject");

            _leftProject = leftProject;
            _rightProject = rightProject;
            _bIgnoreWhitespace = bIgnoreWhitespace;
            _bIgnoreComments = bIgnoreComments;
            _bIgnoreProperties = bIgnoreProperties;
            _assumeEqualCallback = assumeEqualCallback;
            _markAsFailureCallback = markAsFailureCallback;
			_bCollapseRename = bCollapseRename;
            // Runs after all fields are assigned; with _bSingleColumn still false this creates the
            // original, changes and compare columns.
            SynchronizeColumns();
        }

		/// <summary>
		/// Passed to the strong matcher in CreateDiffTree. It also makes ApplyContentAcception
		/// rename left objects whose name differs from the right side.
		/// </summary>
		internal bool CollapseRename
		{
			get
			{
				return _bCollapseRename;
			}
		}

        #region Configuration

        /// <summary>
        /// Brings the columns in line with SingleColumnDisplay. The first column is created only
        /// when none exist. Single mode strips every other column, and three-column mode adds
        /// Changes and CompareProject only when exactly one column is present, so repeated calls
        /// add nothing.
        /// </summary>
        void SynchronizeColumns()
        {
            if (ColumnCount == 0)
                AddColumn(Properties.Resources.OriginalProject, HorizontalAlignment.Left, ProjectDiffViewNodeObjectRenderer.NoIndent, NoopTreeTableViewEditor.Singleton, false);

            if (SingleColumnDisplay)
            {
                // Removes from the end, so the original-project column at index 0 is kept.
                while (ColumnCount > 1)
                    RemoveColumn(ColumnCount - 1);
            }
            else
            {
                // Prevents a second set of columns when the model already shows three.
                if (ColumnCount == 1)
                {
                    AddColumn(Properties.Resources.Changes, HorizontalAlignment.Left, ProjectDiffViewNodeDiffRenderer.Singleton, NoopTreeTableViewEditor.Singleton, false);
                    AddColumn(Properties.Resources.CompareProject, HorizontalAlignment.Left, ProjectDiffViewNodeObjectRenderer.Indent, NoopTreeTableViewEditor.Singleton, false);
                }
            }
        }

        internal bool SingleColumnDisplay
        {
            get { return _bSingleColumn; }
            set
            {
                // Only an actual change rebuilds the columns.
                if (value != _bSingleColumn)
                {
                    _bSingleColumn = value;
                    SynchronizeColumns();
                }
            }
        }

        #endregion

        /// <summary>
        /// Convenience overload that unpacks an options object. options must not be null, because
        /// its members are read before the main constructor's argument checks run.
        /// </summary>
        internal ProjectDiffViewModel(ICompareProject project1, ICompareProject project2, IProjectDiffOptions options)
            : this(project1, project2, options.IgnoreWhitespace, options.IgnoreComments, options.IgnoreProperties, options.CollapseRenames,
                   options.AssumeEqualCallback, options.MarkAsFailureCallback)
        {
        }

        /// <summary>
        /// Rebuilds the whole diff from scratch, and the order matters. Editors are saved first,
        /// then counters and rows are cleared, then both hierarchies are copied, and only then does
        /// the progress operation start, because it needs the combined node count.
        /// </summary>
        internal void UpdateContents()
        {
			// Flushes open editors so that the object manager's current content is what gets
			// compared.
			APEnvironment.Engine.EditorManager.SaveAllEditors(true);
			
			_nAdditionsCount = 0; _nDeletionsCount = 0; _nChangesCount = 0;
			ClearRootNodes();
			
			LightSVNode sv1 = new LightSVNode();
			LightSVNode sv2 = new LightSVNode();
			
			// Shared counter: after both calls it holds the left node count plus the right node
			// count, e.g. 40 + 35 = 75, which becomes the progress total.
			int count = 0;
			PopulateLightSVNodes(sv1, _leftProject.ProjectHandle, ref count);
			PopulateLightSVNodes(sv2, _rightProject.ProjectHandle, ref count);
            
            // Built once per update and shared by every access-rights comparison in the tree.
            var groups = CollectUserManagementGroups();
			
			// The progress operation starts only after the node count is known.
			var callback = APEnvironment.Engine.StartLengthyOperation();
			// The comparison cannot be cancelled partway through.
			callback.Abortable = false;

			callback.NextTask(Properties.Resources.ComparingTwoProjects, count, String.Empty);
			// The finally block closes the progress operation even if building the tree throws; in
			// that case the renumbering, the event and the timestamp below are skipped.
			try
			{
				CreateDiffTree(null, sv1, sv2, groups, callback);
			}
			finally
			{
				callback.Finish();
			}
			
			// Top-level rows are sorted before they are added, so their positions are renumbered
			// here; the sibling lookups depend on IndexInParent matching the real position.
			for (int i = 0; i < Sentinel.ChildCount; i++)
				((ProjectDiffViewNode)Sentinel.GetChild(i)).IndexInParent = i;
			
			// A single structure-changed event for the whole tree, raised only after every row
			// exists.
			RaiseStructureChanged(new TreeTableModelEventArgs(null, -1, null));
			
			_timeStamp = DateTime.Now;
        }

        internal ICompareProject LeftProject
        {
            get { return _leftProject; }
        }

        internal ICompareProject RightProject
        {
            get { return _rightProject; }
        }

        internal DateTime Timestamp
        {
            get { return _timeStamp; }
        }

        internal bool IgnoreWhitespace
        {
            get { return _bIgnoreWhitespace; }
        }

        internal bool IgnoreComments
        {
            get { return _bIgnoreComments; }
        }

        internal bool IgnoreProperties
        {
            get { return _bIgnoreProperties; }
        }

        internal int AdditionsCount
        {
            get { return _nAdditionsCount; }
        }

        internal int DeletionsCount
        {
            get { return _nDeletionsCount; }
        }

        internal int ChangesCount
        {
            get { return _nChangesCount; }
        }

        /// <summary>
        /// Asks each top-level row in turn and returns true at the first dirty one; how a row
        /// judges its own state is up to ProjectDiffViewNode.
        /// </summary>
        internal bool IsDirty()
        {
            for (int i = 0; i < Sentinel.ChildCount; i++)
            {
                ProjectDiffViewNode nChild = (ProjectDiffViewNode)Sentinel.GetChild(i);
                if (nChild.IsDirty())
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Visits every row in the same pre-order as GetNextNode and applies each accepted aspect
        /// in a fixed order: content, folder, access rights, properties. Parents come before
        /// children, so when a parent is re-created on the left its new LeftObjectGuid is already
        /// set when its children look up their parent GUID.
        /// </summary>
        internal void ApplyAcceptions(Predicate<Guid> alreadyAcceptedPredicate, bool bThrowExceptions)
        {
            // An empty tree has nothing to apply, and the do-while below needs a first node.
            if (Sentinel.ChildCount == 0)
                return;
            ProjectDiffViewNode nFirstNode = (ProjectDiffViewNode)Sentinel.GetChild(0);
            Debug.Assert(nFirstNode != null);

            ProjectDiffViewNode nNode = nFirstNode;
            do
            {
                if (Common.IsContentAccepted(nNode.AcceptState))
                    ApplyContentAcception(nNode, alreadyAcceptedPredicate, bThrowExceptions);

                if (Common.IsFolderAccepted(nNode.AcceptState))
                    ApplyFolderAcception(nNode, bThrowExceptions);

                if (Common.IsAccessRightsAccepted(nNode.AcceptState))
                    ApplyAccessRightsAcception(nNode, bThrowExceptions);

                if (Common.IsPropertiesAccepted(nNode.AcceptState))
                    ApplyPropertiesAcception(nNode, bThrowExceptions);

                nNode = GetNextNode(nNode);
            }
            while (nNode != null);
        }

        /// <summary>
        /// Brings the left object in line with the right one according to DiffState. Added rows
        /// have their left object removed. Content or name changes overwrite the left object with a
        /// clone of the right object. Deleted rows get a clone of the right object inserted under
        /// the parent's left object. Exceptions are swallowed unless bThrowExceptions is set.
        /// </summary>
        private void ApplyContentAcception(ProjectDiffViewNode node, Predicate<Guid> alreadyAcceptedPredicate, bool bThrowExceptions)
        {
            Debug.Assert(node != null);
            try
            {
                if (Common.IsAdded(node.DiffState))
                {
                    // Checked first, so a left object that no longer exists is not removed again.
                    if (APEnvironment.ObjectMgr.ExistsObject(_leftProject.ProjectHandle, node.LeftObjectGuid))
                        APEnvironment.ObjectMgr.RemoveObject(_leftProject.ProjectHandle, node.LeftObjectGuid);
                }
				else if (Common.IsContentOrNameDifferent(node.DiffState))
				{
					// Copies only when both objects exist, the right object may be read, and the
					// predicate has not already handled this left GUID. A read denial is reported
					// by DemandReadAccess rather than thrown.
					if (APEnvironment.ObjectMgr.ExistsObject(_leftProject.ProjectHandle, node.LeftObjectGuid) &&
						APEnvironment.ObjectMgr.ExistsObject(_rightProject.ProjectHandle, node.RightObjectGuid) &&
						DemandReadAccess(_rightProject.ProjectHandle, node.RightObjectGuid) && !alreadyAcceptedPredicate(node.LeftObjectGuid))
					{
						IMetaObject2 moLeft = null;
						// The finally block writes the object back whenever GetObjectToModify
						// returned it, even if reading, cloning or replacing failed afterwards.
						try
						{
							moLeft = (IMetaObject2)APEnvironment.ObjectMgr.GetObjectToModify(_leftProject.ProjectHandle,
								node.LeftObjectGuid);
							IMetaObject moRight = APEnvironment.ObjectMgr.GetObjectToRead(_rightProject.ProjectHandle,
								node.RightObjectGuid);
							Debug.Assert(moLeft != null);
							Debug.Assert(moRight != null);
							// The right object is cloned, so the left project is not handed the
							// right project's instance.
							moLeft.ReplaceObject((IObject)moRight.Object.Clone());
						}
						finally
						{
							if (moLeft != null)
							{
								APEnvironment.ObjectMgr.SetObject(moLeft, true, this);
							}
						}
					}
                
                }
                else if (Common.IsDeleted(node.DiffState))
                {
                    // Requires the right object to exist and be readable; the left object is about
                    // to be created, so there is nothing to check on that side.
                    if (APEnvironment.ObjectMgr.ExistsObject(_rightProject.ProjectHandle, node.RightObjectGuid) &&
                        DemandReadAccess(_rightProject.ProjectHandle, node.RightObjectGuid))
                    {
                        IMetaObject moRight = APEnvironment.ObjectMgr.GetObjectToRead(_rightProject.ProjectHandle,
							node.RightObjectGuid);
						// Top-level rows have no parent row, so their copy is added at the project
						// root, which is passed as Guid.Empty.
						Guid parentGuid = node.Parent != null ? ((ProjectDiffViewNode)node.Parent).LeftObjectGuid : Guid.Empty;
						// If the parent's left object no longer exists, nothing is added and the
						// node keeps its previous LeftObjectGuid.
						if (parentGuid == Guid.Empty || APEnvironment.ObjectMgr.ExistsObject(_leftProject.ProjectHandle, parentGuid))
						{
							// A fresh GUID is used, so the left copy never shares the right
							// object's GUID; every later step must use the GUID returned here.
							Guid newGuid = APEnvironment.ObjectMgr.AddObjectUnchecked(_leftProject.ProjectHandle, parentGuid,
	                            Guid.NewGuid(), (IObject)moRight.Object.Clone(), moRight.Name, moRight.Index);

							// Stored on the node so that the folder, property and access steps
							// below, and the children's parent lookups, address the new left
							// object.
							node.LeftObjectGuid = newGuid;
	                        // A newly added object takes the right object's folder and properties
	                        // at once, whatever the row's accept state says about those aspects.
	                        ApplyFolderAcception(node, bThrowExceptions);
	                        ApplyPropertiesAcception(node, bThrowExceptions);
	                        ApplyAccessRightsAcception(node, bThrowExceptions);
						}
                    }
                }
				// The rename step runs after the content step, whichever branch was taken. It
				// needs both objects to exist, so a removed or never-created left object is
				// skipped.
				if (_bCollapseRename)
				{
					if (node.DiffState.HasFlag(DiffState.NameDifferent))
					{
						if (APEnvironment.ObjectMgr.ExistsObject(_leftProject.ProjectHandle, node.LeftObjectGuid) &&
							APEnvironment.ObjectMgr.ExistsObject(_rightProject.ProjectHandle, node.RightObjectGuid))
						{
							IMetaObject moLeft = APEnvironment.ObjectMgr.GetObjectToRead(_leftProject.ProjectHandle, node.LeftObjectGuid);
							IMetaObjectStub rightStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_rightProject.ProjectHandle, node.RightObjectGuid);
							// Renames only if the names really differ, the object allows renaming,
							// and the right name passes the left object's own name check;
							// otherwise the left name stays.
							if (moLeft.Name != rightStub.Name && moLeft.Object.CanRename && moLeft.Object.CheckName(rightStub.Name))
							{
								APEnvironment.ObjectMgr.RenameObject(_leftProject.ProjectHandle, node.LeftObjectGuid, rightStub.Name);
							}
						}
					}
				}
            }
            catch
            {
                // Errors from any step end up here. With bThrowExceptions false, the rest of this
                // node's work is skipped but ApplyAcceptions goes on with the next node.
                if (bThrowExceptions)
                    throw;
            }
        }

        /// <summary>
        /// Turns the engine's access check into a bool. A non-null exception means access is
        /// denied; it is reported through the message service instead of being thrown.
        /// </summary>
        private bool DemandReadAccess(int nProjectHandle, Guid objectGuid)
        {
            Exception nException = APEnvironment.Engine.CheckObjectAccess(nProjectHandle, objectGuid, ObjectPermissionKind.Read);
            if (nException != null)
            {
                APEnvironment.MessageService.Error(nException.Message, "DemandReadAccessError", nException);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Moves the left object into the folder path the right object has, inside the structured
        /// view in which that path was found; missing folders are created on the way.
        /// </summary>
        private void ApplyFolderAcception(ProjectDiffViewNode node, bool bThrowExceptions)
        {
            Debug.Assert(node != null);
            try
            {
                IMetaObjectStub moRight = APEnvironment.ObjectMgr.GetMetaObjectStub(_rightProject.ProjectHandle, node.RightObjectGuid);
                Debug.Assert(moRight != null);

                Guid structuredViewGuid;
                string stRightFolderPath = GetFolderPath(moRight, out structuredViewGuid);
                // The folder path is resolved below the parent row's left object, or from the view
                // root for top-level rows.
                Guid parentLeftObjectGuid = node.Parent != null ? ((ProjectDiffViewNode)node.Parent).LeftObjectGuid : Guid.Empty;

                IStructuredView svLeft = APEnvironment.ObjectMgr.GetStructuredView(_leftProject.ProjectHandle, structuredViewGuid);
                Debug.Assert(svLeft != null);
                ISVNode svNodeLeft = svLeft.GetNode(node.LeftObjectGuid);
                Debug.Assert(svNodeLeft != null);

                // A null target means the path resolved to the view root, so the object is moved
                // to the view's top level.
                ISVNode svParentNodeLeft = GetOrCreateTargetNode(_leftProject.ProjectHandle, parentLeftObjectGuid, stRightFolderPath, structuredViewGuid);
                if (svParentNodeLeft != null)
                    svNodeLeft.MoveObject(svParentNodeLeft, -1);
                else
                    svNodeLeft.MoveObject(null, -1);
            }
            catch
            {
                if (bThrowExceptions)
                    throw;
            }
        }

        /// <summary>
        /// Resolves a backslash-separated folder path one segment per recursive call, starting
        /// below objectGuid, or at the view root when it is Guid.Empty. Each segment reuses the
        /// first child folder with that exact name or creates a new folder. For "\A\B" under the
        /// root it finds or makes A, then B inside A, and returns B's node. An empty path or "\"
        /// returns the start node, which is null at the root.
        /// </summary>
        private static ISVNode GetOrCreateTargetNode(int nProjectHandle, Guid objectGuid, string stFolderPath, Guid structuredViewGuid)
        {
            IStructuredView sv = APEnvironment.ObjectMgr.GetStructuredView(nProjectHandle, structuredViewGuid);
            Debug.Assert(true);
            ISVNode svNode = objectGuid != Guid.Empty ? sv.GetNode(objectGuid) : null;
            // Leading and trailing separators are stripped, so "\A\B\" and "A\B" resolve the same
            // way.
            stFolderPath = stFolderPath.Trim(new char[] { '\\' });

            int nSeparator = stFolderPath.IndexOf('\\');
            string stName;
            // Splits off the first segment: "A\B" gives the name "A" and the remaining path "B".
            if (nSeparator >= 0)
            {
                stName = stFolderPath.Substring(0, nSeparator);
                stFolderPath = stFolderPath.Substring(nSeparator + 1);
            }
            else
            {
                stName = stFolderPath;
                stFolderPath = String.Empty;
            }

            // An empty name means the path is used up, so the current node is the target.
            if (!String.IsNullOrEmpty(stName))
            {
                if (svNode != null)
                {
                    for (int i = 0; i < svNode.ChildCount; i++)
                    {
                        ISVNode nSVChild = svNode.GetChild(i);
                        // The name match is case-sensitive and only folders qualify, although
                        // CompareObjects compares folder paths ignoring case.
                        if (nSVChild.Name == stName && nSVChild.IsFolder)
                            return GetOrCreateTargetNode(nProjectHandle, nSVChild.ObjectGuid, stFolderPath, structuredViewGuid);
                    }
                }
                else
                {
                    foreach (ISVNode nSVChild in sv.Children)
                    {
                        if (nSVChild.Name == stName && nSVChild.IsFolder)
                            return GetOrCreateTargetNode(nProjectHandle, nSVChild.ObjectGuid, stFolderPath, structuredViewGuid);
                    }
                }

                // No matching folder exists, so a new folder object tagged with the target view is
                // created under the current node or at the view root.
                IFolderObject folderObject = APEnvironment.CreateFolderObject();
                Debug.Assert(folderObject != null);
                folderObject.StructuredViewGuid = structuredViewGuid;
                Guid compareGuid = Guid.NewGuid();
                if (svNode != null)
                    svNode.AddObject(compareGuid, folderObject, stName, -1);
                else
                    sv.AddObject(compareGuid, folderObject, stName);
                // Continues with the remaining path inside the folder just created.
                return GetOrCreateTargetNode(nProjectHandle, compareGuid, stFolderPath, structuredViewGuid);
            }
            return svNode;
        }

        private void ApplyAccessRightsAcception(ProjectDiffViewNode node, bool bThrowExceptions)
        {
			// not supported yet
        }

        /// <summary>
        /// Replaces every left property with a clone of the right object's properties, except
        /// structured-view folder and access properties, which are left untouched. Properties found
        /// only on the left are removed, and those found only on the right are added.
        /// </summary>
        private void ApplyPropertiesAcception(ProjectDiffViewNode node, bool bThrowExceptions)
        {
            Debug.Assert(node != null);
            try
            {
                if (APEnvironment.ObjectMgr.ExistsObject(_leftProject.ProjectHandle, node.LeftObjectGuid) &&
                    APEnvironment.ObjectMgr.ExistsObject(_rightProject.ProjectHandle, node.RightObjectGuid))
                {
                    IMetaObject moLeft = null;
                    try
                    {
                        moLeft = APEnvironment.ObjectMgr.GetObjectToModify(_leftProject.ProjectHandle, node.LeftObjectGuid);
                        IMetaObject moRight = APEnvironment.ObjectMgr.GetObjectToRead(_rightProject.ProjectHandle, node.RightObjectGuid);
                        Debug.Assert(moLeft != null);
                        Debug.Assert(moRight != null);
                        // GUIDs are collected first, because removing properties while enumerating
                        // moLeft.Properties would modify the collection being iterated.
                        LList<Guid> rgPropGuids = new LList<Guid>();
                        foreach (IObjectProperty nProp in moLeft.Properties)
                        {
                            if (!(nProp is ISVFoldersProperty || nProp is IObjectAccessProperty))
                                rgPropGuids.Add(TypeGuidAttribute.FromObject(nProp).Guid);
                        }

                        foreach (Guid guid in rgPropGuids)
                            moLeft.RemoveProperty(guid);
                        foreach (IObjectProperty nProp in moRight.Properties)
                        {
                            if (!(nProp is ISVFoldersProperty || nProp is IObjectAccessProperty))
                                moLeft.AddProperty((IObjectProperty)nProp.Clone());
                        }
                    }
                    finally
                    {
                        // The object is written back in the finally block, as in
                        // ApplyContentAcception, so it is still stored if an exception occurs
                        // after GetObjectToModify.
                        if (moLeft != null)
                        {
                            APEnvironment.ObjectMgr.SetObject(moLeft, true, this);
                        }
                    }
                }
            }
            catch
            {
                if (bThrowExceptions)
                    throw;
            }
        }

        /// <summary>
        /// Steps forward in pre-order and skips rows whose DiffState is equal. The start node
        /// itself is never returned, and null comes back past the last row.
        /// </summary>
        internal ProjectDiffViewNode GetNextDiff(ProjectDiffViewNode currentNode)
        {
            if (currentNode == null)
                throw new ArgumentNullException("currentNode");

            do
            {
                currentNode = GetNextNode(currentNode);
            }
            while (currentNode != null && Common.IsEqual(currentNode.DiffState));
            return currentNode;
        }

        /// <summary>
        /// Mirror of GetNextDiff in reverse pre-order; it returns null before the first row.
        /// </summary>
        internal ProjectDiffViewNode GetPreviousDiff(ProjectDiffViewNode currentNode)
        {
            if (currentNode == null)
                throw new ArgumentNullException("currentNode");

            do
            {
                currentNode = GetPreviousNode(currentNode);
            }
            while (currentNode != null && Common.IsEqual(currentNode.DiffState));
            return currentNode;
        }

        /// <summary>
        /// Pre-order successor: the first child if there is one, else the next sibling, else the
        /// next sibling of the nearest ancestor that has one. For the last leaf under the last
        /// top-level row it climbs to the top and returns null.
        /// </summary>
        private ProjectDiffViewNode GetNextNode(ProjectDiffViewNode currentNode)
        {
            Debug.Assert(currentNode != null);
            if (currentNode.ChildCount > 0)
                return (ProjectDiffViewNode)currentNode.GetChild(0);
            ProjectDiffViewNode nNextNode = GetNextSiblingNode(currentNode);
            if (nNextNode != null)
                return nNextNode;
            // Climbs through the ancestors. For a top-level ancestor, GetNextSiblingNode switches
            // to a Sentinel lookup, and its null Parent ends the loop.
            while (currentNode.Parent != null)
            {
                nNextNode = GetNextSiblingNode((ProjectDiffViewNode)currentNode.Parent);
                if (nNextNode != null)
                    return nNextNode;
                currentNode = (ProjectDiffViewNode)currentNode.Parent;
            }
            return null;
        }

        /// <summary>
        /// Pre-order predecessor: the deepest last descendant of the previous sibling, else that
        /// sibling itself, else the parent. For the first top-level row this is a null parent, so
        /// null is returned.
        /// </summary>
        private ProjectDiffViewNode GetPreviousNode(ProjectDiffViewNode currentNode)
        {
            Debug.Assert(currentNode != null);
            ProjectDiffViewNode nPreviousNode = GetPreviousSiblingNode(currentNode);
            if (nPreviousNode != null && nPreviousNode.ChildCount > 0)
            {
                currentNode = (ProjectDiffViewNode)nPreviousNode.GetChild(nPreviousNode.ChildCount - 1);
                while (currentNode.ChildCount > 0)
                    currentNode = (ProjectDiffViewNode)currentNode.GetChild(currentNode.ChildCount - 1);
                return currentNode;
            }
            if (nPreviousNode != null)
                return nPreviousNode;
            return (ProjectDiffViewNode)currentNode.Parent;
        }

        /// <summary>
        /// Top-level rows (Parent null) take their siblings from Sentinel and all other rows from
        /// their parent. Either way the lookup trusts IndexInParent to be the node's real position.
        /// </summary>
        private ProjectDiffViewNode GetNextSiblingNode(ProjectDiffViewNode currentNode)
        {
            Debug.Assert(currentNode != null);
            int nIndex = currentNode.IndexInParent + 1;
            if (currentNode.Parent == null)
            {
                if (nIndex < Sentinel.ChildCount)
                    return (ProjectDiffViewNode)Sentinel.GetChild(nIndex);
                return null;
            }
            if (nIndex < currentNode.Parent.ChildCount)
                return (ProjectDiffViewNode)currentNode.Parent.GetChild(nIndex);
            return null;
        }

        private ProjectDiffViewNode GetPreviousSiblingNode(ProjectDiffViewNode currentNode)
        {
            Debug.Assert(currentNode != null);
            int nIndex = currentNode.IndexInParent - 1;
            if (currentNode.Parent == null)
            {
                if (nIndex >= 0)
                    return (ProjectDiffViewNode)Sentinel.GetChild(nIndex);
                return null;
            }
            if (nIndex >= 0)
                return (ProjectDiffViewNode)currentNode.Parent.GetChild(nIndex);
            return null;
        }

        /// <summary>
        /// Copies a project's object hierarchy into LightSVNode trees. At the root it scans the
        /// full object list and keeps parentless objects; below the root it follows SubObjectGuids.
        /// Hidden, transient and folder objects are skipped together with everything beneath them,
        /// and nCount grows by one for each node kept.
        /// </summary>
        private static void PopulateLightSVNodes(LightSVNode node, int nProjectHandle, ref int nCount)
        {
            Debug.Assert(node != null);

            // Guid.Empty marks the root; only there are the top-level objects gathered from the
            // full object list.
            if (node.ObjectGuid == Guid.Empty)
            {
                foreach (Guid objectGuid in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
                {
                    IMetaObjectStub moStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
                    Debug.Assert(moStub != null);
                    if (moStub.ParentObjectGuid == Guid.Empty &&
                        !typeof(IHiddenObject).IsAssignableFrom(moStub.ObjectType) &&
                        !typeof(ITransientObject).IsAssignableFrom(moStub.ObjectType) &&
                        !typeof(IFolderObject).IsAssignableFrom(moStub.ObjectType))
                    {
                        LightSVNode newChild = new LightSVNode(nProjectHandle, objectGuid);
                        node.AddChild(newChild);
                        ++nCount;
                        PopulateLightSVNodes(newChild, nProjectHandle, ref nCount);
                    }
                }
            }
            else
            {
                foreach (Guid subObjectGuid in APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, node.ObjectGuid).SubObjectGuids)
                {
                    IMetaObjectStub moStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, subObjectGuid);
                    Debug.Assert(moStub != null);
                    if (!typeof(IHiddenObject).IsAssignableFrom(moStub.ObjectType) &&
                        !typeof(ITransientObject).IsAssignableFrom(moStub.ObjectType) &&
                        !typeof(IFolderObject).IsAssignableFrom(moStub.ObjectType))
                    {
                        LightSVNode newChild = new LightSVNode(nProjectHandle, subObjectGuid);
                        node.AddChild(newChild);
                        ++nCount;
                        PopulateLightSVNodes(newChild, nProjectHandle, ref nCount);
                    }
                }
            }
        }

        /// <summary>
        /// Pairs the children of left and right in four passes. External matchers run first, then
        /// strong matching, then weak matching, which also turns left nodes without a match into
        /// left-only rows; every right node still unmatched becomes a right-only row. Matched pairs
        /// recurse through AddMatchingChild, and the collected rows are sorted and attached
        /// together under parentNode, or as top-level rows.
        /// </summary>
        private void CreateDiffTree(ProjectDiffViewNode parentNode, LightSVNode left, LightSVNode right, IDictionary<string, UserManagementGroupDiff> groups, IProgressCallback callback)
        {
            Debug.Assert(left != null && right != null);
            Debug.Assert(callback != null);

            // Uses identity comparison, so two distinct LightSVNode instances never count as the
            // same entry; left and right nodes are tracked in this one set.
            HashSet<LightSVNode> matches = new HashSet<LightSVNode>(IdentityComparer<LightSVNode>.Instance);
            LList<ProjectDiffViewNode> nodes = new LList<ProjectDiffViewNode>();
            // Built over right's children and the shared matches set, which the later passes keep
            // filling.
            ObjectMatchCandidateList rightCandidateList = new ObjectMatchCandidateList(right, matches);

            //
            // match children with external logic
            //
            foreach (LightSVNode leftChild in left)
            {
                // First pass: a match from any registered matcher wins over the built-in
                // strategies.
                LightSVNode rightChild = GetExternalMatch(leftChild, rightCandidateList);
                if (rightChild != null)
                {
                    IEnumerable<Exception> failures = CheckMarkAsFailure(leftChild, rightChild);

                    ProjectDiffViewNode newMatch = AddMatchingChild(parentNode, groups, callback, leftChild, rightChild, failures);
                    nodes.Add(newMatch);
                    matches.Add(rightChild);
                    matches.Add(leftChild);
                }
            }

            //
			// match children by strong match
            //
            foreach (LightSVNode leftChild in left)
            {
                // Strong matching only sees left nodes that no external matcher claimed;
                // _bCollapseRename is passed through to it.
                if (!matches.Contains(leftChild))
                {
                    LightSVNode rightChild = right.GetChildStrongMatch(leftChild, _bCollapseRename);
                    if (rightChild != null)
                    {
                        IEnumerable<Exception> failures = CheckMarkAsFailure(leftChild, rightChild);

                        ProjectDiffViewNode newMatch = AddMatchingChild(parentNode, groups, callback, leftChild, rightChild, failures);
                        nodes.Add(newMatch);
                        matches.Add(rightChild);
                        matches.Add(leftChild);
                    }
                }
            }

            //
            // match children by weak match
            //
            foreach (LightSVNode leftChild in left)
            {
                if (!matches.Contains(leftChild))
                {
                    // Failures are computed before the null test, so an unmatched left node is
                    // checked with Guid.Empty for the right side.
                    LightSVNode rightChild = right.GetChildWeakMatch(leftChild, matches);
                    IEnumerable<Exception> failures = CheckMarkAsFailure(leftChild, rightChild);
                    if (rightChild != null)
                    {
                        ProjectDiffViewNode newMatch = AddMatchingChild(parentNode, groups, callback, leftChild, rightChild, failures);
                        nodes.Add(newMatch);
                        matches.Add(rightChild);
                    }
                    else
                    {
                        ProjectDiffViewNode newLeft = AddLeftOnlyChild(parentNode, callback, leftChild, failures);
                        nodes.Add(newLeft);
                    }
                    // The left node is marked as handled whether or not a partner was found.
                    matches.Add(leftChild);
                }
            }

            //
            // remaining nodes are from the right project only
            //
            foreach (LightSVNode rightChild in right)
            {
                // Right nodes that no pass claimed become right-only rows.
                if (!matches.Contains(rightChild))
                {
                    IEnumerable<Exception> failures = CheckMarkAsFailure(null, rightChild);
                    ProjectDiffViewNode newRight = AddRightOnlyChild(parentNode, callback, rightChild, failures);
                    nodes.Add(newRight);
                }
            }

			// Final order comes from LightSVNode.CompareByLightNodes against both parent copies,
			// not from the pass that produced each row.
			nodes.Sort((a, b) => LightSVNode.CompareByLightNodes(a, b, left, right));
			
			// Rows are attached only after sorting; at the top level they go to the model root.
			if (parentNode == null)
			{
		        foreach (ProjectDiffViewNode node in nodes)
		        {
		            AddRootNode(node);
		        }
			}
			else
			{
		        foreach (ProjectDiffViewNode node in nodes)
		        {
		            parentNode.AddChildNode(node);
		        }
			}
        }

        /// <summary>
        /// Asks each registered matcher in turn and returns the first non-null answer, or null when
        /// none claims the node.
        /// </summary>
        internal static LightSVNode GetExternalMatch(LightSVNode leftChild, ObjectMatchCandidateList matchCandidateList)
        {
            foreach (IObjectMatcher matcher in APEnvironment.ObjectMatchers)
            {
                LightSVNode match = matcher.FindMatchFor(leftChild, matchCandidateList);
                if (match != null)
                    return match;
            }
            return null;
        }

        /// <summary>
        /// A right-only row has no left GUID. It counts as one deletion, and MarkSubtree adds all
        /// its descendants as right-only rows.
        /// </summary>
        private ProjectDiffViewNode AddRightOnlyChild(ProjectDiffViewNode parentNode, IProgressCallback callback, LightSVNode rightChild, IEnumerable<Exception> failures)
        {
            ProjectDiffViewNode node = new ProjectDiffViewNode(this, parentNode, Guid.Empty, rightChild.ObjectGuid,
                DiffState.RightOnly, parentNode != null ? parentNode.ChildCount : Sentinel.ChildCount, failures);

            callback.TaskProgress(String.Empty, 2);
			
            ++_nDeletionsCount;
            MarkSubtree(node, rightChild, DiffState.RightOnly, failures);
            return node;
        }

        /// <summary>
        /// A left-only row has no right GUID. It counts as one addition, and MarkSubtree adds all
        /// its descendants as left-only rows.
        /// </summary>
        private ProjectDiffViewNode AddLeftOnlyChild(ProjectDiffViewNode parentNode, IProgressCallback callback, LightSVNode leftChild, IEnumerable<Exception> failures)
        {
            ProjectDiffViewNode node = new ProjectDiffViewNode(this, parentNode, leftChild.ObjectGuid, Guid.Empty,
                DiffState.LeftOnly, parentNode != null ? parentNode.ChildCount : Sentinel.ChildCount, failures);

            callback.TaskProgress(String.Empty, 1);

            ++_nAdditionsCount;
            MarkSubtree(node, leftChild, DiffState.LeftOnly, failures);
            return node;
        }

        /// <summary>
        /// Picks the pair's DiffState: 0 when the failure callback returned anything or the
        /// assume-equal callback agrees, otherwise the full CompareObjects result. A nonzero state
        /// counts as one change, and then the pair's children are diffed recursively.
        /// </summary>
        private ProjectDiffViewNode AddMatchingChild(ProjectDiffViewNode parentNode, IDictionary<string, UserManagementGroupDiff> groups, IProgressCallback callback, LightSVNode leftChild, LightSVNode rightChild, IEnumerable<Exception> failures)
        {
            ProjectDiffViewNode newMatch;
            DiffState diffState;
            // Any non-null failure list, even an empty one, skips the comparison.
            if (failures != null)
                diffState = 0;
            else if (_assumeEqualCallback != null && _assumeEqualCallback(leftChild.ObjectGuid, rightChild.ObjectGuid))
                diffState = 0;
            else
                diffState = CompareObjects(leftChild.ObjectGuid, rightChild.ObjectGuid, groups);

            newMatch = new ProjectDiffViewNode(this, parentNode, leftChild.ObjectGuid, rightChild.ObjectGuid, diffState, parentNode != null ? parentNode.ChildCount : Sentinel.ChildCount, failures);
            callback.TaskProgress(String.Empty, 2);
            _nChangesCount += diffState == 0 ? 0 : 1;
            // The subtree is built before the caller attaches newMatch, so children are added to a
            // row that is not yet in the tree.
            CreateDiffTree(newMatch, leftChild, rightChild, groups, callback);
            
			return newMatch;
        }

        /// <summary>
        /// Returns null when no callback is set. A missing side is passed as Guid.Empty, e.g.
        /// (leftGuid, Guid.Empty) for an unmatched left node.
        /// </summary>
        private IEnumerable<Exception> CheckMarkAsFailure(LightSVNode leftChild, LightSVNode rightChild)
        {
            if (_markAsFailureCallback == null)
                return null;
            Guid leftGuid = leftChild == null ? Guid.Empty : leftChild.ObjectGuid;
            Guid rightGuid = rightChild == null ? Guid.Empty : rightChild.ObjectGuid;
            return _markAsFailureCallback(leftGuid, rightGuid);
        }

        /// <summary>
        /// Copies a whole snapshot subtree into rows that share one fixed state and the parent's
        /// failure list. The GUID goes into the left slot when Common.IsAdded holds for the state
        /// and into the right slot when Common.IsDeleted holds, and each descendant raises the
        /// matching counter by one.
        /// </summary>
        private void MarkSubtree(ProjectDiffViewNode parentNode, LightSVNode node, DiffState diffState, IEnumerable<Exception> failures)
        {
            foreach (LightSVNode child in node)
            {
                ProjectDiffViewNode newChild = new ProjectDiffViewNode(this, parentNode, Common.IsAdded(diffState) ? child.ObjectGuid : Guid.Empty,
                    Common.IsDeleted(diffState) ? child.ObjectGuid : Guid.Empty,
                    diffState, parentNode != null ? parentNode.ChildCount : Sentinel.ChildCount, failures);
                // Each row's children are filled in before the row itself is attached.
                MarkSubtree(newChild, child, diffState, failures);
                if (parentNode == null)
                    AddRootNode(newChild);
                else
                    parentNode.AddChildNode(newChild);

                if (Common.IsAdded(diffState))
                    ++_nAdditionsCount;
                if (Common.IsDeleted(diffState))
                    ++_nDeletionsCount;
            }
        }

        /// <summary>
        /// Builds the DiffState flags for a matched pair. Folder path, access rights and properties
        /// are checked only when properties are not ignored; content and name are always checked.
        /// Folder paths compare ignoring case and names compare exactly, so "\Pou" against "\POU"
        /// is not a folder difference, but "Main" against "main" is a name difference.
        /// </summary>
        private DiffState CompareObjects(Guid leftObjectGuid, Guid rightObjectGuid, IDictionary<string, UserManagementGroupDiff> groups)
        {
            IMetaObjectStub mosLeft = APEnvironment.ObjectMgr.GetMetaObjectStub(_leftProject.ProjectHandle, leftObjectGuid);
            IMetaObjectStub mosRight = APEnvironment.ObjectMgr.GetMetaObjectStub(_rightProject.ProjectHandle, rightObjectGuid);
            Debug.Assert(mosLeft != null);
            Debug.Assert(mosRight != null);

            DiffState diffState = 0;
            if (!_bIgnoreProperties)
            {
                Guid structuredViewGuid;
                string stLeftFolderPath = GetFolderPath(mosLeft, out structuredViewGuid);
                // The same out variable is overwritten; only the two paths matter here.
                string stRightFolderPath = GetFolderPath(mosRight, out structuredViewGuid);
                if (!String.Equals(stLeftFolderPath, stRightFolderPath, StringComparison.OrdinalIgnoreCase))
                    diffState |= DiffState.FolderNameDifferent;

                if (!AreObjectAccessRightsEqual(mosLeft, mosRight, groups))
                    diffState |= DiffState.AccessRightsDifferent;

                if (!AreObjectPropertiesEqual(mosLeft, mosRight))
                    diffState |= DiffState.PropertyDifferent;
            }

            if (!IsObjectContentEqual(mosLeft, mosRight))
                diffState |= DiffState.ContentDifferent;
            if (mosLeft.Name != mosRight.Name)
                diffState |= DiffState.NameDifferent;

            return diffState;
        }

        /// <summary>
        /// Returns an object's folder path and the structured view it belongs to. The
        /// GUID_SVDEVICES view is tried before GUID_SVPOUS, and the first view where the object has
        /// any folder ancestor wins. Otherwise "\" is returned and the view is chosen by whether
        /// the object's topmost parent is a device object.
        /// </summary>
        internal string GetFolderPath(IMetaObjectStub mos, out Guid structuredViewGuid)
        {
            Debug.Assert(mos != null);

            // Check if object is placed in folders of an SVDevices node
            IStructuredView sv = APEnvironment.ObjectMgr.GetStructuredView(mos.ProjectHandle, GUID_SVDEVICES);
            Debug.Assert(sv != null);
            ISVNode svNode = sv.GetNode(mos.ObjectGuid);
            if (svNode != null)
            {
                ISVNode svParentNode = svNode;
                // Any folder ancestor qualifies, not only the direct parent, but the returned path
                // is built only from the unbroken folder chain directly above the node.
                while ((svParentNode = svParentNode.Parent) != null)
                {
                    if (svParentNode.IsFolder)
                    {
                        structuredViewGuid = GUID_SVDEVICES;
                        return GetFolderPath(svNode);
                    }
                }
            }

            // Check if object is placed in folders of an SVPous node
            sv = APEnvironment.ObjectMgr.GetStructuredView(mos.ProjectHandle, GUID_SVPOUS);
            Debug.Assert(sv != null);
            svNode = sv.GetNode(mos.ObjectGuid);
            if (svNode != null)
            {
                ISVNode svParentNode = svNode;
                while ((svParentNode = svParentNode.Parent) != null)
                {
                    if (svParentNode.IsFolder)
                    {
                        structuredViewGuid = GUID_SVPOUS;
                        return GetFolderPath(svNode);
                    }
                }
            }

            // Check if object is placed in subnode of an device object
            while (mos.ParentObjectGuid != Guid.Empty)
                mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid);

            // Reached only when neither view has the object below a folder; the loop above has
            // climbed to the topmost parent object, whose type decides the view.
            if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
                structuredViewGuid = GUID_SVDEVICES;
            else
                structuredViewGuid = GUID_SVPOUS;
            return "\\";
        }

        /// <summary>
        /// Joins the names of the consecutive folder parents up to the first non-folder ancestor.
        /// For folders A containing B containing the node it returns "\A\B". An object whose direct
        /// parent is not a folder yields "\" even when a higher ancestor is a folder.
        /// </summary>
        private static string GetFolderPath(ISVNode svNode)
        {
            Debug.Assert(svNode != null);
            LStringBuilder builder = new LStringBuilder();
            while (svNode.Parent != null && svNode.Parent.IsFolder)
            {
                builder.Insert(0, svNode.Parent.Name + "\\");
                svNode = svNode.Parent;
            }
            return "\\" + builder.ToString().Trim(new char[] { '\\' });
        }

        /// <summary>
        /// Links a group's id in each project by group name; the id stays Guid.Empty on a side that
        /// has no group with that name.
        /// </summary>
        private class UserManagementGroupDiff
        {
            public Guid LeftGroupId;
            public Guid RightGroupId;
        }

        /// <summary>
        /// Joins both projects' groups by name. Left groups are inserted first; each right group
        /// fills RightGroupId on an existing entry or creates an entry of its own. A duplicate name
        /// within one project keeps the id of the last group seen.
        /// </summary>
        private IDictionary<string, UserManagementGroupDiff> CollectUserManagementGroups()
        {
            LDictionary<string, UserManagementGroupDiff> groups = new LDictionary<string, UserManagementGroupDiff>();

            IGroupList lstGroups = APEnvironment.UserManagement.GetGroups(_leftProject.ProjectHandle);
            foreach (IGroup nGroup in lstGroups)
            {
                UserManagementGroupDiff diff = new UserManagementGroupDiff();
                diff.LeftGroupId = nGroup.Id;
                groups[nGroup.Name] = diff;
            }

            lstGroups = APEnvironment.UserManagement.GetGroups(_rightProject.ProjectHandle);
            foreach (IGroup nGroup in lstGroups)
            {
                UserManagementGroupDiff diff;
				groups.TryGetValue(nGroup.Name, out diff);
                if (diff == null)
                {
                    diff = new UserManagementGroupDiff();
                    groups[nGroup.Name] = diff;
                }
                diff.RightGroupId = nGroup.Id;
            }
            return groups;
        }

        /// <summary>
        /// Compares the access property verb by verb for every name-matched group. When only one
        /// side has the property, the two are equal only if that side specifies no permission for
        /// any group. When both have it, every group must agree on both specified and granted, for
        /// every verb.
        /// </summary>
        private static bool AreObjectAccessRightsEqual(IMetaObjectStub mosLeft, IMetaObjectStub mosRight,
            IDictionary<string, UserManagementGroupDiff> groups)
        {
            Debug.Assert(mosLeft != null);
            Debug.Assert(mosRight != null);

            IObjectAccessProperty oapLeft = (IObjectAccessProperty)mosLeft.GetProperty(GUID_OBJECTACCESSPROPERTY);
            IObjectAccessProperty oapRight = (IObjectAccessProperty)mosRight.GetProperty(GUID_OBJECTACCESSPROPERTY);
            if (oapLeft == null && oapRight == null)
                return true;
            if (oapLeft != null && oapRight == null)
            {
                foreach (string verb in OBJECT_ACCESS_VERBS)
                {
                    foreach (UserManagementGroupDiff diff in groups.Values)
                    {
                        // A group missing on the left has LeftGroupId Guid.Empty and is still
                        // queried with that id.
                        if (oapLeft.IsPermissionSpecified(diff.LeftGroupId, oapLeft.GetPermissionId(verb)))
                            return false;
                    }
                }
                return true;
            }
            if (oapLeft == null && oapRight != null)
            {
                foreach (string verb in OBJECT_ACCESS_VERBS)
                {
                    foreach (UserManagementGroupDiff diff in groups.Values)
                    {
                        if (oapRight.IsPermissionSpecified(diff.RightGroupId, oapRight.GetPermissionId(verb)))
                            return false;
                    }
                }
                return true;
            }
            foreach (string verb in OBJECT_ACCESS_VERBS)
            {
                Guid idLeft = oapLeft.GetPermissionId(verb);
                Guid idRight = oapRight.GetPermissionId(verb);
                foreach (UserManagementGroupDiff diff in groups.Values)
                {
                    if (oapLeft.IsPermissionSpecified(diff.LeftGroupId, idLeft) != oapRight.IsPermissionSpecified(diff.RightGroupId, idRight))
                        return false;
                    if (oapLeft.IsPermissionGranted(diff.LeftGroupId, idLeft) != oapRight.IsPermissionGranted(diff.RightGroupId, idRight))
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Checks every property GUID found on either side, skipping structured-view folder and
        /// access properties, which CompareObjects checks separately. Properties present on both
        /// sides are compared twice, and the method stops at the first difference.
        /// </summary>
        private bool AreObjectPropertiesEqual(IMetaObjectStub mosLeft, IMetaObjectStub mosRight)
        {
            Debug.Assert(mosLeft != null);
            Debug.Assert(mosRight != null);

            foreach (IObjectProperty nProp in mosLeft.Properties)
            {
                if (!(nProp is ISVFoldersProperty || nProp is IObjectAccessProperty))
                {
                    Guid propertyGuid = TypeGuidAttribute.FromObject(nProp).Guid;
                    if (!IsObjectPropertyEqual(mosLeft, mosRight, propertyGuid))
                        return false;
                }
            }
            foreach (IObjectProperty nProp in mosRight.Properties)
            {
                if (!(nProp is ISVFoldersProperty || nProp is IObjectAccessProperty))
                {
                    Guid propertyGuid = TypeGuidAttribute.FromObject(nProp).Guid;
                    if (!IsObjectPropertyEqual(mosLeft, mosRight, propertyGuid))
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Object type and the embedded type list must match exactly in presence, length and order
        /// before any content comparer is used. For example, [A, B] against [B, A] is unequal
        /// without either object being loaded.
        /// </summary>
        private bool IsObjectContentEqual(IMetaObjectStub mosLeft, IMetaObjectStub mosRight)
        {
            Debug.Assert(mosLeft != null);
            Debug.Assert(mosRight != null);

            bool bResult = mosLeft.ObjectType == mosRight.ObjectType &&
                (mosLeft.EmbeddedObjectTypes != null) == (mosRight.EmbeddedObjectTypes != null) &&
                (mosLeft.EmbeddedObjectTypes == null || mosLeft.EmbeddedObjectTypes.Length == mosRight.EmbeddedObjectTypes.Length);
            if (bResult && mosLeft.EmbeddedObjectTypes != null)
            {
                for (int i = 0; i < mosLeft.EmbeddedObjectTypes.Length; ++i)
                {
                    if (mosLeft.EmbeddedObjectTypes[i] != mosRight.EmbeddedObjectTypes[i])
                    {
                        bResult = false;
                        break;
                    }
                }
            }
            if (!bResult) return false;
          
            // The comparer is chosen by the left types, which equal the right ones at this point.
            IObjectComparer comparer = GetObjectComparer(mosLeft.ObjectType, mosLeft.EmbeddedObjectTypes);
            Debug.Assert(comparer != null);
            // The objects themselves are loaded only here, after the type checks have passed.
            IObject ojLeft = APEnvironment.ObjectMgr.GetObjectToRead(mosLeft.ProjectHandle, mosLeft.ObjectGuid).Object;
            IObject ojRight = APEnvironment.ObjectMgr.GetObjectToRead(mosRight.ProjectHandle, mosRight.ObjectGuid).Object;
            return comparer.CheckEquality(ojLeft, ojRight, _bIgnoreWhitespace, _bIgnoreComments, _bIgnoreProperties);
        }

        /// <summary>
        /// Returns the first created comparer that accepts the type combination, or a
        /// GenericObjectComparer, and caches the result under ObjectType.
        /// APEnvironment.CreateObjectComparers is called only on a cache miss.
        /// </summary>
        private static IObjectComparer GetObjectComparer(Type objectType, Type[] embeddedObjectTypes)
        {
            ObjectType key = new ObjectType(objectType, embeddedObjectTypes);

            IObjectComparer comparer;
            s_objectComparerCache.TryGetValue(key, out comparer);
            if (comparer == null)
            {
                comparer = APEnvironment.CreateObjectComparers().FirstOrDefault(c => c.AcceptsObjectType(objectType, embeddedObjectTypes));
                if (comparer == null)
                    comparer = new GenericObjectComparer();
                s_objectComparerCache[key] = comparer;
            }
            return comparer;
        }

        /// <summary>
        /// A property missing on both sides counts as equal. If only one side has it, the null is
        /// handed to that property's comparer to judge.
        /// </summary>
        private bool IsObjectPropertyEqual(IMetaObjectStub mosLeft, IMetaObjectStub mosRight, Guid propertyGuid)
        {
            Debug.Assert(mosLeft != null);
            Debug.Assert(mosRight != null);

            IObjectProperty opLeft = mosLeft.GetProperty(propertyGuid);
            IObjectProperty opRight = mosRight.GetProperty(propertyGuid);
            if (opLeft == null && opRight == null)
                return true;
            IObjectPropertyComparer comparer = GetObjectPropertyComparer(propertyGuid);
            Debug.Assert(comparer != null);
            return comparer.CheckEquality(opLeft, opRight, _bIgnoreWhitespace, _bIgnoreComments, _bIgnoreProperties);
        }

        /// <summary>
        /// Same caching scheme as GetObjectComparer, keyed by property GUID; GenericObjectComparer
        /// serves as the fallback for both objects and properties.
        /// </summary>
        private IObjectPropertyComparer GetObjectPropertyComparer(Guid propertyGuid)
        {
            IObjectPropertyComparer comparer;
            s_objectPropertyComparerCache.TryGetValue(propertyGuid, out comparer);
            if (comparer == null)
            {
                comparer = APEnvironment.CreateObjectPropertyComparers().FirstOrDefault(c => c.AcceptsObjectProperty(propertyGuid));
                if (comparer == null)
                    comparer = new GenericObjectComparer();
                s_objectPropertyComparerCache[propertyGuid] = comparer;
            }
            return comparer;
        }

        /// <summary>
        /// Offers the failure to each top-level row in turn and stops at the first row that returns
        /// true.
        /// </summary>
        internal void MarkAsFailure(Guid leftObjectGuid, Guid rightObjectGuid, IEnumerable<Exception> exceptions)
        {
            Debug.Assert(exceptions != null);
            for (int i = 0; i < Sentinel.ChildCount; ++i)
            {
                if (((ProjectDiffViewNode)Sentinel.GetChild(i)).MarkAsFailure(leftObjectGuid, rightObjectGuid, exceptions))
                    return;
            }
        }

        /// <summary>
        /// Passes the state to every top-level row; whether children are updated is up to
        /// ProjectDiffViewNode.SetAllAccepted.
        /// </summary>
        internal void SetAllAccepted(AcceptState state)
        {
            for (int i = 0; i < Sentinel.ChildCount; ++i)
                ((ProjectDiffViewNode)Sentinel.GetChild(i)).SetAllAccepted(state);
        }

        /// <summary>
        /// Offers the state to each top-level row in turn and stops at the first row that claims
        /// the GUID pair.
        /// </summary>
        internal void SetAcceptState(Guid leftObjectGuid, Guid rightObjectGuid, AcceptState state)
        {
            for (int i = 0; i < Sentinel.ChildCount; ++i)
            {
                if (((ProjectDiffViewNode)Sentinel.GetChild(i)).SetAcceptState(leftObjectGuid, rightObjectGuid, state))
                    return;
            }
        }

        /// <summary>
        /// Returns the state from the first top-level row that claims the pair, or 0 when no row
        /// does.
        /// </summary>
        internal AcceptState GetAcceptState(Guid leftObjectGuid, Guid rightObjectGuid)
        {
            AcceptState nResult;
            for (int i = 0; i < Sentinel.ChildCount; ++i)
            {
                if (((ProjectDiffViewNode)Sentinel.GetChild(i)).GetAcceptState(leftObjectGuid, rightObjectGuid, out nResult))
                    return nResult;
            }
            return 0;
        }

        /// <summary>
        /// True for an empty tree; otherwise every top-level row must report that everything is
        /// accepted.
        /// </summary>
        public bool IsEverythingAccepted()
        {
            for (int i = 0; i < Sentinel.ChildCount; ++i)
            {
                ProjectDiffViewNode child = (ProjectDiffViewNode)Sentinel.GetChild(i);
                if (!child.IsEverythingAccepted())
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Adds up each top-level row's accepted count for the given DiffState.
        /// </summary>
        internal int GetAcceptionCount(DiffState state)
        {
            int result = 0;
            for (int i = 0; i < Sentinel.ChildCount; ++i)
            {
                ProjectDiffViewNode child = (ProjectDiffViewNode)Sentinel.GetChild(i);
                result += child.GetAcceptedDiffStateCount(state);
            }
            return result;
        }
    }
}
